// Stand-in for UnityEngine.WWW: fetches a URL (http(s) or file) in the background; isDone, error
// and bytes as a coroutine polls them.
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		readonly Task<byte[]> task;
		public string url;

		public WWW(string url)
		{
			this.url = url;
			var uri = new Uri(url, UriKind.RelativeOrAbsolute);
			task = uri.IsAbsoluteUri && uri.IsFile ? Task.Run(() => File.ReadAllBytes(uri.LocalPath))
				: Task.Run(async () => { using (var client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) }) return await client.GetByteArrayAsync(uri); });
		}

		public bool isDone { get { return task.IsCompleted; } }
		public string error { get { return task.IsFaulted ? task.Exception.GetBaseException().Message : null; } }
		public byte[] bytes { get { return task.IsCompletedSuccessfully ? task.Result : new byte[0]; } }
		public string text { get { return System.Text.Encoding.UTF8.GetString(bytes); } }
		public void Dispose() { }
	}
}
