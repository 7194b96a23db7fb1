using System.Collections.Generic;

namespace BelsaTra.BaseServicesNet
{
    /// <summary>
    /// Aggregates of values the program measures (e.g. server response times): count, sum, minimum
    /// and maximum per name, kept for the running process.
    /// </summary>
    public static class UsageStatistics
    {
        private static readonly Dictionary<string, long[]> aggregates = new Dictionary<string, long[]>();

        public static void ReportAggregateValue(string name, int value)
        {
            lock (aggregates)
            {
                long[] a;
                if (!aggregates.TryGetValue(name, out a))
                {
                    aggregates[name] = new long[] { 1, value, value, value };
                    return;
                }
                a[0]++;
                a[1] += value;
                a[2] = System.Math.Min(a[2], value);
                a[3] = System.Math.Max(a[3], value);
            }
        }
    }
}
