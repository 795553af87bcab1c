// Stand-in for the platform's logging (VALNEVIK.Huxley.VersionIndependent.Utilities.Logging): a logger named
// after its class that writes each entry to System.Diagnostics.Trace.
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace VALNEVIK.Huxley.VersionIndependent.Utilities.Logging
{
    public enum LogLevel
    {
        Debug,
    }

    public interface ILogger
    {
        void Log(LogLevel level, string message);

        void Debug(string message);

        void Information(string message);

        void Error(string message);

        void ErrorException(string message, Exception exception);

        void InformationException(string message, Exception exception);
    }

    public static class LogManager
    {
        /// <summary>A logger named after the given type, or else after the calling method's class.</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ILogger GetCurrentClassLogger(Type type = null) => new TraceLogger(type?.FullName ?? new StackFrame(1).GetMethod()?.DeclaringType?.FullName);

        private class TraceLogger : ILogger
        {
            private readonly string _name;

            public TraceLogger(string name)
            {
                _name = name;
            }

            public void Debug(string message) => Write("Debug", message);

            public void Information(string message) => Write("Information", message);

            public void Error(string message) => Write("Error", message);

            public void ErrorException(string message, Exception exception) => Write("Error", message + Environment.NewLine + exception);

            public void InformationException(string message, Exception exception) => Write("Information", message + Environment.NewLine + exception);

            public void Log(LogLevel level, string message) => Write(level.ToString(), message);

            private void Write(string level, string message) => Trace.WriteLine($"{level} {_name}: {message}");
        }
    }
}
