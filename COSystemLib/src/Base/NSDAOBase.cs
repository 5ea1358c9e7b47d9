namespace COSystemLib.Base
{
    /// <summary>The base of the data-access classes: the table each one serves.</summary>
    public class NSDAOBase
    {
        public string TableName { get; set; }

        /// <summary>Whether the user may delete the row; Code 100 lets the delete go ahead, a negative code refuses it.</summary>
        public virtual ReturnCode BeforeDeleteVerify(long id, long opUserID)
        {
            return new ReturnCode(100, string.Empty);
        }
    }
}
