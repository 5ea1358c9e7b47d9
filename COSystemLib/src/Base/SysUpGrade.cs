namespace COSystemLib.Base
{
    /// <summary>
    /// Whether the system is being upgraded: while it is, the mobile API (SydeBex.aspx) answers
    /// every request with its "upgrading" code instead of handling it.
    /// </summary>
    public static class SysUpGrade
    {
        public static bool UpdateState { get; set; }
    }
}
