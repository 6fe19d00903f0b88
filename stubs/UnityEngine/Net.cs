// Stand-in for the engine (UnityEngine): WWW over the content folder (Engine.ContentFolder stands in
// for the content server: http(s)://<host>/<path> reads <content>/<host>/<path>; anything else ends
// with error set), asset bundles (a bundle is a folder of prefab lists) and the bundle cache (a folder
// of the data folder: a bundle downloaded once is kept there by its file name and version and read
// from there the next time; a download takes DownloadTime seconds).
using System;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction, IDisposable
	{
		const float DownloadTime = 1f;
		string file, download;
		float start, end;
		public string error { get; private set; }
		public bool isDone
		{
			get
			{
				if (error == null && Time.realtimeSinceStartup < end) return false;
				if (download != null)
				{
					// the download has ended: the bundle is kept in the cache
					foreach (string f in Directory.GetFiles(download, "*", SearchOption.AllDirectories))
					{
						string to = Path.Combine(file, Path.GetRelativePath(download, f));
						Directory.CreateDirectory(Path.GetDirectoryName(to));
						File.Copy(f, to, true);
					}
					download = null;
				}
				return true;
			}
		}
		public float progress { get { return isDone ? 1f : (Time.realtimeSinceStartup - start) / (end - start); } }
		public override bool keepWaiting { get { return !isDone; } }

		public WWW(string url)
		{
			file = Local(url);
			if (file == null || !(File.Exists(file) || Directory.Exists(file))) error = "Cannot resolve destination host";
		}
		static string Local(string url)
		{
			Uri uri;
			if (!Uri.TryCreate(url, UriKind.Absolute, out uri) || (uri.Scheme != "http" && uri.Scheme != "https")) return null;
			string path = Uri.UnescapeDataString(uri.AbsolutePath).Trim('/');
			return Path.Combine(Engine.ContentFolder, uri.Host, path == "" ? "index.html" : path);
		}
		public static WWW LoadFromCacheOrDownload(string url, int version)
		{
			string cached = Path.Combine(Caching.Folder, Path.GetFileName(url.Split('?')[0]), version.ToString());
			WWW www = new WWW(url);
			if (Directory.Exists(cached)) www.error = null;
			else if (www.error == null)
			{
				www.download = www.file;
				www.start = Time.realtimeSinceStartup;
				www.end = www.start + DownloadTime;
			}
			www.file = cached;
			return www;
		}

		public byte[] bytes { get { return error == null && File.Exists(file) ? File.ReadAllBytes(file) : new byte[0]; } }
		public string text { get { return System.Text.Encoding.UTF8.GetString(bytes); } }
		public Texture2D texture { get { return new Texture2D(1, 1) { name = Path.GetFileNameWithoutExtension(file ?? "") }; } }
		public AssetBundle assetBundle { get { return error == null && Directory.Exists(file) ? new AssetBundle { folder = file } : null; } }
		public void Dispose() { }
	}

	public class AssetBundle : Object
	{
		internal string folder;
		public Object LoadAsset(string name) { return Resources.Asset(Path.Combine(folder, name), typeof(GameObject)); }
		public string[] GetAllScenePaths() { return Directory.GetFiles(folder, "*.scene").ToArray(); }
		public void Unload(bool unloadAllLoadedObjects) { }
	}

	public static class Caching
	{
		public static bool ready { get { return true; } }
		internal static string Folder { get { return Path.Combine(Application.persistentDataPath, "Cache"); } }
		public static bool CleanCache()
		{
			if (Directory.Exists(Folder)) Directory.Delete(Folder, true);
			return true;
		}
	}
}
