// Stand-in for the Unity engine (headless): Debug (messages to the console; errors and exceptions to standard error).
using System;

namespace UnityEngine
{
    public static class Debug
    {
        /// <summary>
        /// Appends the context's name to the text, whereas Unity prints the message as given and
        /// uses the context only to point at the object in the Editor.
        /// </summary>
        static string Ctx(Object context) => context is null ? "" : $" [{context.name}]";

        public static void Log(object message) => Console.Out.WriteLine(message);
        public static void Log(object message, Object context) => Console.Out.WriteLine($"{message}{Ctx(context)}");
        public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));
        public static void LogWarning(object message) => Console.Out.WriteLine($"[Warning] {message}");
        public static void LogWarning(object message, Object context) => LogWarning($"{message}{Ctx(context)}");
        public static void LogWarningFormat(string format, params object[] args) => LogWarning(string.Format(format, args));
        public static void LogWarningFormat(Object context, string format, params object[] args) => LogWarning(string.Format(format, args), context);
        public static void LogError(object message) => Console.Error.WriteLine($"[Error] {message}");
        public static void LogError(object message, Object context) => LogError($"{message}{Ctx(context)}");
        public static void LogErrorFormat(string format, params object[] args) => LogError(string.Format(format, args));
        public static void LogErrorFormat(Object context, string format, params object[] args) => LogError(string.Format(format, args), context);
        public static void LogException(Exception exception) => Console.Error.WriteLine($"[Exception] {exception}");
        public static void LogException(Exception exception, Object context) => Console.Error.WriteLine($"[Exception]{Ctx(context)} {exception}");

    }
}
