/*
 * Writes log entries to the console through Write, one line each: the level, a space, then the
 * formatted message. TraceIn logs the entry and returns a running Stopwatch, which TraceOut reads
 * to log the elapsed milliseconds.
 */
using System;

namespace BrariVan.Utility.Common.Logging
{
    /// <summary>
    /// Writes one console line an entry, headed by its level.
    /// </summary>
    public static class Log
    {
        public static void Info(string format, params object[] args)
        {
            Write("INFO", format, args);
        }

        public static void Debug(string format, params object[] args)
        {
            Write("DEBUG", format, args);
        }

        public static void Error(string format, params object[] args)
        {
            Write("ERROR", format, args);
        }

        public static void Error(Exception e)
        {
            Write("ERROR", "{0}: {1}", e.GetType().Name, e.Message);
        }

        public static void Error(Exception e, string format, params object[] args)
        {
            // The caller's message is formatted first and then passed as an argument, so braces
            // inside it are not read as placeholders a second time.
            Write("ERROR", "{0} ({1}: {2})", String.Format(format, args), e.GetType().Name, e.Message);
        }

        public static Stopwatch TraceIn()
        {
            return TraceIn(String.Empty);
        }

        /// <summary>
        /// Logs the entry and returns a started Stopwatch for TraceOut.
        /// </summary>
        public static Stopwatch TraceIn(string message)
        {
            Write("TRACE", "In {0}", message);
            Stopwatch sw = new Stopwatch();
            sw.Start();
            return sw;
        }

        public static void TraceOut(Stopwatch sw)
        {
            TraceOut(sw, String.Empty);
        }

        /// <summary>
        /// The stopwatch keeps running, so a second TraceOut on it reports the total since TraceIn;
        /// the suffix follows "ms" with no space added.
        /// </summary>
        public static void TraceOut(Stopwatch sw, string suffix)
        {
            Write("TRACE", "Out after {0} ms{1}", sw.ElapsedMilliseconds, suffix);
        }

        private static void Write(string level, string format, params object[] args)
        {
            Console.WriteLine("{0} {1}", level, String.Format(format, args));
        }
    }
}
