namespace COSystemLib.DevOrganization
{
    /// <summary>
    /// COSystemLib.DevOrganization: imported by callers that use none of its classes yet.
    /// </summary>
    internal class NamespaceMarker
    {
    }
}
