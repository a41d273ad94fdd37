// Stand-in for the Unity engine: WWW and WWWForm, a real HTTP POST of a url-encoded form; a yield waits until it is done.
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value)
		{
			fields.Add(new KeyValuePair<string, string>(fieldName, value));
		}
	}

	public class WWW : CustomYieldInstruction
	{
		static readonly HttpClient client = new HttpClient();

		readonly Task task;
		byte[] result;
		string failure;
		bool timedOut;

		public WWW(string url, WWWForm form)
		{
			FormUrlEncodedContent content = new FormUrlEncodedContent(form.fields);
			task = Task.Run(async () =>
			{
				try
				{
					using (HttpResponseMessage response = await client.PostAsync(url, content))
					{
						result = await response.Content.ReadAsByteArrayAsync();
						if (!response.IsSuccessStatusCode)
							failure = (int)response.StatusCode + " " + response.ReasonPhrase;
					}
				}
				catch (System.Exception e)
				{
					failure = e.Message;
				}
			});
		}

		public bool isDone { get { return task.IsCompleted; } }
		public string error { get { return timedOut && !isDone ? "Request timeout" : isDone ? failure : null; } }
		public byte[] bytes { get { return isDone && result != null ? result : new byte[0]; } }
		public string text { get { return Encoding.UTF8.GetString(bytes); } }

		// Waits (up to 30 s) for the answer at the first check, so the yielding coroutine goes on in the next frame step.
		public override bool keepWaiting
		{
			get
			{
				timedOut = !task.Wait(30000);
				return false;
			}
		}
	}
}
