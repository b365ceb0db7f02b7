// Stand-in for TadOne's logger (TadOne.Common.Logging): one line per call, on standard output or standard error.
using System;
using Microsoft.Practices.EnterpriseLibrary.Data;

namespace TadOne.Common.Logging
{
    public static class Logger
    {
        public static void Log(string messaggio)
        {
            Console.WriteLine(messaggio);
        }

        public static void Error(string messaggio)
        {
            Console.Error.WriteLine(messaggio);
        }

        public static void Error(string messaggio, Database database)
        {
            Error(messaggio);
        }

        public static void Error(Exception ex)
        {
            Error(ex.GetType().Name + ": " + ex.Message);
        }

        public static void Error(Exception ex, Database database, string metodo)
        {
            Error(metodo + " -> " + ex.GetType().Name + ": " + ex.Message);
        }
    }
}
