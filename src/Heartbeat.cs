using System.Diagnostics;

namespace TASysTest
{
    public static class Heartbeat
    {
        private static readonly Stopwatch Clock = Stopwatch.StartNew();

        // Seconds since the program started, from a monotonic clock
        public static double MonotoneTime => Clock.Elapsed.TotalSeconds;
    }
}
