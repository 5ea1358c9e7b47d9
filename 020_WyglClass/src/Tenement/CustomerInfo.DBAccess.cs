namespace WyglClass.Tenement
{
    public partial class CustomerInfo
    {
        /// <summary>1 where the program works with partition databases (appSettings UsingDBAccess is "1").</summary>
        private int IsUsingDBAccess
        {
            get { return System.Configuration.ConfigurationManager.AppSettings["UsingDBAccess"] == "1" ? 1 : 0; }
        }
    }
}
