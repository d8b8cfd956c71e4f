// Part of the plain stand-in for the Unity engine (not the engine itself).
using System;

namespace UnityEngine
{
    // Every message goes to standard error, so that a host's standard output stays readable.
    public static class Debug
    {
        public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
    }
}
