// Stand-in for Unity's UnityWebRequest: http(s) over HttpClient, file:// read from disk.
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UnityWebRequest
    {
        public enum Result { InProgress, Success, ConnectionError }

        public int timeout;
        private string mUrl;
        private Task<string> mTask;

        public Result result => mTask?.IsCompleted != true ? Result.InProgress : mTask.IsCompletedSuccessfully ? Result.Success : Result.ConnectionError;

        public DownloadHandler downloadHandler => new DownloadHandler { text = mTask.IsCompletedSuccessfully ? mTask.Result : null };

        public string error => mTask?.Exception?.GetBaseException().Message;

        public static UnityWebRequest Get(string pUrl) => new UnityWebRequest { mUrl = pUrl };

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (!mUrl.StartsWith("file://"))
                mTask = new HttpClient { Timeout = TimeSpan.FromSeconds(timeout > 0 ? timeout : 100) }.GetStringAsync(mUrl);
            else
            {
                // A file is read at once.
                try
                {
                    mTask = Task.FromResult(File.ReadAllText(new Uri(mUrl).LocalPath));
                }
                catch (Exception e)
                {
                    mTask = Task.FromException<string>(e);
                }
            }
            return new UnityWebRequestAsyncOperation(mTask);
        }
    }

    public class DownloadHandler
    {
        public string text;
    }

    public class UnityWebRequestAsyncOperation
    {
        private Task mTask;

        public UnityWebRequestAsyncOperation(Task pTask) => mTask = pTask;

        public bool isDone => mTask.IsCompleted;

        public float progress => isDone ? 1 : 0;
    }
}
