using System;
using System.Data;
using System.Reflection;
using COSystemLib.Base;

namespace COSystemLib.BPMWorkFlow
{
    /// <summary>The business handler of a BPM task, by the process the task runs.</summary>
    public static class CustomBPMHandlerFactory
    {
        /// <summary>
        /// The handler of the task's process (BPMInstTasks.ProcessName): the CustomBPMHandler subclass of the
        /// loaded assemblies whose parameterless constructor names that process; the base handler, which does
        /// nothing, where no subclass does.
        /// </summary>
        public static CustomBPMHandler Create(int taskID)
        {
            DataTable dt = BPMUtility.FindTask(taskID);
            string processName = dt.Rows.Count > 0 ? PublicFuction.CNullToStr(dt.Rows[0]["ProcessName"]) : string.Empty;
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException ex)
                {
                    types = ex.Types;
                }
                foreach (Type type in types)
                {
                    if (type == null || type.IsAbstract || !type.IsSubclassOf(typeof(CustomBPMHandler)) || type.GetConstructor(Type.EmptyTypes) == null)
                    {
                        continue;
                    }
                    CustomBPMHandler handler = (CustomBPMHandler)Activator.CreateInstance(type);
                    if (processName.Length > 0 && processName == handler.processName)
                    {
                        handler.TaskID = taskID;
                        return handler;
                    }
                }
            }
            return new CustomBPMHandler(taskID, processName);
        }
    }
}
