using System;

namespace Tiled2Unity
{
    public static class Log
    {
        /// <summary>
        /// Readonly and true, so Report always writes to System.Console.
        /// </summary>
        static readonly bool Enabled = true;

        public static void Report(string msg)
        {
            if (Enabled == true)
            {
                System.Console.WriteLine(msg);
            }
        }

        /// <summary>
        /// Formats with String.Format, so malformed placeholders in fmt throw before anything is
        /// logged.
        /// </summary>
        public static void Report(string fmt, params object[] args)
        {
            string msg = String.Format(fmt, args);
            Report(msg);
        }
    }

    /// <summary>
    /// Simple logging through Log.Report. To use within a using statement
    /// An opening log message is issues in teh constructor and a closing in Dispose
    /// </summary>
    public class Logger : IDisposable
    {
        private readonly string message;

        public Logger(string fmt, params object[] args)
            : this(string.Format(fmt, args))
        {
        }

        /// <summary>
        /// Logs Begin on construction and End in Dispose, so a using block brackets the enclosed
        /// work.
        /// </summary>
        public Logger(string message)
        {
            this.message = message;
            Log.Report("[Tiled2Unity]Begin: {0}", this.message);
        }

        public void Dispose()
        {
            Log.Report("[Tiled2Unity]End: {0}", this.message);
        }
    }
}
