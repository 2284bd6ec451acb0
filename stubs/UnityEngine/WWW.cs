// Stand-in for UnityEngine.WWW and WWWForm (the engine is not in the repository): real HTTP through HttpClient.
// URLs of *.game.example hosts go to EngineHost.HostRedirect.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction, IDisposable
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
		static int inFlight;
		static readonly SemaphoreSlim finished = new SemaphoreSlim(0);

		readonly CancellationTokenSource cancel = new CancellationTokenSource();
		volatile bool done;
		byte[] data = new byte[0];
		string errorText;
		Dictionary<string, string> headers = new Dictionary<string, string>();
		AssetBundle bundle;
		Texture2D textureValue;

		public WWW(string url) : this(url, null, null)
		{
		}

		public WWW(string url, WWWForm form) : this(url, form.data, form.headers)
		{
		}

		public WWW(string url, byte[] postData) : this(url, postData, null)
		{
		}

		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			this.url = url;
			string target = Redirect(url);
			EngineHost.RaiseRequestSent(target ?? url);
			Interlocked.Increment(ref inFlight);
			Task.Run(() => Send(target, postData, headers));
		}

		/// <summary>
		/// In this stub the version is ignored and nothing is cached, so every call downloads
		/// again. Unity instead serves an asset bundle already cached under the same URL and
		/// version.
		/// </summary>
		public static WWW LoadFromCacheOrDownload(string url, int version)
		{
			return new WWW(url);
		}

		/// <summary>
		/// In this stub the crc is ignored as well. Unity checks the downloaded bundle against a
		/// nonzero crc and fails the load when they differ.
		/// </summary>
		public static WWW LoadFromCacheOrDownload(string url, int version, uint crc)
		{
			return new WWW(url);
		}

		// null when a *.game.example host has nowhere to go.
		static string Redirect(string url)
		{
			Uri uri;
			if (!Uri.TryCreate(url, UriKind.Absolute, out uri) || !uri.Host.EndsWith(".game.example", StringComparison.OrdinalIgnoreCase))
			{
				return url;
			}
			if (string.IsNullOrEmpty(EngineHost.HostRedirect)) return null;
			return EngineHost.HostRedirect.TrimEnd('/') + uri.PathAndQuery;
		}

		async Task Send(string target, byte[] postData, Dictionary<string, string> requestHeaders)
		{
			try
			{
				if (target == null)
				{
					errorText = "Cannot resolve destination host";
					return;
				}
				Uri uri = new Uri(target);
				if (uri.IsFile)
				{
					data = File.ReadAllBytes(uri.LocalPath);
					return;
				}
				HttpRequestMessage request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, uri);
				if (postData != null) request.Content = new ByteArrayContent(postData);
				if (requestHeaders != null)
				{
					foreach (KeyValuePair<string, string> h in requestHeaders)
					{
						if (h.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase) && request.Content != null) request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
						else request.Headers.TryAddWithoutValidation(h.Key, h.Value);
					}
				}
				using (HttpResponseMessage response = await client.SendAsync(request, cancel.Token))
				{
					data = await response.Content.ReadAsByteArrayAsync();
					Dictionary<string, string> received = new Dictionary<string, string>();
					received["STATUS"] = "HTTP/" + response.Version + " " + (int)response.StatusCode + " " + response.ReasonPhrase;
					foreach (KeyValuePair<string, IEnumerable<string>> h in response.Headers.Concat(response.Content.Headers))
					{
						received[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
					}
					headers = received;
					if (!response.IsSuccessStatusCode) errorText = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			}
			catch (TaskCanceledException)
			{
				errorText = cancel.IsCancellationRequested ? "aborted" : "Request timeout";
			}
			catch (Exception e)
			{
				errorText = e.InnerException != null ? e.InnerException.Message : e.Message;
			}
			finally
			{
				done = true;
				Interlocked.Decrement(ref inFlight);
				finished.Release();
			}
		}

		// The frame loop waits here, up to one frame in real time, while requests are in flight.
		internal static void WaitForAny(float seconds)
		{
			if (Volatile.Read(ref inFlight) > 0) finished.Wait(TimeSpan.FromSeconds(seconds));
			while (finished.CurrentCount > 0) finished.Wait(0);
		}

		public string url { get; private set; }
		public bool isDone { get { return done; } }
		public override bool keepWaiting { get { return !done; } }
		/// <summary>
		/// Here progress, and uploadProgress below, stay at 0 until the request ends and then jump
		/// to 1. Unity instead reports partial progress while the transfer runs.
		/// </summary>
		public float progress { get { return done ? 1f : 0f; } }
		public float uploadProgress { get { return done ? 1f : 0f; } }
		public string error { get { return done ? errorText : null; } }
		public byte[] bytes { get { return done ? data : new byte[0]; } }
		public int size { get { return bytes.Length; } }
		public string text { get { return done ? Encoding.UTF8.GetString(data) : string.Empty; } }
		public Dictionary<string, string> responseHeaders { get { return done ? headers : new Dictionary<string, string>(); } }

		public Texture2D texture
		{
			get
			{
				if (textureValue == null)
				{
					textureValue = new Texture2D(2, 2);
					if (done) textureValue.LoadImage(data);
				}
				return textureValue;
			}
		}

		// The bundle's content is not read here: a blank bundle.
		public AssetBundle assetBundle
		{
			get
			{
				if (bundle == null && done && errorText == null) bundle = AssetBundle.Blank(Path.GetFileNameWithoutExtension(url));
				return bundle;
			}
		}

		public void Dispose()
		{
			if (!done) cancel.Cancel();
		}

		public static string EscapeURL(string s)
		{
			return Uri.EscapeDataString(s).Replace("%20", "+");
		}

		public static string UnEscapeURL(string s)
		{
			return Uri.UnescapeDataString(s.Replace("+", " "));
		}
	}

	public class WWWForm
	{
		readonly List<KeyValuePair<string, byte[]>> fields = new List<KeyValuePair<string, byte[]>>();
		readonly List<string> fileNames = new List<string>();
		readonly List<string> types = new List<string>();
		readonly string boundary = "----StandInBoundary" + Guid.NewGuid().ToString("N");
		bool multipart;

		public void AddField(string fieldName, string value)
		{
			AddField(fieldName, value, Encoding.UTF8);
		}

		public void AddField(string fieldName, string value, Encoding e)
		{
			fields.Add(new KeyValuePair<string, byte[]>(fieldName, e.GetBytes(value ?? string.Empty)));
			fileNames.Add(null);
			types.Add(null);
		}

		public void AddField(string fieldName, int i)
		{
			AddField(fieldName, i.ToString());
		}

		public void AddBinaryData(string fieldName, byte[] contents, string fileName = null, string mimeType = null)
		{
			multipart = true;
			fields.Add(new KeyValuePair<string, byte[]>(fieldName, contents));
			fileNames.Add(fileName ?? fieldName + ".dat");
			types.Add(mimeType ?? "application/octet-stream");
		}

		public Dictionary<string, string> headers
		{
			get
			{
				return new Dictionary<string, string> { { "Content-Type", multipart ? "multipart/form-data; boundary=\"" + boundary + "\"" : "application/x-www-form-urlencoded" } };
			}
		}

		public byte[] data
		{
			get
			{
				if (!multipart)
				{
					return Encoding.UTF8.GetBytes(string.Join("&", fields.Select(f => WWW.EscapeURL(f.Key) + "=" + WWW.EscapeURL(Encoding.UTF8.GetString(f.Value)))));
				}
				MemoryStream s = new MemoryStream();
				for (int i = 0; i < fields.Count; i++)
				{
					string head = "--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + fields[i].Key + "\"" + (fileNames[i] != null ? "; filename=\"" + fileNames[i] + "\"\r\nContent-Type: " + types[i] : "") + "\r\n\r\n";
					byte[] h = Encoding.UTF8.GetBytes(head);
					s.Write(h, 0, h.Length);
					s.Write(fields[i].Value, 0, fields[i].Value.Length);
					s.Write(new byte[] { 13, 10 }, 0, 2);
				}
				byte[] end = Encoding.UTF8.GetBytes("--" + boundary + "--\r\n");
				s.Write(end, 0, end.Length);
				return s.ToArray();
			}
		}
	}
}
