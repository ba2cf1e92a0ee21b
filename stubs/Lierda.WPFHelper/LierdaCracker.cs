// Stand-in for Lierda.WPFHelper's LierdaCracker (the package is not served here): a background
// timer that collects garbage every given number of seconds.
using System;
using System.Threading;

namespace Lierda.WPFHelper
{
    /// <summary>
    /// Frees unused memory on a timer while the program runs.
    /// </summary>
    public class LierdaCracker
    {
        private Timer timer;

        /// <summary>
        /// Starts collecting garbage every <paramref name="seconds"/> seconds.
        /// </summary>
        public void Cracker(int seconds)
        {
            timer = new Timer(_ =>
            {
                GC.Collect();
                GC.WaitForPendingFinalizers();
            }, null, TimeSpan.FromSeconds(seconds), TimeSpan.FromSeconds(seconds));
        }
    }
}
