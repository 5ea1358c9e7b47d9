/*
 * Reads and writes customer company records in Service_Company, together with their per-product
 * rows in Service_ServerUpgradeConfig. The read-only properties pull column values through the
 * base class's fieldByName, and blank date columns fall back to DateTime.MaxValue or MinValue.
 * RegisterBaseinfo decrypts the stored registration code and splits it on '§' to get the limits.
 * GetIsReg then rebuilds the expected code from CompanyID, ValidityDate and those limits, encrypts
 * it and compares it with the stored one. Write methods fill a ParameterList and run a stored
 * procedure or a SQL batch through DataSource, while query methods fill and return DataTables.
 */
using System;
using System.Collections.Generic;
using COSystemLib.Base;
using System.Data;
using COSystemLib.Ado;
using COSystemLib;

namespace OnlineServiceLib.Ado
{
    /// <summary>
    /// Built on SystemCompany with the table name Service_Company passed to the base constructor;
    /// each property reads its column through fieldByName and converts it with ToString or a
    /// PublicFuction helper.
    /// </summary>
    public class ServiceCompany : SystemCompany
    {
        /// <summary>
        /// service_company构造方法
        /// </summary>
        public ServiceCompany()
            : base("Service_Company")
        {

        }

        /// <summary>
        /// 安装日期
        /// </summary>
        public DateTime InstallDate
        {
            get
            {
                // A blank column yields DateTime.MaxValue; any other value is converted by
                // PublicFuction.CNullToDate.
                return !fieldByName("InstallDate").ToString().Equals("") ? PublicFuction.CNullToDate(fieldByName("InstallDate")) : DateTime.MaxValue;
            }
        }

        /// <summary>
        /// 客户唯一标识
        /// </summary>
        public string CompanyID
        {
            get
            {
                return fieldByName("CompanyID").ToString();
            }
        }

        /// <summary>
        /// 版本
        /// </summary>
        public string Ver
        {
            get
            {
                return fieldByName("Ver").ToString();
            }
        }

        /// <summary>
        /// 客户名称
        /// </summary>
        public string CompanyName
        {
            get
            {
                return fieldByName("CompanyName").ToString();
            }
        }

        /// <summary>
        /// 单位地址
        /// </summary>
        public string Address
        {
            get
            {
                return fieldByName("Address").ToString();
            }
        }

        /// <summary>
        /// 联系人
        /// </summary>
        public string Contact
        {
            get
            {
                return fieldByName("Contact").ToString();
            }
        }

        /// <summary>
        /// 联系人电话
        /// </summary>
        public string ContactPhone
        {
            get
            {
                return fieldByName("ContactPhone").ToString();
            }
        }

        /// <summary>
        /// 联系人邮箱
        /// </summary>
        public string ContactEmail
        {
            get
            {
                return fieldByName("ContactEmail").ToString();
            }
        }

        /// <summary>
        /// 网站Logo
        /// </summary>
        public string Logo
        {
            get
            {
                return fieldByName("Logo").ToString();
            }
        }

        /// <summary>
        /// 注册日期
        /// </summary>
        public string RegDate
        {
            get
            {
                return fieldByName("RegDate").ToString();
            }
        }

        /// <summary>
        /// 到期日期
        /// </summary>
        public DateTime ValidityDate
        {
            get
            {
                // A blank ValidityDate becomes DateTime.MaxValue, which lets the DateTime.Now <
                // ValidityDate test in GetIsReg pass; the code check then has to match the
                // formatted date 9999-12-31.
                return !fieldByName("ValidityDate").ToString().Equals("") ? PublicFuction.CNullToDate(fieldByName("ValidityDate")) : DateTime.MaxValue;
            }
        }

        /// <summary>
        /// 服务升级日期
        /// </summary>
        public DateTime UpgradeDate
        {
            get
            {
                // Unlike InstallDate and ValidityDate, a blank UpgradeDate falls back to
                // DateTime.MinValue.
                return !fieldByName("UpgradeDate").ToString().Equals("") ? PublicFuction.CNullToDate(fieldByName("UpgradeDate")) : DateTime.MinValue;
            }
        }

        /// <summary>
        /// 系统最后运行时间
        /// </summary>
        public string LastRunDate
        {
            get
            {
                return fieldByName("LastRunDate").ToString();
            }
        }

