using System;
using log4net;
using log4net.Core;

namespace BelsaTra.Utils
{
    /// <summary>
    /// The program's log: a facade over log4net (configured at start) with a named logger per channel.
    /// Logging never throws.
    /// </summary>
    public class Logger
    {
        static readonly Logger instance = new Logger();

        /// <summary> QA channel of broadcast stream events. </summary>
        public static readonly ILog qaBroadcastStreamLog = LogManager.GetLogger("QA.BroadcastStream");
        /// <summary> QA channel of recorded radio songs. </summary>
        public static readonly ILog qaRadioLog = LogManager.GetLogger("QA.Radio");
        /// <summary> Events pushed by the server. </summary>
        public static readonly ILog serverEventsLog = LogManager.GetLogger("ServerEvents");

        readonly ILog mainLog = LogManager.GetLogger("Tormera");
        readonly ILog dialogAPILog = LogManager.GetLogger("DialogAPI");
        readonly ILog notifierLog = LogManager.GetLogger("TormeraNotifier");

        public static Logger Instance()
        {
            return instance;
        }

        public void WriteLog(LogLevels level, string message)
        {
            Write(mainLog, level, message);
        }

        public void DialogAPILog(LogLevels level, string message)
        {
            Write(dialogAPILog, level, message);
        }

        public void TormeraNotifierLog(LogLevels level, string message)
        {
            Write(notifierLog, level, message);
        }

        static void Write(ILog log, LogLevels level, string message)
        {
            try
            {
                log.Logger.Log(typeof(Logger), ToLevel(level), message, null);
            }
            catch (Exception)
            {
            }
        }

        internal static Level ToLevel(LogLevels level)
        {
            switch (level)
            {
                case LogLevels.VERBOSE: return Level.Verbose;
                case LogLevels.DEBUG: return Level.Debug;
                case LogLevels.INFO: return Level.Info;
                case LogLevels.WARN: return Level.Warn;
                case LogLevels.ERROR: return Level.Error;
                case LogLevels.l_CRIT: return Level.Critical;
                default: return Level.Fatal;
            }
        }
    }
}
