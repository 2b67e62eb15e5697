// Stand-in for UnityEngine.Debug (the Unity engine is not available here): every message is a line
// through EngineHost.Output.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message)
        {
            EngineHost.Print(Str(message));
        }

        public static void LogFormat(string format, params object[] args)
        {
            EngineHost.Print(string.Format(format, args));
        }

        /// <summary>
        /// Warnings and errors print exactly as Log does, unlike Unity, which marks their level.
        /// </summary>
        public static void LogWarning(object message)
        {
            EngineHost.Print(Str(message));
        }

        public static void LogError(object message)
        {
            EngineHost.Print(Str(message));
        }

        public static void LogException(Exception exception)
        {
            EngineHost.exceptions.Add(exception);
            EngineHost.Print(exception.GetType().Name + ": " + exception.Message + Environment.NewLine + exception.StackTrace);
        }

        static string Str(object message)
        {
            return message == null ? "Null" : message.ToString();
        }
    }
}
