using System;
using System.Configuration;
using System.Data;
using COSystemLib.Base;

namespace COSystemLib.Ado
{
    /// <summary>The registration of this installation: the company it is registered to (appSettings CompanyID)
    /// and that company's row of Service_Company (version, dates, the limits its register code holds).</summary>
    public class Register
    {
        private DataTable company;

        public string CompanyID
        {
            get { return ConfigurationManager.AppSettings["CompanyID"] ?? string.Empty; }
        }

        /// <summary>A column of the company's Service_Company row; "" when there is none.</summary>
        private object Field(string name)
        {
            if (company == null)
            {
                ParameterList pl = new ParameterList();
                pl.addParameter("@CompanyID", SqlDbType.VarChar, 50, CompanyID);
                company = new DataTable();
                DataSource.Query("select * from Service_Company with(nolock) where CompanyID = @CompanyID", pl, company);
            }
            return company.Rows.Count > 0 && company.Columns.Contains(name) ? company.Rows[0][name] : string.Empty;
        }

        public string Ver
        {
            get { return PublicFuction.CNullToStr(Field("Ver")); }
        }

        public string CompanyName
        {
            get { return PublicFuction.CNullToStr(Field("CompanyName")); }
        }

        public DateTime UpgradeDate
        {
            get { return !Field("UpgradeDate").ToString().Equals("") ? PublicFuction.CNullToDate(Field("UpgradeDate")) : DateTime.MinValue; }
        }

        public DateTime ValidityDate
        {
            get { return !Field("ValidityDate").ToString().Equals("") ? PublicFuction.CNullToDate(Field("ValidityDate")) : DateTime.MaxValue; }
        }

        /// <summary>The most projects the register code allows (its fourth part, "§"-separated); -1 when it holds none.</summary>
        public long MaxProject
        {
            get { return RegisterPart(3, 5); }
        }

        /// <summary>The most accounts the register code allows (its fifth part); -1 when it holds none.</summary>
        public long MaxAccount
        {
            get { return RegisterPart(4, 6); }
        }

        private long RegisterPart(int index, int minLength)
        {
            string[] parts = PublicFuction.Decrypt(PublicFuction.CNullToStr(Field("Register"))).Split(new char[] { '§' });
            return parts.Length >= minLength ? PublicFuction.CNullToInt64(parts[index]) : -1;
        }

        /// <summary>The number of projects (CRM_HouseInfo rows of ResKind 1) in use.</summary>
        public int GetCrmHouseCountByReskind()
        {
            DataTable dt = new DataTable();
            DataSource.Query("select count(1) from CRM_HouseInfo with(nolock) where ResKind = 1", dt);
            return dt.Rows.Count > 0 ? PublicFuction.CNullToInt(dt.Rows[0][0]) : 0;
        }
    }
}
