using System;
using System.Net.Http;
using System.Threading;
using Newtonsoft.Json;

namespace DalviTra
{
    /// <summary>
    /// 网络请求: asynchronous; the callbacks run on the SynchronizationContext that was current at
    /// the call (the UI thread in the program), which is told when a request starts and when its
    /// callback has run.
    /// </summary>
    public static class HttpHelper
    {
        private static readonly HttpClient client = new HttpClient();

        /// <summary>
        /// Calls back with the raw body and the transport result, whose code is 0 when the server
        /// answered. No caller asks for a loading overlay (showLoading); logError writes a failed
        /// request to the console.
        /// </summary>
        public static void Get(string url, bool showLoading, bool logError, Action<string, ResponseModel> callback)
        {
            Send(HttpMethod.Get, url, (body, transport) =>
            {
                Log(logError, url, transport);
                callback(body, transport);
            });
        }

        /// <summary>
        /// Reads the body as a ResponseModel: success when its code is 0, else fail, as also when
        /// the server could not be reached.
        /// </summary>
        public static void Post(string url, Action<string, ResponseModel> success, Action<string, ResponseModel> fail, bool showLoading, bool logError)
        {
            Send(HttpMethod.Post, url, (body, transport) =>
            {
                ResponseModel res = transport;
                if (transport.code == 0)
                {
                    try
                    {
                        res = JsonConvert.DeserializeObject<ResponseModel>(body) ?? new ResponseModel { code = -1, msg = "服务器无返回" };
                    }
                    catch (JsonException e)
                    {
                        res = new ResponseModel { code = -1, msg = e.Message };
                    }
                }
                if (res.code == 0)
                {
                    success?.Invoke(res.msg, res);
                }
                else
                {
                    Log(logError, url, res);
                    fail?.Invoke(res.msg, res);
                }
            });
        }

        private static void Log(bool logError, string url, ResponseModel res)
        {
            if (logError && res.code != 0)
            {
                Console.WriteLine("请求失败 " + url + ":" + res.msg);
            }
        }

        private static async void Send(HttpMethod method, string url, Action<string, ResponseModel> callback)
        {
            SynchronizationContext context = SynchronizationContext.Current;
            context?.OperationStarted();
            string body = null;
            ResponseModel transport;
            try
            {
                using (HttpResponseMessage response = await client.SendAsync(new HttpRequestMessage(method, url)).ConfigureAwait(false))
                {
                    body = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                    transport = response.IsSuccessStatusCode
                        ? new ResponseModel { code = 0, msg = "OK" }
                        : new ResponseModel { code = (int)response.StatusCode, msg = response.ReasonPhrase };
                }
            }
            catch (Exception e)
            {
                transport = new ResponseModel { code = -1, msg = "网络错误:" + e.Message };
            }
            if (context != null)
            {
                context.Post(state =>
                {
                    try
                    {
                        callback(body, transport);
                    }
                    finally
                    {
                        context.OperationCompleted();
                    }
                }, null);
            }
            else
            {
                callback(body, transport);
            }
        }
    }
}
