using System;
using System.Threading;
using System.Threading.Tasks;

namespace DalviTra
{
    public static class TimerHelper
    {
        /// <summary>
        /// 延时执行: runs action once after ms milliseconds, on the thread that called (the UI thread).
        /// </summary>
        public static void Deley(int ms, Action action)
        {
            SynchronizationContext context = SynchronizationContext.Current;
            Task.Delay(ms).ContinueWith(t =>
            {
                if (context != null)
                {
                    context.Post(state => action(), null);
                }
                else
                {
                    action();
                }
            });
        }
    }
}
