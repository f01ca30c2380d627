// Stand-in for UnityEngine's Material and Shader: a material keeps its shader and its named
// properties (colours, floats, textures and their offsets); nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		public Shader shader;
		Dictionary<string, object> props = new Dictionary<string, object>();

		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source)
		{
			shader = source.shader;
			name = source.name;
			props = new Dictionary<string, object>(source.props);
		}

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }

		T Get<T>(string key, T fallback) { return props.TryGetValue(key, out var v) && v is T t ? t : fallback; }
		public Color GetColor(string propertyName) { return Get(propertyName, Color.white); }
		public void SetColor(string propertyName, Color value) { props[propertyName] = value; }
		public float GetFloat(string propertyName) { return Get(propertyName, 0f); }
		public void SetFloat(string propertyName, float value) { props[propertyName] = value; }
		public Texture GetTexture(string propertyName) { return Get<Texture>(propertyName, null); }
		public void SetTexture(string propertyName, Texture value) { props[propertyName] = value; }
		public Vector2 GetTextureOffset(string propertyName) { return Get(propertyName + "_ST", Vector2.zero); }
		public void SetTextureOffset(string propertyName, Vector2 offset) { props[propertyName + "_ST"] = offset; }
	}

	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();

		/// <summary>
		/// Any name yields a shader, made on first use, whereas Unity returns null when no such
		/// shader exists.
		/// </summary>
		public static Shader Find(string name)
		{
			if (!shaders.TryGetValue(name, out var s) || !s) shaders[name] = s = new Shader { name = name };
			return s;
		}
		/// <summary>
		/// Always true here, whereas Unity checks the running graphics device.
		/// </summary>
		public bool isSupported { get { return true; } }
	}
}
