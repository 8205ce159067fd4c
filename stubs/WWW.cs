// Stand-in for the Unity engine's WWW web request: a real HTTP GET, done in the background; a
// coroutine that yields it goes on once it is done.
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine {

	public class WWW {
		static readonly HttpClient Client = new HttpClient { Timeout = TimeSpan.FromSeconds(20) };
		readonly Task<byte[]> Request;

		public WWW(string url){
			Request = Task.Run(async () => {
				using HttpResponseMessage Response = await Client.GetAsync(url);
				Response.EnsureSuccessStatusCode();
				return await Response.Content.ReadAsByteArrayAsync();
			});
		}

		public bool isDone { get { return Request.IsCompleted; } }
		public string error { get { return Request.IsFaulted ? Request.Exception.GetBaseException().Message : null; } }
		public byte[] bytes { get { return Request.IsCompletedSuccessfully ? Request.Result : new byte[0]; } }
	}
}
