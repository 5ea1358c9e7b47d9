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
        /// The handler of the task's process (BPMInstTasks.ProcessName), found by Find; the base handler, which does
        /// nothing, where no subclass takes that process.
        /// </summary>
        public static CustomBPMHandler Create(int taskID)
        {
            DataTable dt = BPMUtility.FindTask(taskID);
            string processName = dt.Rows.Count > 0 ? PublicFuction.CNullToStr(dt.Rows[0]["ProcessName"]) : string.Empty;
            CustomBPMHandler handler = Find(processName) ?? new CustomBPMHandler(taskID, processName);
            handler.TaskID = taskID;
            return handler;
        }

        /// <summary>
        /// The CustomBPMHandler subclass of the loaded assemblies whose parameterless constructor names the process, or
        /// one that sets no process name (StampLend, StampSeal) by its class name; null where there is none.
        /// </summary>
        public static CustomBPMHandler Find(string processName)
        {
            if (string.IsNullOrEmpty(processName))
            {
                return null;
            }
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
                    CustomBPMHandler handler;
                    try
                    {
                        handler = (CustomBPMHandler)Activator.CreateInstance(type);
                    }
                    catch (Exception)
                    {
                        continue;
                    }
                    if (processName.Equals(handler.processName) || (string.IsNullOrEmpty(handler.processName) && processName.Equals(type.Name)))
                    {
                        return handler;
                    }
                }
            }
            return null;
        }
    }
}
