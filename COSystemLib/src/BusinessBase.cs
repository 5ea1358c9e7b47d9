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

        public BusinessBase()
        {
        }

        public BusinessBase(string tableName)
        {
            TableName = tableName;
        }

        /// <summary>The table the business class serves.</summary>
        public string TableName { get; set; }
    }
}
