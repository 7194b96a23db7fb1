using System.Collections.Generic;
using System.Threading;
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

        [Fact]
        public void FailedStreamIsRememberedUntilCleared()
        {
            FailedServerManager manager = new FailedServerManager();
            manager.AddFailedServer("stream-1");
            Assert.True(manager.IsServerFailed("stream-1"));
            Assert.False(manager.IsServerFailed("stream-2"));
            manager.ClearFaliedServerList();
            Assert.False(manager.IsServerFailed("stream-1"));
        }
    }
}
