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

	public class WWW : CustomYieldInstruction, System.IDisposable
	{
		static readonly HttpClient client = new HttpClient();

		readonly Task<byte[]> task;

		public WWW(string url, WWWForm form)
		{
			FormUrlEncodedContent content = new FormUrlEncodedContent(form.fields);
			task = Task.Run(async () =>
			{
				try
				{
					using (HttpResponseMessage response = await client.PostAsync(url, content))
						return await response.Content.ReadAsByteArrayAsync();
				}
				catch (System.Exception)
				{
					return new byte[0];
				}
			});
		}

		// The answer's body (also under an error status), empty when the request failed or is not done.
		public string text { get { return task.IsCompleted ? Encoding.UTF8.GetString(task.Result) : ""; } }

		// Nothing is held beyond the task.
		public void Dispose()
		{
		}

		// Waits (up to 30 s) for the answer at the first check, so the yielding coroutine goes on in the next frame step.
		public override bool keepWaiting
		{
			get
			{
				task.Wait(30000);
				return false;
			}
		}
	}
}
