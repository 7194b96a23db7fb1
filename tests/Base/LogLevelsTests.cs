using System.Linq;
using BelsaTra.Utils;
using log4net;
using log4net.Appender;
using log4net.Config;
using log4net.Core;
using Hierarchy = log4net.Repository.Hierarchy.Hierarchy;
using Xunit;

namespace VelraTix.Tests.Base
{
    public class LogLevelsTests
    {
        [Theory]
        [InlineData(LogLevels.l_ERR, "ERROR")]
        [InlineData(LogLevels.lw_Warn, "WARN")]
        [InlineData(LogLevels.logINFORMATION, "INFO")]
        [InlineData(LogLevels.debugAlways, "DEBUG")]
        [InlineData(LogLevels.logDEBUGALL, "VERBOSE")]
        [InlineData(LogLevels.l_CRIT, "CRITICAL")]
        public void AliasIsLoggedAtItsLevel(LogLevels alias, string level)
        {
            var repository = (Hierarchy)LogManager.GetRepository(typeof(Logger).Assembly);
            var appender = new MemoryAppender();
            BasicConfigurator.Configure(repository, appender);
            repository.Root.Level = Level.All;

            string line = "line " + alias;
            Logger.Instance().WriteLog(alias, line);

            LoggingEvent logged = appender.GetEvents().Single(e => e.RenderedMessage == line);
            Assert.Equal(level, logged.Level.Name);
            repository.ResetConfiguration();
        }
    }
}
