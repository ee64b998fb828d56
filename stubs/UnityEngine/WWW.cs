// Stand-ins for UnityEngine.WWW and WWWForm: real requests. An http(s) address goes through
// HttpClient (POST with the form's fields, else GET); anything else is read from disk as a file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value)
		{
			fields.Add(new KeyValuePair<string, string>(fieldName, value ?? string.Empty));
		}
	}

	public class WWW : IDisposable
	{
		private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
		private volatile bool done;
		private byte[] data = new byte[0];
		private string errorText;
		private Texture2D textureValue;

		public WWW(string url) : this(url, null)
		{
		}

		public WWW(string url, WWWForm form)
		{
			this.url = url;
			Interlocked.Increment(ref Engine.requestsInFlight);
			Task.Run(() => Fetch(url, form));
		}

		public string url { get; private set; }

		public bool isDone
		{
			get { return done; }
		}

		public string error
		{
			get { return done ? errorText : null; }
		}

		public byte[] bytes
		{
			get { return data; }
		}

		public int size
		{
			get { return data.Length; }
		}

		public string text
		{
			get { return Encoding.UTF8.GetString(data); }
		}

		public Texture2D texture
		{
			get
			{
				if (textureValue == null)
				{
					textureValue = new Texture2D(0, 0);
					textureValue.name = url;
					textureValue.LoadImage(data);
				}
				return textureValue;
			}
		}

		private async Task Fetch(string address, WWWForm form)
		{
			try
			{
				if (address.StartsWith("http://") || address.StartsWith("https://"))
				{
					HttpResponseMessage response = form == null
						? await client.GetAsync(address)
						: await client.PostAsync(address, new FormUrlEncodedContent(form.fields));
					data = await response.Content.ReadAsByteArrayAsync();
					if (!response.IsSuccessStatusCode)
					{
						errorText = (int)response.StatusCode + " " + response.ReasonPhrase;
					}
				}
				else
				{
					string path = address.StartsWith("file://") ? address.Substring(7) : address;
					data = File.ReadAllBytes(path);
				}
			}
			catch (Exception e)
			{
				errorText = e.InnerException != null ? e.InnerException.Message : e.Message;
			}
			finally
			{
				done = true;
				Interlocked.Decrement(ref Engine.requestsInFlight);
			}
		}

		/// <summary>
		/// Does nothing and leaves the request running, while Unity's Dispose aborts it.
		/// </summary>
		public void Dispose()
		{
		}
	}
}
