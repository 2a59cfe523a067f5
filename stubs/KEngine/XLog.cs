// Stand-in for KEngine's XLog: writes errors to standard error; it is not KEngine.
using System;

namespace KEngine
{
    public static class XLog
    {
        public static void LogError(string message)
        {
            Console.Error.WriteLine(message);
        }
    }
}
