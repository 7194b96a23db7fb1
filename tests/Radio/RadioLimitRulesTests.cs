using System;
using System.Collections.Generic;
using IxroVex.AutoRipContext;
using Xunit;

namespace VelraTix.Tests.Radio
{
    public class RadioLimitRulesTests
    {
        [Fact]
        public void LimitsStringSkipsEmptyAndBadEntries()
        {
            List<int> limits = ConfigParser.ParseConfigLimitsString("5, 10\tx\n\n20,");
            Assert.Equal(new List<int> { 5, 10, 20 }, limits);
        }

        /// <summary>
        /// The bandwidth check's interval while nothing records: the time unit (5000 ms) and the whole relative part (30 s).
        /// </summary>
        [Fact]
        public void BandwidthCheckWithNothingRunningTicksAfterThirtyFiveSeconds()
        {
            BandwidthThreshold threshold = new BandwidthThreshold(new TormeraConfig.TormeraConfig().getAutoRipConfig().getRippingThresholdConfig());
            Assert.Equal(TimeSpan.FromSeconds(35), threshold.GetTimerTickcount(0));
        }

        // The failures as minutes pass: each entry is made older by the given time.
        class AgingFailures : FailedServerManager
        {
            public void Age(int minutes)
            {
                foreach (FailedServer failed in serverList) failed.failedTime = failed.failedTime.AddMinutes(-minutes);
            }
        }

        /// <summary>
        /// The radio skips a stream that failed (RipperManager.FindNextServer) for five minutes after its last failure.
        /// </summary>
        [Fact]
        public void FailedStreamIsSkippedForFiveMinutesAfterItsLastFailure()
        {
            AgingFailures failures = new AgingFailures();
            failures.AddFailedServer("stream-1");
            failures.Age(4);
            failures.AddFailedServer("stream-1");
            failures.Age(4);
            Assert.True(failures.IsServerFailed("stream-1"));

            failures.Age(2);
            Assert.False(failures.IsServerFailed("stream-1"));
        }
    }
}
