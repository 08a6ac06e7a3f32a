using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using DalviTraTools;
using Microsoft.AspNetCore.Builder;
using Xunit;

// The view models are shared singletons, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DalviTra.Tests
{
    /// <summary>
    /// Starts the stand-in server on a free loopback port, points "ServerUrl" at it and signs in
    /// with its user profile, as the program's start does.
    /// </summary>
    public sealed class ServerFixture : IDisposable
    {
        private readonly WebApplication server;

        public ServerFixture()
        {
            server = CoursewareServer.Program.Start("http://127.0.0.1:0/");
            ConfigParam.Set("ServerUrl", server.Urls.First());
            UiThread.Run(() => HttpHelper.Post(HttpParam.GetUserInfo(), (msg, res) => UserInfo.User = res.GetData<UserModel>(), null, false, true));
        }

        /// <summary>
        /// An address on this machine where nothing listens.
        /// </summary>
        public static string UnusedUrl()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return "http://127.0.0.1:" + port + "/";
        }

        public void Dispose()
        {
            server.StopAsync().Wait();
        }
    }

    /// <summary>
    /// Mimics the UI thread: runs an action with this context current, then runs the posted
    /// callbacks until no request is pending.
    /// </summary>
    public sealed class UiThread : SynchronizationContext
    {
        private readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        private int pending;

        public override void Post(SendOrPostCallback d, object state)
        {
            queue.Add(() => d(state));
        }

        public override void OperationStarted()
        {
            Interlocked.Increment(ref pending);
        }

        public override void OperationCompleted()
        {
            Interlocked.Decrement(ref pending);
        }

        public static void Run(Action action)
        {
            SynchronizationContext previous = Current;
            var ui = new UiThread();
            SetSynchronizationContext(ui);
            try
            {
                action();
                DateTime deadline = DateTime.UtcNow.AddSeconds(20);
                while (Volatile.Read(ref ui.pending) > 0 || ui.queue.Count > 0)
                {
                    if (ui.queue.TryTake(out Action next, 50))
                    {
                        next();
                    }
                    else if (DateTime.UtcNow > deadline)
                    {
                        throw new TimeoutException("The server did not answer.");
                    }
                }
            }
            finally
            {
                SetSynchronizationContext(previous);
            }
        }
    }
}
