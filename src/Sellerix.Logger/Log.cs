/*
 * Sends all logging through one log4net logger named after Log. ShouldLog lets callers check a
 * level before building a message, and the other methods pass the text or format straight to
 * log4net.
 */
using log4net;

namespace Sellerix.Logger
{
    public static class Log
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(Log));

        /// <summary>
        /// Every level other than Debug and Warn, Error included, is checked against
        /// IsErrorEnabled.
        /// </summary>
        public static bool ShouldLog(LogLevel level)
        {
            switch (level)
            {
                case LogLevel.Debug:
                    return Logger.IsDebugEnabled;
                case LogLevel.Warn:
                    return Logger.IsWarnEnabled;
                default:
                    return Logger.IsErrorEnabled;
            }
        }

        public static void Debug(string format, params object[] args)
        {
            Logger.DebugFormat(format, args);
        }

        /// <summary>
        /// A lone string binds to this overload rather than the params one, so text with braces
        /// such as "no {name}" is logged as written and not read as a format.
        /// </summary>
        public static void Warn(string message)
        {
            Logger.Warn(message);
        }

        public static void Warn(string format, params object[] args)
        {
            Logger.WarnFormat(format, args);
        }

        public static void Error(string format, params object[] args)
        {
            Logger.ErrorFormat(format, args);
        }
    }
}
