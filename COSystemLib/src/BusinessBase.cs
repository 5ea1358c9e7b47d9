namespace COSystemLib
{
    /// <summary>The base of the business classes.</summary>
    public class BusinessBase
    {
        public enum OperatorType
        {
            Add,
            Edit,
            Delete,
            Query
        }

        public enum LoggerType
        {
            NO,
            YES
        }
    }
}
