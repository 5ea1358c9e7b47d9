using System.Configuration;

namespace COSystemLib.Ado
{
    /// <summary>The registration of this installation: the company it is registered to (appSettings CompanyID).</summary>
    public class Register
    {
        public string CompanyID
        {
            get { return ConfigurationManager.AppSettings["CompanyID"] ?? string.Empty; }
        }
    }
}
