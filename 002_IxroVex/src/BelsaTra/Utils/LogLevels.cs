namespace BelsaTra.Utils
{
    /// <summary>
    /// The level of a log line. Seven levels; the code spells them many ways, so every spelling is an
    /// alias (same value) of its level.
    /// </summary>
    public enum LogLevels
    {
        VERBOSE = 0,
        verbose = VERBOSE,
        trace = VERBOSE,
        debugEvery = VERBOSE,
        logDEBUGALL = VERBOSE,

        DEBUG = 1,
        debug = DEBUG,
        logDEBUG = DEBUG,
        debugAlways = DEBUG,

        INFO = 2,
        info = INFO,
        LOG_INFO = INFO,
        logINFO = INFO,
        llInfo = INFO,
        logINFORMATION = INFO,
        KIP_RELEVANT = INFO,

        WARN = 3,
        warn = WARN,
        warning = WARN,
        logWarn = WARN,
        logWARN = WARN,
        lw_Warn = WARN,
        l_WARN = WARN,

        ERROR = 4,
        Error = ERROR,
        error = ERROR,
        logError = ERROR,
        logERROR = ERROR,
        l_ERR = ERROR,
        l1_error = ERROR,
        LOG_ERROR = ERROR,
        llError = ERROR,
        LOG_LEVEL_EXCEPT = ERROR,

        /// <summary> Milestones that are always logged. </summary>
        l_CRIT = 5,

        FATAL = 6,
    }
}
