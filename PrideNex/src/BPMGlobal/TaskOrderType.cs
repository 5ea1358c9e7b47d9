namespace PrideNex.BPMGlobal
{
    /// <summary>
    /// The order of a to-do list (NSBPMTaskListCollection.Sort). Callers read it from system
    /// parameter 9010500001 (default 1, by task ID).
    /// </summary>
    public enum TaskOrderType
    {
        /// <summary>Newest task first.</summary>
        TaskID = 1,
        /// <summary>Latest received step first.</summary>
        ReceiveAt = 2
    }
}
