// Stand-in for the Unity engine (UnityEngine): Debug (log lines on standard output).
using System;

namespace UnityEngine
{
    public class Debug
    {
        public static void Log(object message)
        {
            Console.Out.WriteLine("LOG: " + message);
        }

        public static void LogWarning(object message)
        {
            Console.Out.WriteLine("WARNING: " + message);
        }

        public static void LogError(object message)
        {
            Console.Out.WriteLine("ERROR: " + message);
        }

        // An exception caught by the engine: its type, message and the top of its stack trace.
        internal static void LogException(Exception e)
        {
            string where = "";
            System.Diagnostics.StackFrame[] frames = new System.Diagnostics.StackTrace(e, true).GetFrames();
            if (frames.Length > 0 && frames[0].GetMethod() != null) {
                System.Reflection.MethodBase m = frames[0].GetMethod();
                where = " at " + m.DeclaringType + "." + m.Name + " ()";
                if (frames[0].GetFileName() != null) {
                    where += " in " + System.IO.Path.GetFileName(frames[0].GetFileName()) + ":" + frames[0].GetFileLineNumber();
                }
            }
            LogError(e.GetType().Name + ": " + e.Message + where);
        }
    }
}
