using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace miniDownloader
{
    /// <summary>
    /// Sends LoginTools' requests through HttpUtils.Http off the calling thread, and calls back on
    /// the caller's synchronization context where there is one (the window's dispatcher). The
    /// success callback gets HttpUtils' result as it is: null on any failure. An exception thrown
    /// on the way, one from the success callback included, goes to the error callback.
    /// </summary>
    public class HttpPostTools
    {
        private static HttpPostTools instance;

        private HttpPostTools() { }

        /// <summary>
        /// Created on first use without locking, like the other singletons.
        /// </summary>
        public static HttpPostTools Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new HttpPostTools();
                }
                return instance;
            }
        }

        public void PostRequestWithCallback(string url, Dictionary<string, string> parameters, Action<string> onSuccess, Action<Exception> onError)
        {
            Send(() => HttpUtils.Http(url, "POST", "application/x-www-form-urlencoded", null, Encode(parameters)), onSuccess, onError);
        }

        public void PostRequestWithCallbackEx(string url, Dictionary<string, object> parameters, Action<string> onSuccess, Action<Exception> onError)
        {
            Send(() => HttpUtils.Http(url, "POST", "application/x-www-form-urlencoded", null, Encode(parameters.ToDictionary(p => p.Key, p => p.Value.ToString()))), onSuccess, onError);
        }

        public void GetWithParameters(string url, Dictionary<string, string> parameters, Action<string> onSuccess, Action<Exception> onError)
        {
            Send(() => HttpUtils.Http(url + "?" + Encode(parameters)), onSuccess, onError);
        }

        // key=value pairs joined with &, each value escaped.
        private static string Encode(Dictionary<string, string> parameters)
        {
            return string.Join("&", parameters.Select(p => $"{p.Key}={Uri.EscapeDataString(p.Value)}"));
        }

        private static void Send(Func<string> request, Action<string> onSuccess, Action<Exception> onError)
        {
            TaskScheduler scheduler = SynchronizationContext.Current != null ? TaskScheduler.FromCurrentSynchronizationContext() : TaskScheduler.Default;
            Task.Run(request).ContinueWith(task =>
            {
                try
                {
                    if (task.IsFaulted)
                    {
                        onError(task.Exception.InnerException);
                        return;
                    }
                    onSuccess(task.Result);
                }
                catch (Exception e)
                {
                    onError(e);
                }
            }, scheduler);
        }
    }
}
