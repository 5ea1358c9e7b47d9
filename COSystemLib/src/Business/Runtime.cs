using System;

namespace COSystemLib.Business
{
    /// <summary>The workflow runtime: started once by the program at its start.</summary>
    public static class Runtime
    {
        public static bool Started { get; private set; }

        public static DateTime StartTime { get; private set; }

        public static void start()
        {
            if (!Started)
            {
                StartTime = DateTime.Now;
                Started = true;
            }
        }

        private static readonly ObjectFactory factory = new ObjectFactory();

        /// <summary>The factory that reads the workflow entities.</summary>
        public static ObjectFactory GetFactory()
        {
            return factory;
        }
    }
}
