// Stand-in for Unity's UnityEngine.Networking web requests, over HttpClient.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine {
	/// <summary>Form fields, sent as application/x-www-form-urlencoded.</summary>
	public class WWWForm {
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
	}
}

namespace UnityEngine.Networking {
	public class DownloadHandler {
		public string text { get; internal set; } = "";
	}

	/// <summary>Done when the request's task ends; the coroutine runner resumes the caller then. The frame
	/// that asks waits up to ten seconds for the answer, so a server on this machine answers within the
	/// frame and runs repeat frame for frame.</summary>
	public class UnityWebRequestAsyncOperation : AsyncOperation {
		readonly Task task;
		internal UnityWebRequestAsyncOperation(Task task) { this.task = task; }
		public override bool isDone => task.Wait(TimeSpan.FromSeconds(10));
	}

	/// <summary>One request: it starts on SendWebRequest and runs as a Task on a shared HttpClient.</summary>
	public class UnityWebRequest : IDisposable {
		static readonly HttpClient client = new HttpClient();

		readonly string url;
		readonly WWWForm form;
		readonly CancellationTokenSource cancel = new CancellationTokenSource();
		UnityWebRequestAsyncOperation operation;

		public bool isNetworkError { get; private set; }
		public bool isHttpError { get; private set; }
		public long responseCode { get; private set; }
		public string error { get; private set; }
		public DownloadHandler downloadHandler { get; } = new DownloadHandler();

		UnityWebRequest(string url, WWWForm form) { this.url = url; this.form = form; }

		public static UnityWebRequest Get(string uri) { return new UnityWebRequest(uri, null); }
		public static UnityWebRequest Post(string uri, WWWForm form) { return new UnityWebRequest(uri, form ?? new WWWForm()); }

		public UnityWebRequestAsyncOperation SendWebRequest() {
			if (operation == null) operation = new UnityWebRequestAsyncOperation(Task.Run(Run));
			return operation;
		}

		async Task Run() {
			try {
				using (HttpRequestMessage request = new HttpRequestMessage(form == null ? HttpMethod.Get : HttpMethod.Post, url)) {
					if (form != null) request.Content = new FormUrlEncodedContent(form.fields);
					using (HttpResponseMessage response = await client.SendAsync(request, cancel.Token)) {
						responseCode = (long)response.StatusCode;
						downloadHandler.text = await response.Content.ReadAsStringAsync(cancel.Token);
						if (!response.IsSuccessStatusCode) {
							isHttpError = true;
							error = "HTTP/1.1 " + responseCode + " " + response.ReasonPhrase;
						}
					}
				}
			}
			catch (Exception e) {
				isNetworkError = true;
				error = e.Message;
			}
		}

		public void Dispose() {
			cancel.Cancel();
		}
	}
}
