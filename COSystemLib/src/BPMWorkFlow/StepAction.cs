namespace COSystemLib.BPMWorkFlow
{
    /// <summary>The actions taken at the steps of a BPM task (BPMInstProcSteps.SelAction).</summary>
    public static class StepAction
    {
        /// <summary>
        /// The name of an action to show; the BPM stores the action by the name of its button
        /// (e.g. 提交), so that name comes back as it is, without the blanks around it.
        /// </summary>
        public static string GetStepActionName(string action)
        {
            return (action ?? string.Empty).Trim();
        }
    }
}
