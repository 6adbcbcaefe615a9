// Stand-in for UnityEngine's WWW and WWWForm: a real HTTP request (HttpClient) on a background task.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> mFields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value) { mFields.Add(new KeyValuePair<string, string>(fieldName, value)); }

		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
	}

	/// <summary>GET, or POST of the form's fields url-encoded; yielded from a coroutine it waits until done.</summary>
	public class WWW : CustomYieldInstruction, IDisposable
	{
		static readonly HttpClient sClient = new HttpClient();

		volatile bool mDone;
		string mError;
		byte[] mBytes;

		public WWW(string url) : this(url, null) { }

		public WWW(string url, WWWForm form)
		{
			Task.Run(async () =>
			{
				try
				{
					HttpResponseMessage lReply = form == null ? await sClient.GetAsync(url)
						: await sClient.PostAsync(url, new FormUrlEncodedContent(form.mFields));
					mBytes = await lReply.Content.ReadAsByteArrayAsync();
					if (!lReply.IsSuccessStatusCode) mError = (int)lReply.StatusCode + " " + lReply.ReasonPhrase;
				}
				catch (Exception e) { mError = e.Message; }
				finally { mDone = true; }
			});
		}

		/// <summary>Drops the downloaded data.</summary>
		public void Dispose() { mBytes = null; }

		public bool isDone { get { return mDone; } }

		/// <summary>Null until done, and when the request succeeded.</summary>
		public string error { get { return mDone ? mError : null; } }

		public string text { get { return mDone && mBytes != null ? Encoding.UTF8.GetString(mBytes) : ""; } }

		/// <summary>A texture of the PNG's size; other data gives 8x8, as an undecodable image does.</summary>
		public Texture2D texture
		{
			get
			{
				byte[] b = mDone ? mBytes : null;
				bool lPng = b != null && b.Length >= 24 && b[0] == 0x89 && b[1] == (byte)'P' && b[2] == (byte)'N' && b[3] == (byte)'G';
				if (!lPng) return new Texture2D(8, 8);
				return new Texture2D(b[16] << 24 | b[17] << 16 | b[18] << 8 | b[19], b[20] << 24 | b[21] << 16 | b[22] << 8 | b[23]);
			}
		}

		public override bool keepWaiting { get { return !mDone; } }
	}
}
