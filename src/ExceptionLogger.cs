using System;
using System.IO;

namespace ASRepository
{
    public static class ExceptionLogger
    {
        /// <summary>
        /// Appends the exception, and what it happened on, to the log file (in the temp folder when the path is not rooted)
        /// </summary>
        public static void LogException(string logFile, Exception exception, object context)
        {
            string path = Path.Combine(Path.GetTempPath(), logFile);
            // Times are written in sortable UTC form. A null context drops the prefix, and file
            // errors reach the caller.
            File.AppendAllText(path, string.Format("{0:u} {1}{2}{3}", DateTime.UtcNow, context != null ? context + ": " : "", exception, Environment.NewLine));
        }
    }
}
