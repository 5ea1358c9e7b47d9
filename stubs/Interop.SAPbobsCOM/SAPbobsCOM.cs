// Stands in for the SAP Business One DI API (COM library SAPbobsCOM, interop assembly Interop.SAPbobsCOM):
// the company connection and journal vouchers, only the members WyglClass calls. The DI API talks to the
// SAP license server and company database through SAP's own native client, which is not on this machine:
// Connect answers the DI API's error code for a failed connection, with its text in GetLastError, and a
// voucher is added only on a connected company.
using System.Collections.Generic;

namespace SAPbobsCOM
{
    public enum BoDataServerTypes
    {
        dst_MSSQL = 1,
        dst_DB_2 = 2,
        dst_SYBASE = 3,
        dst_MSSQL2005 = 4,
        dst_MAXDB = 5,
        dst_MSSQL2008 = 6,
        dst_MSSQL2012 = 7,
        dst_MSSQL2014 = 8,
        dst_HANADB = 9,
        dst_MSSQL2016 = 10,
        dst_MSSQL2017 = 11,
        dst_MSSQL2019 = 15
    }

    public enum BoSuppLangs
    {
        ln_English = 3,
        ln_Chinese = 15
    }

    public enum BoObjectTypes
    {
        oJournalVouchers = 28
    }

    public class Company
    {
        private int lastErrorCode;
        private string lastErrorDescription = string.Empty;
        private string newObjectKey = string.Empty;

        public string Server { get; set; }
        public BoDataServerTypes DbServerType { get; set; }
        public string LicenseServer { get; set; }
        public bool UseTrusted { get; set; }
        public BoSuppLangs language { get; set; }
        public string CompanyDB { get; set; }
        public string DbUserName { get; set; }
        public string DbPassword { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public bool Connected { get; private set; }

        /// <summary>0 when connected, else the error code (its text in GetLastError).</summary>
        public int Connect()
        {
            Connected = false;
            return SetError(-111, "Connection to the license server " + LicenseServer + " failed: the SAP Business One DI API is not installed");
        }

        public void Disconnect()
        {
            Connected = false;
        }

        public void GetLastError(out int errCode, out string errMsg)
        {
            errCode = lastErrorCode;
            errMsg = lastErrorDescription;
        }

        public object GetBusinessObject(BoObjectTypes objectType)
        {
            return new JournalVouchers(this);
        }

        /// <summary>The key of the object added last, empty where none was added.</summary>
        public string GetNewObjectKey()
        {
            return newObjectKey;
        }

        internal int SetError(int code, string description)
        {
            lastErrorCode = code;
            lastErrorDescription = description;
            return code;
        }
    }

    public class JournalVouchers
    {
        private readonly Company company;

        internal JournalVouchers(Company company)
        {
            this.company = company;
            JournalEntries = new JournalEntries();
        }

        public JournalEntries JournalEntries { get; private set; }

        /// <summary>0 when added, else the error code; adding needs a connected company.</summary>
        public int Add()
        {
            if (!company.Connected)
            {
                return company.SetError(-8037, "Not connected to a company");
            }
            return 0;
        }
    }

    public class JournalEntries
    {
        public JournalEntries()
        {
            Lines = new JournalEntries_Lines();
        }

        public string Reference2 { get; set; }
        public string Reference3 { get; set; }
        public JournalEntries_Lines Lines { get; private set; }
    }

    /// <summary>The lines of a journal entry; the properties read and write the current line.</summary>
    public class JournalEntries_Lines
    {
        private readonly List<Line> lines = new List<Line> { new Line() };
        private int current;

        public int Count { get { return lines.Count; } }
        public int BPLID { get { return lines[current].BPLID; } set { lines[current].BPLID = value; } }
        public string AccountCode { get { return lines[current].AccountCode; } set { lines[current].AccountCode = value; } }
        public double Debit { get { return lines[current].Debit; } set { lines[current].Debit = value; } }
        public double Credit { get { return lines[current].Credit; } set { lines[current].Credit = value; } }
        public string ProjectCode { get { return lines[current].ProjectCode; } set { lines[current].ProjectCode = value; } }
        public string ShortName { get { return lines[current].ShortName; } set { lines[current].ShortName = value; } }
        public string LineMemo { get { return lines[current].LineMemo; } set { lines[current].LineMemo = value; } }

        public void SetCurrentLine(int lineNum)
        {
            current = lineNum;
        }

        /// <summary>Appends a line and makes it the current one.</summary>
        public void Add()
        {
            lines.Add(new Line());
            current = lines.Count - 1;
        }

        private class Line
        {
            public int BPLID;
            public string AccountCode;
            public double Debit;
            public double Credit;
            public string ProjectCode;
            public string ShortName;
            public string LineMemo;
        }
    }
}
