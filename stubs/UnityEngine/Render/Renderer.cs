// Stand-in for UnityEngine's Renderer family (Renderer, MeshRenderer, LineRenderer), TextMesh,
// ParticleEmitter, Light and Projector: they hold their state (enabled, materials, text, emit,
// colour); nothing is drawn.

namespace UnityEngine
{
	public class Renderer : Component
	{
		bool enabledFlag = true;
		Material[] shared;
		bool instanced;

		public bool enabled { get { return enabledFlag; } set { enabledFlag = value; } }

		// A renderer the scene gave no material draws with the default one, its own.
		public Material sharedMaterial
		{
			get
			{
				if (shared == null) shared = new[] { new Material(Shader.Find("Standard")) { name = "Default-Material" } };
				return shared.Length > 0 ? shared[0] : null;
			}
			set { shared = new[] { value }; instanced = false; }
		}
		// The first access makes this renderer its own copy of the shared material, as Unity does.
		public Material material
		{
			get
			{
				Material m = sharedMaterial;
				if (!instanced && m != null)
				{
					shared[0] = new Material(m) { name = m.name + " (Instance)" };
					instanced = true;
				}
				return shared[0];
			}
			set { sharedMaterial = value; }
		}

		// A unit mesh: the box at the transform's position, its size the world scale.
		public Bounds bounds
		{
			get
			{
				Vector3 s = transform.lossyScale;
				return new Bounds(transform.position, new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z)));
			}
		}

		internal override void OnCloned()
		{
			if (shared != null) shared = (Material[])shared.Clone();
			instanced = false;
		}
	}

	public class MeshRenderer : Renderer { }

	public class LineRenderer : Renderer
	{
		public bool useWorldSpace = true;
		public float startWidth = 1f, endWidth = 1f;
		Vector3[] positions = new Vector3[2];

		public void SetVertexCount(int count) { System.Array.Resize(ref positions, count); }
		public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
		public void SetPosition(int index, Vector3 position) { positions[index] = position; }
		internal override void OnCloned() { base.OnCloned(); positions = (Vector3[])positions.Clone(); }
	}

	// Unity gives a TextMesh the MeshRenderer that draws it.
	[RequireComponent(typeof(MeshRenderer))]
	public class TextMesh : Component
	{
		public string text = "";
	}

	public class ParticleEmitter : Component
	{
		public bool emit = true;
	}

	public class Light : Behaviour
	{
		public Color color = Color.white;
		public float intensity = 1f;
	}

	public class Projector : Behaviour { }
}