        /// <summary>
        /// 注册码
        /// </summary>
        public string RegisterCode
        {
            get
            {
                // The registration code is read from the Register column, the same column
                // UpdateCompanyVer writes.
                return fieldByName("Register").ToString();
            }
        }

        /// <summary>
        /// Nothing is cached: every read decrypts the code again and re-runs the validity check
        /// against the current ValidityDate and clock.
        /// </summary>
        public RegisterBaseInfo RegisterBaseinfo
        {
            get
            {
                return GetRegisterBaseInfo(RegisterCode);
            }
        }

        /// <summary>
        /// 根据客户注册码返回其最大项目数，及最大账户数
        /// </summary>
        /// <param name="RegisterCode"></param>
        /// <returns></returns>
        private RegisterBaseInfo GetRegisterBaseInfo(string RegisterCode)
        {
            // Splitting on '§' gives a leading empty item, because the encoded text starts with
            // '§'. For example '§1001§D§50§200§', with D the formatted validity date, splits into
            // six items: '', '1001', D, '50', '200', ''. So index 3 holds the project limit and
            // index 4 the account limit.
            string RegisterCodeInfos = PublicFuction.Decrypt(RegisterCode);
            string[] RegisterCodeList = RegisterCodeInfos.Split(new char[] { '§' });
            RegisterBaseInfo reginfo = new RegisterBaseInfo();
            // The project limit is read only when at least five items exist, i.e. index 3 plus the
            // trailing empty item; otherwise it is -1.
            reginfo.MaxProject = RegisterCodeList.Length >= 5 ? PublicFuction.CNullToInt64(RegisterCodeList[3]) : -1;
            // The account limit needs six items, so a code carrying only a project limit (five
            // items) gets -1 here.
            reginfo.MaxAccount = RegisterCodeList.Length >= 6 ? PublicFuction.CNullToInt64(RegisterCodeList[4]) : -1;
            // Validity is checked against the limits just parsed, so a code passes only if
            // re-encoding those same limits reproduces it exactly.
            reginfo.IsReg = GetIsReg(RegisterCodeList, reginfo.MaxProject, reginfo.MaxAccount);
            return reginfo;
        }

