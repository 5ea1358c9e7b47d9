namespace COSystemLib.Base
{
    /// <summary>The base of the data-access classes: the table each one serves.</summary>
    public class NSDAOBase
    {
        public string TableName { get; set; }
    }
}
