using System;
using System.Collections;

namespace COSystemLib.Business.Workflow
{
    /// <summary>
    /// The one container of workflow actions of the program; saved to FilePath with a binary
    /// formatter and read back from it at the start.
    /// </summary>
    [Serializable]
    public class ActionContainer
    {
        private static ActionContainer instance;

        public static string FilePath { get; set; }

        public Hashtable Actions { get; } = new Hashtable();

        public static ActionContainer getInstance()
        {
            if (instance == null)
            {
                instance = new ActionContainer();
            }
            return instance;
        }

        public static void setInstance(ActionContainer container)
        {
            instance = container;
        }
    }
}