        /// <summary>
        /// Re-creates the registration code from this record's CompanyID and ValidityDate plus the
        /// parsed limits, encrypts it, and compares the result with the stored Register value. Any
        /// exception inside, for example from date conversion or encryption, makes the method
        /// return false.
        /// </summary>
        private bool GetIsReg(string[] RegCodeArray, long maxProject, long maxAccount)
        {
            try
            {

                string NewCode = string.Empty;
                string validityDate = string.Empty;
                validityDate = ValidityDate.ToString("yyyy-MM-dd");

                // The layout mirrors what GetRegisterBaseInfo parses: a leading '§', then the ID
                // and the yyyy-MM-dd date, each followed by '§'. CompanyID 1001 gives '§1001§D§'
                // before the limits are added.
                NewCode = "§" + CompanyID + "§" + validityDate + "§";
                // Limits are appended only when the decrypted code carried them, so shorter codes
                // still round-trip. A six-item array with limits 50 and 200 yields
                // '§1001§D§50§200§', while a four-item array appends neither limit.
                if (RegCodeArray.Length >= 5)
                {
                    NewCode += maxProject + "§";
                }
                if (RegCodeArray.Length >= 6)
                {
                    NewCode += maxAccount + "§";
                }
                NewCode = PublicFuction.Encrypt(NewCode);
                // Both conditions must hold: the encrypted rebuild equals the stored code
                // character for character, and the current local time is before ValidityDate. A
                // code that matches but has expired therefore returns false.
                if (NewCode.Equals(RegisterCode) && DateTime.Now < ValidityDate)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch
            {
                return false;

            }
        }

        /// <summary>
        /// 平台更新企业信息
        /// </summary>
        /// <param name="CompanyName">公司名称</param>
        /// <param name="Address">联系地址</param>
        /// <param name="Contact">联系人</param>
        /// <param name="VER">系统版本号</param>
        /// <param name="InstallDate">系统安装日期</param>
        /// <param name="UpgradeDate">服务升级日期</param>
        /// <param name="ValidityDate">《服务升级说明书》有效期</param>
        /// <param name="Register">注册码</param>
        /// <param name="Title">页头文字</param>
        /// <param name="BackGround">背景图</param>
        /// <param name="Logo">Logo</param>
        /// <param name="CompanyID">公司代码</param>
        /// <returns></returns>
        public DataTable UpdateByWygl(string CompanyName, string Address, string Contact, string VER,
            string InstallDate, string UpgradeDate, string ValidityDate, string Register, string Title,
            string BackGround, string Logo, string CompanyID, string RegDate, string LastRunDate, string SysTitle, string SysLogo,
            string ContactPhone, string ContactEmail, int Online)
        {
            // Hands every company field to the stored procedure and returns the table it fills.
            // The date fields are passed as strings with SqlDbType.DateTime and size 0, and the
            // text fields have fixed maximum sizes.
            ParameterList pl = new ParameterList();
            pl.addParameter("@CompanyName", SqlDbType.VarChar, 500, CompanyName);
            pl.addParameter("@Address", SqlDbType.VarChar, 500, Address);
            pl.addParameter("@Contact", SqlDbType.VarChar, 500, Contact);
            pl.addParameter("@VER", SqlDbType.VarChar, 50, VER);
            pl.addParameter("@InstallDate", SqlDbType.DateTime, 0, InstallDate);
            pl.addParameter("@UpgradeDate", SqlDbType.DateTime, 0, UpgradeDate);
            pl.addParameter("@ValidityDate", SqlDbType.DateTime, 0, ValidityDate);
            pl.addParameter("@Register", SqlDbType.VarChar, 500, Register);
            pl.addParameter("@Title", SqlDbType.VarChar, 100, Title);
            pl.addParameter("@BackGround", SqlDbType.VarChar, 100, BackGround);
            pl.addParameter("@Logo", SqlDbType.VarChar, 100, Logo);
            pl.addParameter("@CompanyID", SqlDbType.VarChar, 50, CompanyID);
            pl.addParameter("@RegDate", SqlDbType.DateTime, 0, RegDate);
            pl.addParameter("@LastRunDate", SqlDbType.DateTime, 0, LastRunDate);
            // SysTitle's size is its length plus one (1 when null) rather than a fixed cap, so a
            // title of any length fits the parameter.
            pl.addParameter("@SysTitle", SqlDbType.VarChar, SysTitle == null ? 1 : SysTitle.Length + 1, SysTitle);
            pl.addParameter("@SysLogo", SqlDbType.VarChar, 200, SysLogo);
            pl.addParameter("@ContactPhone", SqlDbType.VarChar, 200, ContactPhone);
            pl.addParameter("@ContactEmail", SqlDbType.VarChar, 100, ContactEmail);
            pl.addParameter("@Online", SqlDbType.Int, 0, Online);
            DataTable table = new DataTable();
            ReturnCode code = DataSource.RunProc("Service_Comapny_UpdateByWygl", pl, table);
            return table;
        }
        /// <summary>
        /// 平台更新企业信息
        /// </summary>
        /// <param name="dictCompany">企业信息字典</param>
        /// <returns></returns>
        public DataTable UpdateByWygl(Dictionary<string, string> dictCompany)
        {
            // Each value is looked up under a lower-case key exactly as written here. A missing
            // key leaves the value null, and the null is passed on as the parameter value. Whether
            // lookups ignore case depends on the comparer the caller built the dictionary with.
            string companyname = null;
            dictCompany.TryGetValue("companyname", out companyname);
            string address = null;
            dictCompany.TryGetValue("address", out address);
            string contact = null;
            dictCompany.TryGetValue("contact", out contact);
            string VER = null;
            dictCompany.TryGetValue("ver", out VER);
            string InstallDate = null;
            dictCompany.TryGetValue("installdate", out InstallDate);
            string UpgradeDate = null;
            dictCompany.TryGetValue("upgradedate", out UpgradeDate);
            string ValidityDate = null;
            dictCompany.TryGetValue("validitydate", out ValidityDate);
            string Register = null;
            dictCompany.TryGetValue("register", out Register);
            string Title = null;
            dictCompany.TryGetValue("title", out Title);
            string BackGround = null;
            dictCompany.TryGetValue("background", out BackGround);
            string Logo = null;
            dictCompany.TryGetValue("logo", out Logo);
            string CompanyID = null;
            dictCompany.TryGetValue("companyid", out CompanyID);
            string RegDate = null;
            dictCompany.TryGetValue("regdate", out RegDate);
            string LastRunDate = null;
            dictCompany.TryGetValue("lastrundate", out LastRunDate);
            string SysTitle = null;
            dictCompany.TryGetValue("systitle", out SysTitle);
            string SysLogo = null;
            dictCompany.TryGetValue("syslogo", out SysLogo);
            string ContactPhone = null;
            dictCompany.TryGetValue("contactphone", out ContactPhone);
            string Online = null;
            dictCompany.TryGetValue("online", out Online);
            string ContactEmail = null;
            dictCompany.TryGetValue("contactemail", out ContactEmail);
            // Online arrives as text and is turned into an int by PublicFuction.CNullToInt before
            // the typed overload runs.
            return UpdateByWygl(companyname, address, contact, VER, InstallDate, UpgradeDate, ValidityDate, Register, Title, BackGround, Logo, CompanyID, RegDate, LastRunDate, SysTitle, SysLogo, ContactPhone, ContactEmail,PublicFuction.CNullToInt(Online));
        }

        /// <summary>
        /// 添加文本参数（空值按空串处理）
        /// </summary>
        private static void AddTextParameter(ParameterList pl, string name, string value)
        {
            // Null becomes an empty string, and the size is the text length plus one so the value
            // is not cut. For example 'abc' gets NVarChar size 4 and null gets size 1.
            string text = value ?? string.Empty;
            pl.addParameter(name, SqlDbType.NVarChar, text.Length + 1, text);
        }

        public ReturnCode UpdateCompanyVer(string CompanyID, string Ver, string RegisterCode, string ValidityDate)
        {
            // Two statements run as one batch. The company row gets the new version, an install
            // time from the server's getdate(), the expiry date and the registration code. Then
            // every upgrade-config row with the same CompanyID gets the same SystemVersion.
            string sql = "Update Service_Company Set VER=@Ver,InstallDate=getdate(),ValidityDate=@ValidityDate,Register=@Register Where CompanyID=@CompanyID ";
            sql += "Update Service_ServerUpgradeConfig set SystemVersion=@Ver Where CompanyID=@CompanyID ";
            ParameterList pl = new ParameterList();
            AddTextParameter(pl, "@Ver", Ver);
            AddTextParameter(pl, "@ValidityDate", ValidityDate);
            AddTextParameter(pl, "@Register", RegisterCode);
            AddTextParameter(pl, "@CompanyID", CompanyID);
            return DataSource.Execute(sql, pl);
        }
        /// <summary>
        /// 根据条件查询
        /// </summary>
        /// <param name="Condition"></param>
        /// <returns></returns>
        public DataTable Query(string Condition)
        {
            // Condition is pasted verbatim after 'where 1=1', so a caller supplies it with a
            // leading 'and', such as " and a.status=1". Ordering converts CompanyID to int, so
            // that column must hold numeric text or the query fails.
            string sql = "select a.*,b.SystemID,b.SystemName,b.SystemURL,b.IsFlag,b.id bid,b.AdminAccount,b.AdminPassword \n" +
"from Service_company a \n" +
"left join Service_ServerUpgradeConfig b on a.CompanyID = b.CompanyID where 1=1 " + Condition + " order by CONVERt(int,a.CompanyID),b.SystemID";
            DataTable dt = new DataTable();
            // No parameter list is passed, because the condition is already part of the SQL text.
            DataSource.Query(sql, null, dt);
            return dt;
        }
        /// <summary>
        /// 根基公司ID或公司名称查询
        /// </summary>
        /// <param name="Condition"></param>
        /// <returns></returns>
        public DataTable findByCondition(string Condition)
        {
            // One value matches either the exact CompanyID, compared as varchar(10), or any part
            // of the company name, and only rows with status=1 are returned. For example '12'
            // returns company 12 and every active company whose name contains '12'.
            string sql = "select a.*,b.SystemID,b.SystemURL,b.IsFlag,b.id bid \n" +
"from Service_company a \n" +
"left join Service_ServerUpgradeConfig b on a.CompanyID = b.CompanyID where a.status=1 and (convert(varchar(10),a.CompanyID) = @Condition or a.CompanyName like '%' + @Condition + '%')  order by CONVERt(int,a.CompanyID),b.SystemID";
            ParameterList pl = new ParameterList();
            AddTextParameter(pl, "@Condition", Condition);
            DataTable dt = new DataTable();
            DataSource.Query(sql, pl, dt);
            return dt;
        }
        /// <summary>
        /// 判断CompanyID和SystemID的客户是否存在
        /// </summary>
        /// <param name="CompanyID"></param>
        /// <param name="SystemID"></param>
        /// <returns></returns>
        public bool IsExistsInfo(string CompanyID, string SystemID)
        {
            // The SystemID test sits in the where clause, which drops left-join rows that have no
            // config match. So a row is found only when the company has a config row with that
            // SystemID.
            string sql = "select 1 \n" +
"from Service_company a \n" +
"left join Service_ServerUpgradeConfig b on a.CompanyID = b.CompanyID where convert(varchar(10),a.CompanyID) = @CompanyID"
+ " and convert(varchar(10),b.SystemID) = @SystemID ";
            ParameterList pl = new ParameterList();
            AddTextParameter(pl, "@CompanyID", CompanyID);
            AddTextParameter(pl, "@SystemID", SystemID);
            DataTable dt = new DataTable();
            DataSource.Query(sql, pl, dt);
            if (dt.Rows.Count > 0)
                return true;
            else
                return false;
        }
        /// <summary>
        /// 新增企业、企业产品信息
        /// </summary>
        /// <param name="CompanyID"></param>
        /// <param name="CompanyName"></param>
        /// <param name="SystemID"></param>
        /// <param name="SystemName"></param>
        /// <param name="SystemURL"></param>
        /// <param name="BeginDate"></param>
        /// <param name="EndDate"></param>
        /// <param name="Version"></param>
        /// <param name="AdminAccount"></param>
        /// <param name="AdminPassword"></param>
        /// <returns></returns>
        public ReturnCode Add(string CompanyID, string CompanyName, string SystemID, string SystemName, string SystemURL, string BeginDate,
            string EndDate, string Version, string AdminAccount, string AdminPassword,string ContactPerson,string ServicePhone)
        {
            ReturnCode rt = new ReturnCode();
            // Upserts the company row: it inserts when the CompanyID is new and otherwise updates
            // the existing row. The config insert that follows sits outside the if/else, so it
            // runs in both cases.
            string sql = "if not exists(select 1 from Service_company where CompanyID=@CompanyID) \n";
            sql += " begin \n";
            sql += " insert into Service_company(CompanyName,VER,ValidityDate,CompanyID,RegDate,ContactPerson,ServicePhone)values("
                + "@CompanyName,@Version,@EndDate,"
                + "@CompanyID,@BeginDate,@ContactPerson,@ServicePhone)";
            sql += " end \n";
            sql += " else \n";
            sql += " begin \n";
            sql += " update Service_company set CompanyName=@CompanyName"
                + ",VER=@Version"
                + ",ValidityDate=@EndDate"
                + ",CompanyID=@CompanyID"
                + ",RegDate=@BeginDate"
                + ", ContactPerson=@ContactPerson"
                + ", ServicePhone=@ServicePhone"
                + " where CompanyID = @CompanyID \n";
            sql += " end \n";

            // No existence check guards this insert, so calling Add twice for the same company and
            // system creates two config rows.
            sql += " insert into Service_ServerUpgradeConfig(CompanyID,SystemID,SystemURL,SystemName,SystemVersion,AdminAccount,AdminPassword)values("
                + "@CompanyID,@SystemID,@SystemURL"
                + ",@SystemName,@Version"
                + ",@AdminAccount,@AdminPassword)";

            ParameterList pl = new ParameterList();
            AddTextParameter(pl, "@CompanyID", CompanyID);
            AddTextParameter(pl, "@CompanyName", CompanyName);
            AddTextParameter(pl, "@SystemID", SystemID);
            AddTextParameter(pl, "@SystemName", SystemName);
            AddTextParameter(pl, "@SystemURL", SystemURL);
            AddTextParameter(pl, "@BeginDate", BeginDate);
            AddTextParameter(pl, "@EndDate", EndDate);
            AddTextParameter(pl, "@Version", Version);
            AddTextParameter(pl, "@AdminAccount", AdminAccount);
            AddTextParameter(pl, "@AdminPassword", AdminPassword);
            AddTextParameter(pl, "@ContactPerson", ContactPerson);
            AddTextParameter(pl, "@ServicePhone", ServicePhone);
            // Every value, dates included, is bound as NVarChar text, so conversion to the column
            // types happens in the database.
            rt = DataSource.Execute(sql, pl);
            return rt;
        }
        /// <summary>
        /// 修改企业、企业产品信息
        /// </summary>
        /// <param name="ID"></param>
        /// <param name="CompanyID"></param>
        /// <param name="CompanyName"></param>
        /// <param name="SystemID"></param>
        /// <param name="SystemName"></param>
        /// <param name="SystemURL"></param>
        /// <param name="BeginDate"></param>
        /// <param name="EndDate"></param>
        /// <param name="Version"></param>
        /// <param name="AdminAccount"></param>
        /// <param name="AdminPassword"></param>
        /// <returns></returns>
        public ReturnCode Update(string ID, string CompanyID, string CompanyName, string SystemID, string SystemName, string SystemURL, string BeginDate,
            string EndDate, string Version, string AdminAccount, string AdminPassword, string ContactPerson, string ServicePhone)
        {
            ReturnCode rt = new ReturnCode();
            // The company row is found by CompanyID and the config row by its own id. ID therefore
            // picks which product row changes, and the CompanyID in its set clause can move that
            // row to another company. In the company update, setting CompanyID to the value it was
            // matched on leaves it unchanged.
            string sql = " update Service_company set CompanyName=@CompanyName"
                + ",VER=@Version"
                + ",ValidityDate=@EndDate"
                + ",CompanyID=@CompanyID"
                + ",RegDate=@BeginDate"
                + ", ContactPerson=@ContactPerson"
                + ", ServicePhone=@ServicePhone"
                + " where CompanyID = @CompanyID \n";
            sql += " update Service_ServerUpgradeConfig set CompanyID=@CompanyID"
                + ",SystemID=@SystemID"
                + ",SystemURL=@SystemURL"
                + ",SystemName=@SystemName"
                + ",SystemVersion=@Version"
                + ",AdminAccount=@AdminAccount"
                + ",AdminPassword=@AdminPassword"
                + " where id=@ID";
            ParameterList pl = new ParameterList();
            AddTextParameter(pl, "@ID", ID);
            AddTextParameter(pl, "@CompanyID", CompanyID);
            AddTextParameter(pl, "@CompanyName", CompanyName);
            AddTextParameter(pl, "@SystemID", SystemID);
            AddTextParameter(pl, "@SystemName", SystemName);
            AddTextParameter(pl, "@SystemURL", SystemURL);
            AddTextParameter(pl, "@BeginDate", BeginDate);
            AddTextParameter(pl, "@EndDate", EndDate);
            AddTextParameter(pl, "@Version", Version);
            AddTextParameter(pl, "@AdminAccount", AdminAccount);
            AddTextParameter(pl, "@AdminPassword", AdminPassword);
            AddTextParameter(pl, "@ContactPerson", ContactPerson);
            AddTextParameter(pl, "@ServicePhone", ServicePhone);
            rt = DataSource.Execute(sql, pl);
            return rt;
        }
    }

    /// <summary>
    /// 注册码中，其中包括的基本信息，包括是否正确，以及最大单位数与最大账户数
    /// </summary>
    public class RegisterBaseInfo
    {
        /// <summary>
        /// Set to -1 by GetRegisterBaseInfo when the decrypted code has fewer than five '§' items.
        /// </summary>
        private long maxProject;
        /// <summary>
        /// 注册码中的最大的单位数【成本项目数】
        /// </summary>
        public long MaxProject
        {
            get { return maxProject; }
            set { maxProject = value; }
        }
        /// <summary>
        /// Set to -1 when the decrypted code has fewer than six '§' items.
        /// </summary>
        private long maxAccount;
        /// <summary>
        /// 注册码中的最大账户数
        /// </summary>
        public long MaxAccount
        {
            get { return maxAccount; }
            set { maxAccount = value; }
        }
        /// <summary>
        /// Comes from GetIsReg; false covers a mismatched code, an expired ValidityDate and any
        /// exception during the check.
        /// </summary>
        private bool isReg;
        /// <summary>
        /// 注册码是否是正确并且没过期
        /// </summary>
        public bool IsReg
        {
            get { return isReg; }
            set { isReg = value; }
        }

    }
}
