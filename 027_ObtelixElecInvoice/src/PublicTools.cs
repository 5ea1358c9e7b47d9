/*
 * Reads and writes electronic-invoice records in SQL Server through COSystemLib's DataSource and
 * ParameterList, and adds small string, time and Base64 helpers. Where a method takes a DBID, a
 * value above 1 makes it fetch a stored connection string from the main database via
 * SubConnStringRouteByDBID, decrypt it and run there; otherwise the default connection is used.
 * SaveDzBillInfo stores a header through a stored procedure, SaveBillDetail replaces a DzID's
 * detail rows, and DoFailDzBill marks a header with empty Fpqqlsh as failed and unlinks its
 * payments. The GetHouseTaxSetting methods find a precinct from bill or payment ids, load its tax
 * settings, then let GetChargeItemTaxSetting override some fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;
using COSystemLib;
using COSystemLib.Base;

namespace Obtelix.ElecInvoice
{
    /// <summary>
    /// Has no fields, so each method builds its own parameter list, connection and result table on
    /// every call and keeps nothing between calls.
    /// </summary>
    public class PublicTools
    {
        public long SaveDzBillInfo(long PrecinctID, string ChargePaymentID, string ChargePreID, string SessionID, string CustomerName, string CustomerTaxCode, string CustomerAddressPhone, string CustomerBankAccount, string Fpqqlsh, string OrderNo, string TaxNo, string BillIdentity, string Remark, string BillDate, int IsBill,int DBID,int invType, string TDYS03 = "", string MobilePhone="", string Email="")
        {
            // Stays 0 unless a row comes back, so a caller sees the same 0 for "no row" and for a
            // failed call.
            long r = 0;
            try
            {

                // Each value goes through one of COSystemLib's CNullTo conversion helpers before
                // it is added, matching the SQL type given next to it.
                ParameterList _db = new ParameterList();
                _db.addParameter("@PrecinctID", SqlDbType.BigInt, 0, COSystemLib.Base.PublicFuction.CNullToInt64(PrecinctID));
                // Typed Text with size -1, unlike the VarChar fields around it, so the payment id
                // list is not given a fixed length.
                _db.addParameter("@ChargePaymentIDs", SqlDbType.Text, -1, COSystemLib.Base.PublicFuction.CNullToStr(ChargePaymentID));
                _db.addParameter("@ChargePreIDs", SqlDbType.VarChar, 0, COSystemLib.Base.PublicFuction.CNullToStr(ChargePreID));
                _db.addParameter("@SessionID", SqlDbType.VarChar, 0, COSystemLib.Base.PublicFuction.CNullToStr(SessionID));
                _db.addParameter("@CustomerName", SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(CustomerName));
                _db.addParameter("@CustomerTaxCode", SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(CustomerTaxCode));
                _db.addParameter("@CustomerAddressPhone", SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(CustomerAddressPhone));
                _db.addParameter("@CustomerBankAccount", SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(CustomerBankAccount));
                _db.addParameter("@Fpqqlsh", SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(Fpqqlsh));
                _db.addParameter("@OrderNo", SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(OrderNo));
                _db.addParameter("@TaxNo", SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(TaxNo));
                // BillIdentity reaches the procedure under the name @Identity.
                _db.addParameter("@Identity", SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(BillIdentity));
                _db.addParameter("@BillDate", SqlDbType.VarChar, 100, COSystemLib.Base.PublicFuction.CNullToStr(BillDate));
                _db.addParameter("@Remark", SqlDbType.VarChar, 0, COSystemLib.Base.PublicFuction.CNullToStr(Remark));
                _db.addParameter("@IsBill", SqlDbType.Int, 0, COSystemLib.Base.PublicFuction.CNullToInt(IsBill));
                _db.addParameter("@InvType", SqlDbType.Int, 0, COSystemLib.Base.PublicFuction.CNullToInt(invType));
                // The user id is read from the static SystemUsers.UserID rather than passed in, so
                // the save is recorded against whatever user that member holds at call time.
                _db.addParameter("@UserID", SqlDbType.BigInt, 0, COSystemLib.Ado.SystemUsers.UserID);
                _db.addParameter("@TDYS03", SqlDbType.VarChar, 0, COSystemLib.Base.PublicFuction.CNullToStr(TDYS03));
                _db.addParameter("@MobilePhone", SqlDbType.VarChar, 0, COSystemLib.Base.PublicFuction.CNullToStr(MobilePhone));
                _db.addParameter("@Email", SqlDbType.VarChar, 0, COSystemLib.Base.PublicFuction.CNullToStr(Email));
                DataTable _dt = new DataTable();
                // A DBID above 1 routes to a sub-database whose connection string is stored in
                // Wygl_System_SubConnConfig of the main database; 0, 1 and negative values use
                // DataSource's default connection. Every DBID-taking method here follows this same
                // rule.
                if (DBID > 1)
                {
                    string connString = SubConnStringRouteByDBID(DBID);
                    // SubConnStringRouteByDBID returns the stored value without decrypting it, so
                    // it is decrypted here before the SqlConnection is built.
                    SqlConnection conn_sub = new SqlConnection(PublicFuction.Decrypt(connString));
                    DataSource.RunProc(conn_sub, "Wygl_APP_DzBillInfo_Save", _db, _dt);
                }
                else
                {
                    DataSource.RunProc("Wygl_APP_DzBillInfo_Save", _db, _dt);
                }
                if (_dt.Rows.Count > 0)
                {
                    // Only the first cell of the first row is read; any further rows or columns
                    // the procedure returns are ignored.
                    r = PublicFuction.CNullToInt64(_dt.Rows[0][0]);
                }
            }
            catch (Exception ex)
            {

            }
            return r;
        }

        public long SaveDzBillInfo(long PrecinctID, string ChargePaymentID, string ChargePreID, string SessionID, string CustomerName, string CustomerTaxCode, string CustomerAddressPhone, string CustomerBankAccount, string Fpqqlsh, string OrderNo, string TaxNo, string BillIdentity, string Remark, string BillDate, int IsBill, int DBID, int invType, string FHRUserName,string SKRUserName,string KPRUserName, string MobilePhone, string Email)
        {
            long r = 0;
            try
            {

                ParameterList _db = new ParameterList();
                _db.addParameter("@PrecinctID", SqlDbType.BigInt, 0, COSystemLib.Base.PublicFuction.CNullToInt64(PrecinctID));
                _db.addParameter("@ChargePaymentIDs", SqlDbType.Text, -1, COSystemLib.Base.PublicFuction.CNullToStr(ChargePaymentID));
                _db.addParameter("@ChargePreIDs", SqlDbType.VarChar, 0, COSystemLib.Base.PublicFuction.CNullToStr(ChargePreID));
                _db.addParameter("@SessionID", SqlDbType.VarChar, 0, COSystemLib.Base.PublicFuction.CNullToStr(SessionID));
                _db.addParameter("@CustomerName", SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(CustomerName));
                _db.addParameter("@CustomerTaxCode", SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(CustomerTaxCode));
                _db.addParameter("@CustomerAddressPhone", SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(CustomerAddressPhone));
                _db.addParameter("@CustomerBankAccount", SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(CustomerBankAccount));
                _db.addParameter("@Fpqqlsh", SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(Fpqqlsh));
                _db.addParameter("@OrderNo", SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(OrderNo));
                _db.addParameter("@TaxNo", SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(TaxNo));
                _db.addParameter("@Identity", SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(BillIdentity));
                _db.addParameter("@BillDate", SqlDbType.VarChar, 100, COSystemLib.Base.PublicFuction.CNullToStr(BillDate));
                _db.addParameter("@Remark", SqlDbType.VarChar, 0, COSystemLib.Base.PublicFuction.CNullToStr(Remark));
                _db.addParameter("@IsBill", SqlDbType.Int, 0, COSystemLib.Base.PublicFuction.CNullToInt(IsBill));
                _db.addParameter("@InvType", SqlDbType.Int, 0, COSystemLib.Base.PublicFuction.CNullToInt(invType));
                // Same static current-user id as in the other overload.
                _db.addParameter("@UserID", SqlDbType.BigInt, 0, COSystemLib.Ado.SystemUsers.UserID);
                _db.addParameter("@FHRUserName", SqlDbType.VarChar, 100, COSystemLib.Base.PublicFuction.CNullToStr(FHRUserName));
                _db.addParameter("@SKRUserName", SqlDbType.VarChar, 100, COSystemLib.Base.PublicFuction.CNullToStr(SKRUserName));
                _db.addParameter("@KPRUserName", SqlDbType.VarChar, 100, COSystemLib.Base.PublicFuction.CNullToStr(KPRUserName));
                _db.addParameter("@MobilePhone", SqlDbType.VarChar, 100, COSystemLib.Base.PublicFuction.CNullToStr(MobilePhone));
                _db.addParameter("@Email", SqlDbType.VarChar, 100, COSystemLib.Base.PublicFuction.CNullToStr(Email));
                DataTable _dt = new DataTable();
                // Same DBID routing as above: above 1 goes to the sub-database, anything else to
                // the default connection.
                if (DBID > 1)
                {
                    string connString = SubConnStringRouteByDBID(DBID);
                    SqlConnection conn_sub = new SqlConnection(PublicFuction.Decrypt(connString));
                    DataSource.RunProc(conn_sub, "Wygl_APP_DzBillInfo_Save", _db, _dt);
                }
                else
                {
                    DataSource.RunProc("Wygl_APP_DzBillInfo_Save", _db, _dt);
                }
                // As above, no row or any caught exception leaves the result at 0.
                if (_dt.Rows.Count > 0)
                {
                    r = PublicFuction.CNullToInt64(_dt.Rows[0][0]);
                }
            }
            catch (Exception ex)
            {

            }
            return r;
        }

        /// <summary>
        /// Shortest form: forwards to the optional-parameter overload with invType 0 and empty
        /// TDYS03, MobilePhone and Email. With 20 arguments the call can only match that overload,
        /// since the one with user names needs 22.
        /// </summary>
        public long SaveDzBillInfo(long PrecinctID, string ChargePaymentID, string ChargePreID, string SessionID, string CustomerName, string CustomerTaxCode, string CustomerAddressPhone, string CustomerBankAccount, string Fpqqlsh, string OrderNo, string TaxNo, string BillIdentity, string Remark, string BillDate, int IsBill, int DBID)
        {
            return SaveDzBillInfo(PrecinctID, ChargePaymentID, ChargePreID, SessionID, CustomerName, CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount, Fpqqlsh, OrderNo, TaxNo, BillIdentity, Remark, BillDate, IsBill, DBID, 0, "", "", "");
        }
        
        /// <summary>
        /// Replaces the detail lines of one invoice header: it first deletes every
        /// Bill_DzBillInfoDetail row with this DzID, then runs Wygl_APP_DzBillDetail_Save once per
        /// item in bdlist. An empty list therefore leaves the header with no detail rows at all.
        /// </summary>
        public void SaveBillDetail(List<BillDetail> bdlist, long DzID, int DBID)
        {
            // Runs before the loop so that lines dropped from the list since an earlier save of
            // the same DzID do not survive this one.
            DeleteBillDetail(DzID, DBID);
            foreach (BillDetail bd in bdlist)
            {
                // A fresh parameter list and result table per item; each item is a separate
                // procedure call, and when DBID is above 1 a new sub-database lookup and
                // connection are made per item as well.
                ParameterList _db = new ParameterList();
                _db.addParameter("@DzID", SqlDbType.BigInt, 0, DzID);
                _db.addParameter("@GoodsTaxNo", SqlDbType.VarChar, 0, COSystemLib.Base.PublicFuction.CNullToStr(bd.GoodsTaxNo));
                _db.addParameter("@SPMC", SqlDbType.VarChar, 0, COSystemLib.Base.PublicFuction.CNullToStr(bd.SPMC));
                // Unit price, quantity and tax rate are converted with CNullToDec and sent as
                // Decimal.
                _db.addParameter("@XMDJ", SqlDbType.Decimal, 0, COSystemLib.Base.PublicFuction.CNullToDec(bd.XMDJ));
                _db.addParameter("@XMSL", SqlDbType.Decimal, 0, COSystemLib.Base.PublicFuction.CNullToDec(bd.XMSL));
                _db.addParameter("@TaxRate", SqlDbType.Decimal, 0, COSystemLib.Base.PublicFuction.CNullToDec(bd.TaxRate));
                _db.addParameter("@NotTaxAmount", SqlDbType.Decimal, 0, COSystemLib.Base.PublicFuction.CNullToStr(bd.NotTaxAmount));
                _db.addParameter("@TaxAmount", SqlDbType.Decimal, 0, COSystemLib.Base.PublicFuction.CNullToStr(bd.TaxAmount));
                // The current user's id is attached to each detail row's call, as in
                // SaveDzBillInfo.
                _db.addParameter("@UserID", SqlDbType.BigInt, 0, COSystemLib.Ado.SystemUsers.UserID);
                DataTable _dt = new DataTable();
                if (DBID > 1)
                {
                    string connString = SubConnStringRouteByDBID(DBID);
                    SqlConnection conn_sub = new SqlConnection(PublicFuction.Decrypt(connString));
                    DataSource.RunProc(conn_sub, "Wygl_APP_DzBillDetail_Save", _db, _dt);
                }
                else
                {
                    DataSource.RunProc("Wygl_APP_DzBillDetail_Save", _db, _dt);
                }
            }
        }

        /// <summary>
        /// Deletes all detail rows of one header with a parameterized statement on the routed
        /// database; a DzID with no detail rows simply affects nothing.
        /// </summary>
        public void DeleteBillDetail(long DzID, int DBID)
        {
            ParameterList _db = new ParameterList();
            _db.addParameter("@DzID", SqlDbType.BigInt, 0, COSystemLib.Base.PublicFuction.CNullToInt64(DzID));
            string strSql = "delete from Bill_DzBillInfoDetail where DzID = @DzID";
            if (DBID > 1)
            {
                string connString = SubConnStringRouteByDBID(DBID);
                SqlConnection conn_sub = new SqlConnection(PublicFuction.Decrypt(connString));
                DataSource.Execute(conn_sub, strSql, _db);
            }
            else
            {
                DataSource.Execute(strSql, _db);
            }
        }

        /// <summary>
        /// Marks an invoice header as failed and releases its payments, but only while the header's
        /// Fpqqlsh is still empty. Inside that check it sets IsBill to 2 with the given remark and
        /// resets DzID to 0 on every Wygl_Charge_ChargePayment and Wygl_Charge_PrePaymentDetail row
        /// pointing at the header. A header whose Fpqqlsh is already filled is left as it is, and
        /// so are its payments.
        /// </summary>
        public void DoFailDzBill(long DzID, int DBID,string remark)
        {
            // DzID is a long, so concatenating it yields only digits and an optional minus sign;
            // the free-text remark goes through the @Remark parameter instead.
            string strSql = " if exists(select 1 from Bill_DzBillInfo with(nolock) where ID="+DzID+" and Fpqqlsh='' ) ";
            // The update repeats the Fpqqlsh='' condition, so it changes the header row only when
            // that row still matches the exists check.
            strSql += " begin   update Bill_DzBillInfo set IsBill=2,remark=@Remark where Fpqqlsh='' and ID="+DzID;
            // These two updates sit inside the same begin...end block, so payments are unlinked
            // only when the header passed the check; the whole batch is sent by a single Execute.
            strSql += "  update Wygl_Charge_ChargePayment set DzID=0 where DzID="+DzID;
            strSql += "  update Wygl_Charge_PrePaymentDetail set DzID=0 where DzID="+DzID;
            strSql += " end ";
            ParameterList _db = new ParameterList();
            _db.addParameter("@Remark", SqlDbType.VarChar, 0, COSystemLib.Base.PublicFuction.CNullToStr(remark));
            // Same DBID routing as the save methods.
            if (DBID > 1)
            {
                string connString = SubConnStringRouteByDBID(DBID);
                SqlConnection conn_sub = new SqlConnection(PublicFuction.Decrypt(connString));
                DataSource.Execute(conn_sub, strSql, _db);
            }
            else
            {
                DataSource.Execute(strSql, _db);
            }

        }

        /// <summary>
        /// Looks up the connection string for a database id in Wygl_System_SubConnConfig, always on
        /// the main database named by the ConnectionString app setting, which is decrypted first.
        /// It returns the ConnString of the first matching row exactly as stored, or an empty
        /// string when no row matches; the callers decrypt the result. Every routed call repeats
        /// this lookup.
        /// </summary>
        public string SubConnStringRouteByDBID(int DBID)
        {
            // AppSettings returns null for a missing key, so a missing ConnectionString setting
            // makes ToString throw a NullReferenceException here.
            string connString = PublicFuction.Decrypt(ConfigurationSettings.AppSettings["ConnectionString"].ToString());
            SqlConnection conn = new SqlConnection(connString);
            string strResult = "";
            string strSql = @"SELECT ConnString FROM Wygl_System_SubConnConfig WHERE DBID=@DBID";
            ParameterList _db = new ParameterList();
            _db.addParameter("@DBID", SqlDbType.Int, 0, DBID);
            DataTable _dt = new DataTable();
            DataSource.Query(conn, strSql, _db, _dt);
            // No matching DBID leaves strResult as the empty string.
            if (_dt != null && _dt.Rows.Count > 0)
            {
                strResult = COSystemLib.Base.PublicFuction.CNullToStr(_dt.Rows[0]["ConnString"]);
            }
            return strResult;
        }

        /// <summary>  
        /// 获取基于GUID的16进制字符串  
        /// </summary>  
        /// <returns>UUID字符串</returns>  
        public string GuidTo16String()
        {
            // Starts at 1 so the product over the GUID bytes can be built by repeated
            // multiplication.
            long i = 1;
            // Multiplies (byte + 1) over all 16 bytes of a new GUID, each factor between 1 and
            // 256; with that many factors the product exceeds the range of long and, in the
            // default unchecked context, wraps around.
            foreach (byte b in Guid.NewGuid().ToByteArray())
                i *= ((int)b + 1);
            // Subtracts the current tick count and formats the result as lowercase hex with no
            // padding. A negative result prints as its 16-digit two's-complement form, for example
            // -1 gives ffffffffffffffff, so the string length varies from call to call.
            return string.Format("{0:x}", i - DateTime.Now.Ticks);
        }

        /// <summary>
        /// 生成xml节点
        /// </summary>
        /// <param name="nodeName"></param>
        /// <param name="nodeValue"></param>
        /// <returns></returns>
        public string getXmlNode(string nodeName, string nodeValue)
        {
            // Builds the element by plain concatenation: getXmlNode("Amt", "10.5") returns
            // "<Amt>10.5</Amt>". Both arguments are used verbatim with no escaping, so a caller
            // whose value may contain < or & has to escape it first.
            string noderesult = "";
            noderesult = "<" + nodeName + ">";
            noderesult = noderesult + nodeValue;
            noderesult = noderesult + "</" + nodeName + ">";
            return noderesult;
        }

        /// <summary>
        /// Finds the precinct and bill data of one Bill_BillUsed row, then that precinct's tax
        /// settings, in a single batch on the default connection, since this form takes no DBID.
        /// The batch first looks the bill up through Wygl_Charge_ChargePayment and, only if that
        /// yields no precinct, through Wygl_Charge_PrePaymentDetail. When no settings row matches,
        /// a log entry is written and an empty HouseTaxInfo continues; either way the result passes
        /// through GetChargeItemTaxSetting with this BillUsedID before it is returned.
        /// </summary>
        public HouseTaxInfo GetHouseTaxSetting(long BillUsedID)
        {
            StringBuilder sb1 = new StringBuilder();
            sb1.AppendLine("DECLARE @PrecinctID BIGINT ");
            sb1.AppendLine("DECLARE @BillNum varchar(100) ");
            sb1.AppendLine("DECLARE @BillCode varchar(100) ");
            sb1.AppendLine("DECLARE @BillDate varchar(100) ");
            sb1.AppendLine("DECLARE @BillFund decimal(18,2) ");
            sb1.AppendLine("DECLARE @NotTaxAmount decimal(18,2) ");
            sb1.AppendLine("DECLARE @DZTaxType int ");
            sb1.AppendLine("DECLARE @Fpqqlsh varchar(100) ");
            sb1.AppendLine("DECLARE @OrderNo varchar(100) ");
            // A SELECT that assigns variables and finds no row leaves them unchanged, so
            // @PrecinctID stays NULL and the isnull check below triggers the fallback. BillDate
            // and OrderNo come through a left join on Bill_DzBillInfo by order number, so they
            // stay NULL when no such header exists.
            sb1.AppendLine("SELECT TOP 1 @PrecinctID=a.PrecinctID,@BillNum=b.BillNum,@BillCode=b.BillCode,@BillDate=d.BillDate,@BillFund=b.BillFund,@DZTaxType=s.DZTaxType,@NotTaxAmount=b.NotTaxAmount,@Fpqqlsh=b.Fpqqlsh,@OrderNo=d.OrderNo FROM dbo.Wygl_Charge_ChargePayment a WITH(NOLOCK) ");
            sb1.AppendLine(" inner join bill_billused b with(nolock) on a.Billno=b.BillNum and a.billtype=b.billtype and a.billcode=b.billcode ");
            sb1.AppendLine(" inner join Bill_BillBookSerailRule s with(nolock) on s.BillType=b.BillType  ");
            // BillUsedID is a long, so inlining it yields only digits and an optional sign; this
            // is why the query is run with a null parameter list.
            sb1.AppendLine(" left join Bill_DzBillInfo d with(nolock) on b.BillOrderNo=d.OrderNo  WHERE b.ID="+BillUsedID);
            // A T-SQL IF without BEGIN...END governs only the next statement, the fallback SELECT;
            // the final SELECT runs in both cases.
            sb1.AppendLine("if isnull(@PrecinctID,0)=0  ");
            // When this fallback finds a row it overwrites every variable, so all bill values then
            // come from the pre-payment path.
            sb1.AppendLine("SELECT TOP 1 @PrecinctID=a.PrecinctID,@BillNum=b.BillNum,@BillCode=b.BillCode,@BillDate=d.BillDate,@BillFund=b.BillFund,@DZTaxType=s.DZTaxType,@NotTaxAmount=b.NotTaxAmount,@Fpqqlsh=b.Fpqqlsh,@OrderNo=d.OrderNo FROM dbo.Wygl_Charge_PrePaymentDetail a WITH(NOLOCK) ");
            sb1.AppendLine(" inner join bill_billused b with(nolock) on a.BillNum=b.BillNum and a.billtype=b.billtype and a.billcode=b.billcode ");
            sb1.AppendLine(" inner join Bill_BillBookSerailRule s with(nolock) on s.BillType=b.BillType  ");
            sb1.AppendLine(" left join Bill_DzBillInfo d with(nolock) on b.BillOrderNo=d.OrderNo  WHERE b.ID=" + BillUsedID);
            // The settings row is reached by following the precinct id to CRM_HouseInfo, then its
            // department, then Wygl_System_TaxSetting; the bill values are repeated on each row as
            // constants. If the precinct is still NULL, the WHERE matches nothing and no row comes
            // back.
            sb1.AppendLine("SELECT DISTINCT @PrecinctID AS PrecinctID,@BillNum as BillNum,@BillCode as BillCode,@BillDate as BillDate,@BillFund as BillFund,@NotTaxAmount as NotTaxAmount,a.CompanyName,RTRIM(LTRIM(a.TaxNo)) AS TaxNo,a.Address,a.LinkPhone,a.BankName,a.BankNo,a.AppIPAddress,a.AppID,a.AppKey,@Fpqqlsh as Fpqqlsh,@OrderNo as OrderNo");
            sb1.AppendLine(",a.UserName,a.Password,a.UserSalt,a.InvoiceTerminalCode,@DZTaxType as DZTaxType,a.dzfpURL,a.Token,a.DzToken,a.KprUserName1 FROM dbo.Wygl_System_TaxSetting a WITH(NOLOCK)");
            sb1.AppendLine("INNER JOIN dbo.System_Department b WITH(NOLOCK) ON a.DepartmentID=b.DepartmentID");
            sb1.AppendLine("INNER JOIN dbo.CRM_HouseInfo h WITH(NOLOCK) ON h.DepartmentID=b.ID");
            sb1.AppendLine("WHERE h.id=@PrecinctID");
            DataTable dt = new DataTable();
            DataSource.Query(sb1.ToString(), null, dt);
            HouseTaxInfo info = new HouseTaxInfo();
            // Only the first row is read when more than one settings row matches.
            if (dt.Rows.Count > 0)
            {
                info.PrecinctID = COSystemLib.Base.PublicFuction.CNullToInt64(dt.Rows[0]["PrecinctID"]);
                info.CompanyName = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["CompanyName"]);
                info.TaxNo = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["TaxNo"]);
                info.Address = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["Address"]);
                info.LinkPhone = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["LinkPhone"]);
                info.BankName = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["BankName"]);
                info.BankNo = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["BankNo"]);
                info.AppIPAddress = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["AppIPAddress"]);
                info.AppID = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["AppID"]);
                info.AppKey = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["AppKey"]);
                info.BillNum = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["BillNum"]);
                info.BillCode = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["BillCode"]);
                info.BillDate = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["BillDate"]);
                info.BillFund = COSystemLib.Base.PublicFuction.CNullToDec(dt.Rows[0]["BillFund"]);
                info.UserName = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["UserName"]);
                info.Password = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["Password"]);
                info.UserSalt = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["UserSalt"]);
                info.InvoiceTerminalCode = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["InvoiceTerminalCode"]);
                info.DZTaxType = COSystemLib.Base.PublicFuction.CNullToInt(dt.Rows[0]["DZTaxType"]);
                info.NotTaxAmount = COSystemLib.Base.PublicFuction.CNullToDec(dt.Rows[0]["NotTaxAmount"]);
                info.Fpqqlsh = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["Fpqqlsh"]);
                info.dzfpURL = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["dzfpURL"]);
                info.KprUserName1 = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["KprUserName1"]);
                info.DzToken = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["DzToken"]);
                info.Token = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["Token"]);
            }
            else {
                // The log text carries the BillUsedID and the full SQL batch, so the failed lookup
                // can be re-run from the log.
                this.InsertSystemLog("电子发票返回票据信息报文:" + "未设置税号" + BillUsedID.ToString() + sb1.ToString());
            }
            // Runs whether or not a settings row was found, so with the override parameter on,
            // charge-item values can fill an otherwise empty HouseTaxInfo.
            info = GetChargeItemTaxSetting("", "", BillUsedID, 0, info);
            return info;
        }

        /// <summary>
        /// Charge-payment lookup on the default database (DBID 0).
        /// </summary>
        public HouseTaxInfo GetHouseTaxSetting(string paymentIDs)
        {
            return GetHouseTaxSetting(paymentIDs,0);
        }

        /// <summary>
        /// Loads tax settings for the precinct of a comma-separated list of
        /// Wygl_Charge_ChargePayment ids. The batch takes one precinct from the listed payments,
        /// then reads the department's Wygl_System_TaxSetting row together with the KPR, SKR and
        /// FHR names kept on the house row and a CharterId from a System_ParamValue entry for that
        /// precinct. Unlike the BillUsedID form it honours DBID and also fills quota, refresh token
        /// and the second KPR user and account. The ids then go to GetChargeItemTaxSetting as
        /// payment ids.
        /// </summary>
        public HouseTaxInfo GetHouseTaxSetting(string paymentIDs,int DBID)
        {            
            StringBuilder sb1 = new StringBuilder();
            sb1.AppendLine("DECLARE @PrecinctID BIGINT");
            // Only one precinct is taken, from whichever matching payment TOP 1 returns; the ids
            // are split on commas by the database function dbo.f_splitstr. If none match,
            // @PrecinctID stays NULL and the final SELECT returns no row.
            sb1.AppendLine("SELECT TOP 1 @PrecinctID=PrecinctID FROM dbo.Wygl_Charge_ChargePayment WITH(NOLOCK) WHERE ID IN(Select F1 From dbo.f_splitstr(@PaymentIDs,','))");
            sb1.AppendLine("SELECT DISTINCT @PrecinctID AS PrecinctID,a.CompanyName,RTRIM(LTRIM(a.TaxNo)) AS TaxNo,a.Address,a.LinkPhone,a.BankName,a.BankNo,a.AppIPAddress,a.AppID,a.AppKey,a.AppDepartment ");
            sb1.AppendLine(",a.UserName,a.Password,a.UserSalt,a.InvoiceTerminalCode,h.KPRUserName,h.SKRUserName,h.FHRUserName,a.Quota,a.dzfpType,a.dzfpURL,a.Token,a.RefreshToken,sp.ParamValue as CharterId,a.KprUserName1,a.KprAccount1,DzToken,a.KprUserName2,a.KprAccount2   FROM dbo.Wygl_System_TaxSetting a WITH(NOLOCK)");
            sb1.AppendLine("INNER JOIN dbo.System_Department b WITH(NOLOCK) ON a.DepartmentID=b.DepartmentID");
            sb1.AppendLine("INNER JOIN dbo.CRM_HouseInfo h WITH(NOLOCK) ON h.DepartmentID=b.ID");
            // A left join, so a precinct without an entry of that parameter type still yields its
            // settings row, with CharterId NULL.
            sb1.AppendLine("left join System_ParamValue sp WITH(NOLOCK) ON sp.PrecinctID=h.id and ParamTypeID='3035200611'");
            sb1.AppendLine("WHERE h.id=@PrecinctID");
            ParameterList _db = new ParameterList();
            // The id list is sent as a parameter, not inlined into the SQL text.
            _db.addParameter("@PaymentIDs", SqlDbType.VarChar, 0, COSystemLib.Base.PublicFuction.CNullToStr(paymentIDs));
            DataTable _dt = new DataTable();
            if (DBID > 1)
            {
                string connString = SubConnStringRouteByDBID(DBID);
                SqlConnection conn_sub = new SqlConnection(PublicFuction.Decrypt(connString));
                DataSource.Query(conn_sub, sb1.ToString(), _db, _dt);
            }
            else {
                DataSource.Query(sb1.ToString(), _db, _dt);
            }            
            HouseTaxInfo info = new HouseTaxInfo();
            // Only the first row is read if several settings rows match.
            if (_dt.Rows.Count > 0)
            {
                info.PrecinctID = COSystemLib.Base.PublicFuction.CNullToInt64(_dt.Rows[0]["PrecinctID"]);
                info.CompanyName = COSystemLib.Base.PublicFuction.CNullToStr(_dt.Rows[0]["CompanyName"]);
                info.TaxNo = COSystemLib.Base.PublicFuction.CNullToStr(_dt.Rows[0]["TaxNo"]);
                info.Address = COSystemLib.Base.PublicFuction.CNullToStr(_dt.Rows[0]["Address"]);
                info.LinkPhone = COSystemLib.Base.PublicFuction.CNullToStr(_dt.Rows[0]["LinkPhone"]);
                info.BankName = COSystemLib.Base.PublicFuction.CNullToStr(_dt.Rows[0]["BankName"]);
                info.BankNo = COSystemLib.Base.PublicFuction.CNullToStr(_dt.Rows[0]["BankNo"]);
                info.AppIPAddress = COSystemLib.Base.PublicFuction.CNullToStr(_dt.Rows[0]["AppIPAddress"]);
                info.AppID = COSystemLib.Base.PublicFuction.CNullToStr(_dt.Rows[0]["AppID"]);
                info.AppKey = COSystemLib.Base.PublicFuction.CNullToStr(_dt.Rows[0]["AppKey"]);
                info.UserName = COSystemLib.Base.PublicFuction.CNullToStr(_dt.Rows[0]["UserName"]);
                info.Password = COSystemLib.Base.PublicFuction.CNullToStr(_dt.Rows[0]["Password"]);
                info.UserSalt = COSystemLib.Base.PublicFuction.CNullToStr(_dt.Rows[0]["UserSalt"]);
                info.InvoiceTerminalCode = COSystemLib.Base.PublicFuction.CNullToStr(_dt.Rows[0]["InvoiceTerminalCode"]);
                info.KPRUserName = COSystemLib.Base.PublicFuction.CNullToStr(_dt.Rows[0]["KPRUserName"]);
                info.FHRUserName = COSystemLib.Base.PublicFuction.CNullToStr(_dt.Rows[0]["FHRUserName"]);
                info.SKRUserName = COSystemLib.Base.PublicFuction.CNullToStr(_dt.Rows[0]["SKRUserName"]);
                info.Quota = COSystemLib.Base.PublicFuction.CNullToDec(_dt.Rows[0]["Quota"]);
                info.AppDepartment = COSystemLib.Base.PublicFuction.CNullToStr(_dt.Rows[0]["AppDepartment"]);
                info.Token = COSystemLib.Base.PublicFuction.CNullToStr(_dt.Rows[0]["Token"]);
                info.RefreshToken = COSystemLib.Base.PublicFuction.CNullToStr(_dt.Rows[0]["RefreshToken"]);
                info.CharterId = COSystemLib.Base.PublicFuction.CNullToStr(_dt.Rows[0]["CharterId"]);
                info.dzfpType = COSystemLib.Base.PublicFuction.CNullToStr(_dt.Rows[0]["dzfpType"]);
                info.dzfpURL = COSystemLib.Base.PublicFuction.CNullToStr(_dt.Rows[0]["dzfpURL"]);
                info.KprUserName1 = COSystemLib.Base.PublicFuction.CNullToStr(_dt.Rows[0]["KprUserName1"]);
                info.KprAccount1 = COSystemLib.Base.PublicFuction.CNullToStr(_dt.Rows[0]["KprAccount1"]);
                info.DzToken = COSystemLib.Base.PublicFuction.CNullToStr(_dt.Rows[0]["DzToken"]);
                info.KprUserName2 = COSystemLib.Base.PublicFuction.CNullToStr(_dt.Rows[0]["KprUserName2"]);
                info.KprAccount2 = COSystemLib.Base.PublicFuction.CNullToStr(_dt.Rows[0]["KprAccount2"]);
            }
            else
            {
                // Logs the id list and the full SQL when no settings row is found; the method
                // still goes on with an empty HouseTaxInfo.
                this.InsertSystemLog("电子发票返回票据信息报文:" + "未设置税号" + paymentIDs + sb1.ToString());
            }
            // The ids fill the payment-id slot; pre-payment ids are empty and BillUsedID is 0.
            info = GetChargeItemTaxSetting(paymentIDs, "", 0,DBID, info);
            return info;
        }

        /// <summary>
        /// Pre-payment lookup on the default database (DBID 0).
        /// </summary>
        public HouseTaxInfo GetHouseTaxSetting2(string paymentIDs)
        {
            return GetHouseTaxSetting2(paymentIDs,0);
        }

        /// <summary>
        /// Same as the charge-payment form of GetHouseTaxSetting, except the precinct is taken from
        /// Wygl_Charge_PrePaymentDetail rows and the ids reach GetChargeItemTaxSetting as
        /// pre-payment ids.
        /// </summary>
        public HouseTaxInfo GetHouseTaxSetting2(string paymentIDs,int DBID)
        {
            StringBuilder sb1 = new StringBuilder();
            sb1.AppendLine("DECLARE @PrecinctID BIGINT");
            // One precinct from the listed pre-payment detail rows, split on commas by
            // dbo.f_splitstr; NULL when none match.
            sb1.AppendLine("SELECT TOP 1 @PrecinctID=PrecinctID FROM dbo.Wygl_Charge_PrePaymentDetail WITH(NOLOCK) WHERE ID IN(Select F1 From dbo.f_splitstr(@PaymentIDs,','))");
            sb1.AppendLine("SELECT DISTINCT @PrecinctID AS PrecinctID,a.CompanyName,RTRIM(LTRIM(a.TaxNo)) AS TaxNo,a.Address,a.LinkPhone,a.BankName,a.BankNo,a.AppIPAddress,a.AppID,a.AppKey,a.AppDepartment");
            sb1.AppendLine(",a.UserName,a.Password,a.UserSalt,a.InvoiceTerminalCode,h.KPRUserName,h.SKRUserName,h.FHRUserName,a.Quota,a.dzfpType,a.dzfpURL,a.Token,a.RefreshToken,sp.ParamValue as CharterId,a.KprUserName1,a.KprAccount1,DzToken,a.KprUserName2,a.KprAccount2 FROM dbo.Wygl_System_TaxSetting a WITH(NOLOCK)");
            sb1.AppendLine("INNER JOIN dbo.System_Department b WITH(NOLOCK) ON a.DepartmentID=b.DepartmentID");
            sb1.AppendLine("INNER JOIN dbo.CRM_HouseInfo h WITH(NOLOCK) ON h.DepartmentID=b.ID");
            sb1.AppendLine("left join System_ParamValue sp WITH(NOLOCK) ON sp.PrecinctID=h.id and ParamTypeID='3035200611'");
            sb1.AppendLine("WHERE h.id=@PrecinctID");
            ParameterList _db = new ParameterList();
            _db.addParameter("@PaymentIDs", SqlDbType.VarChar, 0, COSystemLib.Base.PublicFuction.CNullToStr(paymentIDs));
            DataTable _dt = new DataTable();
            if (DBID > 1)
            {
                string connString = SubConnStringRouteByDBID(DBID);
                SqlConnection conn_sub = new SqlConnection(PublicFuction.Decrypt(connString));
                DataSource.Query(conn_sub, sb1.ToString(), _db, _dt);
            }
            else
            {
                DataSource.Query(sb1.ToString(), _db, _dt);
            }
            HouseTaxInfo info = new HouseTaxInfo();
            if (_dt.Rows.Count > 0)
            {
                info.PrecinctID = COSystemLib.Base.PublicFuction.CNullToInt64(_dt.Rows[0]["PrecinctID"]);
                info.CompanyName = COSystemLib.Base.PublicFuction.CNullToStr(_dt.Rows[0]["CompanyName"]);
                info.TaxNo = COSystemLib.Base.PublicFuction.CNullToStr(_dt.Rows[0]["TaxNo"]);
                info.Address = COSystemLib.Base.PublicFuction.CNullToStr(_dt.Rows[0]["Address"]);
                info.LinkPhone = COSystemLib.Base.PublicFuction.CNullToStr(_dt.Rows[0]["LinkPhone"]);
                info.BankName = COSystemLib.Base.PublicFuction.CNullToStr(_dt.Rows[0]["BankName"]);
                info.BankNo = COSystemLib.Base.PublicFuction.CNullToStr(_dt.Rows[0]["BankNo"]);
                info.AppIPAddress = COSystemLib.Base.PublicFuction.CNullToStr(_dt.Rows[0]["AppIPAddress"]);
                info.AppID = COSystemLib.Base.PublicFuction.CNullToStr(_dt.Rows[0]["AppID"]);
                info.AppKey = COSystemLib.Base.PublicFuction.CNullToStr(_dt.Rows[0]["AppKey"]);
                info.UserName = COSystemLib.Base.PublicFuction.CNullToStr(_dt.Rows[0]["UserName"]);
                info.Password = COSystemLib.Base.PublicFuction.CNullToStr(_dt.Rows[0]["Password"]);
                info.UserSalt = COSystemLib.Base.PublicFuction.CNullToStr(_dt.Rows[0]["UserSalt"]);
                info.InvoiceTerminalCode = COSystemLib.Base.PublicFuction.CNullToStr(_dt.Rows[0]["InvoiceTerminalCode"]);
                info.KPRUserName = COSystemLib.Base.PublicFuction.CNullToStr(_dt.Rows[0]["KPRUserName"]);
                info.FHRUserName = COSystemLib.Base.PublicFuction.CNullToStr(_dt.Rows[0]["FHRUserName"]);
                info.SKRUserName = COSystemLib.Base.PublicFuction.CNullToStr(_dt.Rows[0]["SKRUserName"]);
                info.Quota = COSystemLib.Base.PublicFuction.CNullToDec(_dt.Rows[0]["Quota"]);
                info.AppDepartment = COSystemLib.Base.PublicFuction.CNullToStr(_dt.Rows[0]["AppDepartment"]);
                info.Token = COSystemLib.Base.PublicFuction.CNullToStr(_dt.Rows[0]["Token"]);
                info.RefreshToken = COSystemLib.Base.PublicFuction.CNullToStr(_dt.Rows[0]["RefreshToken"]);
                info.CharterId = COSystemLib.Base.PublicFuction.CNullToStr(_dt.Rows[0]["CharterId"]);
                info.dzfpType = COSystemLib.Base.PublicFuction.CNullToStr(_dt.Rows[0]["dzfpType"]);
                info.dzfpURL = COSystemLib.Base.PublicFuction.CNullToStr(_dt.Rows[0]["dzfpURL"]);
                info.KprUserName1 = COSystemLib.Base.PublicFuction.CNullToStr(_dt.Rows[0]["KprUserName1"]);
                info.KprAccount1 = COSystemLib.Base.PublicFuction.CNullToStr(_dt.Rows[0]["KprAccount1"]);
                info.DzToken = COSystemLib.Base.PublicFuction.CNullToStr(_dt.Rows[0]["DzToken"]);
                info.KprUserName2 = COSystemLib.Base.PublicFuction.CNullToStr(_dt.Rows[0]["KprUserName2"]);
                info.KprAccount2 = COSystemLib.Base.PublicFuction.CNullToStr(_dt.Rows[0]["KprAccount2"]);
            }
            else
            {
                this.InsertSystemLog("电子发票返回票据信息报文:" + "未设置税号" + paymentIDs + sb1.ToString());
            }
            // The ids fill the pre-payment slot and the payment-id slot is left empty.
            info = GetChargeItemTaxSetting("", paymentIDs, 0,DBID, info);
            return info;
        }

        /// <summary>
        /// Deposit lookup on the default database (DBID 0).
        /// </summary>
        public HouseTaxInfo GetHouseTaxSetting3(string paymentIDs)
        {
            return GetHouseTaxSetting3(paymentIDs,0);
        }

        /// <summary>
        /// Deposit variant: the precinct comes from Wygl_Charge_ChargeDepositDetail rows, and the
        /// column list is shorter, with no dzfpType, dzfpURL, DzToken or KPR user and account
        /// pairs, so those fields stay as a new HouseTaxInfo holds them. The ids go to
        /// GetChargeItemTaxSetting in the pre-payment slot, as in GetHouseTaxSetting2.
        /// </summary>
        public HouseTaxInfo GetHouseTaxSetting3(string paymentIDs, int DBID)
        {
            StringBuilder sb1 = new StringBuilder();
            sb1.AppendLine("DECLARE @PrecinctID BIGINT");
            // One precinct from the listed deposit detail rows; NULL when none match, which
            // empties the final result.
            sb1.AppendLine("SELECT TOP 1 @PrecinctID=PrecinctID FROM dbo.Wygl_Charge_ChargeDepositDetail WITH(NOLOCK) WHERE ID IN(Select F1 From dbo.f_splitstr(@PaymentIDs,','))");
            sb1.AppendLine("SELECT DISTINCT @PrecinctID AS PrecinctID,a.CompanyName,RTRIM(LTRIM(a.TaxNo)) AS TaxNo,a.Address,a.LinkPhone,a.BankName,a.BankNo,a.AppIPAddress,a.AppID,a.AppKey,a.AppDepartment");
            sb1.AppendLine(",a.UserName,a.Password,a.UserSalt,a.InvoiceTerminalCode,h.KPRUserName,h.SKRUserName,h.FHRUserName,a.Quota,a.Token,a.RefreshToken,sp.ParamValue as CharterId FROM dbo.Wygl_System_TaxSetting a WITH(NOLOCK)");
            sb1.AppendLine("INNER JOIN dbo.System_Department b WITH(NOLOCK) ON a.DepartmentID=b.DepartmentID");
            sb1.AppendLine("INNER JOIN dbo.CRM_HouseInfo h WITH(NOLOCK) ON h.DepartmentID=b.ID");
            sb1.AppendLine("left join System_ParamValue sp WITH(NOLOCK) ON sp.PrecinctID=h.id and ParamTypeID='3035200611'");
            sb1.AppendLine("WHERE h.id=@PrecinctID");
            ParameterList _db = new ParameterList();
            _db.addParameter("@PaymentIDs", SqlDbType.VarChar, 0, COSystemLib.Base.PublicFuction.CNullToStr(paymentIDs));
            DataTable _dt = new DataTable();
            if (DBID > 1)
            {
                string connString = SubConnStringRouteByDBID(DBID);
                SqlConnection conn_sub = new SqlConnection(PublicFuction.Decrypt(connString));
                DataSource.Query(conn_sub, sb1.ToString(), _db, _dt);
            }
            else
            {
                DataSource.Query(sb1.ToString(), _db, _dt);
            }
            HouseTaxInfo info = new HouseTaxInfo();
            if (_dt.Rows.Count > 0)
            {
                info.PrecinctID = COSystemLib.Base.PublicFuction.CNullToInt64(_dt.Rows[0]["PrecinctID"]);
                info.CompanyName = COSystemLib.Base.PublicFuction.CNullToStr(_dt.Rows[0]["CompanyName"]);
                info.TaxNo = COSystemLib.Base.PublicFuction.CNullToStr(_dt.Rows[0]["TaxNo"]);
                info.Address = COSystemLib.Base.PublicFuction.CNullToStr(_dt.Rows[0]["Address"]);
                info.LinkPhone = COSystemLib.Base.PublicFuction.CNullToStr(_dt.Rows[0]["LinkPhone"]);
                info.BankName = COSystemLib.Base.PublicFuction.CNullToStr(_dt.Rows[0]["BankName"]);
                info.BankNo = COSystemLib.Base.PublicFuction.CNullToStr(_dt.Rows[0]["BankNo"]);
                info.AppIPAddress = COSystemLib.Base.PublicFuction.CNullToStr(_dt.Rows[0]["AppIPAddress"]);
                info.AppID = COSystemLib.Base.PublicFuction.CNullToStr(_dt.Rows[0]["AppID"]);
                info.AppKey = COSystemLib.Base.PublicFuction.CNullToStr(_dt.Rows[0]["AppKey"]);
                info.UserName = COSystemLib.Base.PublicFuction.CNullToStr(_dt.Rows[0]["UserName"]);
                info.Password = COSystemLib.Base.PublicFuction.CNullToStr(_dt.Rows[0]["Password"]);
                info.UserSalt = COSystemLib.Base.PublicFuction.CNullToStr(_dt.Rows[0]["UserSalt"]);
                info.InvoiceTerminalCode = COSystemLib.Base.PublicFuction.CNullToStr(_dt.Rows[0]["InvoiceTerminalCode"]);
                info.KPRUserName = COSystemLib.Base.PublicFuction.CNullToStr(_dt.Rows[0]["KPRUserName"]);
                info.FHRUserName = COSystemLib.Base.PublicFuction.CNullToStr(_dt.Rows[0]["FHRUserName"]);
                info.SKRUserName = COSystemLib.Base.PublicFuction.CNullToStr(_dt.Rows[0]["SKRUserName"]);
                info.Quota = COSystemLib.Base.PublicFuction.CNullToDec(_dt.Rows[0]["Quota"]);
                info.AppDepartment = COSystemLib.Base.PublicFuction.CNullToStr(_dt.Rows[0]["AppDepartment"]);
                info.Token = COSystemLib.Base.PublicFuction.CNullToStr(_dt.Rows[0]["Token"]);
                info.RefreshToken = COSystemLib.Base.PublicFuction.CNullToStr(_dt.Rows[0]["RefreshToken"]);
                info.CharterId = COSystemLib.Base.PublicFuction.CNullToStr(_dt.Rows[0]["CharterId"]);
            }
            else
            {
                this.InsertSystemLog("电子发票返回票据信息报文:" + "未设置税号" + paymentIDs + sb1.ToString());
            }
            // The ids are passed in the pre-payment slot, with the payment-id slot empty.
            info = GetChargeItemTaxSetting("", paymentIDs, 0, DBID, info);
            return info;
        }

        /// <summary>
        /// Creates a new SystemOperationLog for each message and hands the text to its add method;
        /// the GetHouseTaxSetting methods call it when no settings row is found.
        /// </summary>
        public void InsertSystemLog(string message)
        {
            COSystemLib.Ado.SystemOperationLog log = new COSystemLib.Ado.SystemOperationLog();
            log.add(message);
        }
        /// <summary>
        /// 是否显示在线计算电子发票
        /// </summary>
        /// <param name="chargeitem"></param>
        /// <returns></returns>
        public int IsShowCalc(string chargeitem)
        {
            // 1 means the charge item is listed, 0 that it is not.
            int strResult = 0;
            // The LIKE is reversed from the usual order: the stored list wrapped as '%,list,%' is
            // the text, and ',item,' wrapped in % is the pattern. With ParamValue "A,B,C" and item
            // "B" the text '%,A,B,C,%' matches '%,B,%'; item "AB" would not match, since the
            // commas force whole-item matches. A % or _ inside chargeitem acts as a wildcard. The
            // query runs on the default connection.
            string strSql = " select 1 from System_ParamValue where ParamTypeID='303534050' and ParamValueID=1   and '%,'+ParamValue+',%' like '%,' + @ChargeItem + ',%'";
            ParameterList _db = new ParameterList();
            _db.addParameter("@ChargeItem", SqlDbType.VarChar, 0, COSystemLib.Base.PublicFuction.CNullToStr(chargeitem));
            DataTable _dt = new DataTable();
            DataSource.Query(strSql, _db, _dt);
            if (_dt.Rows.Count > 0)
            {
                strResult = 1;
            }
            return strResult;
        }

        /// <summary>
        /// 电子发票获取税率方式 是否显示在线计算电子发票方式  1为在线计算
        /// </summary>
        /// <returns></returns>
        public int IsShowCalc2()
        {
            // 1 only when an entry of type 303534092 with ParamValueID 1 has ParamValue exactly
            // '1'; a missing entry or any other value gives 0.
            int strResult = 0;
            string strSql = " select 1 from System_ParamValue  with(nolock)  where ParamTypeID='303534092' and ParamValueID=1 and ParamValue='1' ";
            DataTable _dt = new DataTable();
            DataSource.Query(strSql, null, _dt);
            if (_dt.Rows.Count > 0)
            {
                strResult = 1;
            }
            return strResult;
        }
       
        /// <summary>
        /// 获取电子发票票据类型
        /// </summary>
        /// <returns></returns>
        public string GetDZBillType(int DBID)
        {
            // Empty when no rule row has DZTaxType 1.
            string strResult = string.Empty;
            // With no ORDER BY and several rules of DZTaxType 1, which row comes first is left to
            // the database.
            string strSql = "SELECT * FROM Bill_BillBookSerailRule WITH(NOLOCK) WHERE DZTaxType=1";
            DataTable _dt = new DataTable();
            if (DBID > 1)
            {
                string connString = SubConnStringRouteByDBID(DBID);
                SqlConnection conn_sub = new SqlConnection(PublicFuction.Decrypt(connString));
                DataSource.Query(conn_sub, strSql, null, _dt);
            }
            else
            {
                DataSource.Query(strSql, null, _dt);
            }
            if (_dt.Rows.Count > 0)
            {
                // Only BillType of the first row is returned.
                strResult = PublicFuction.CNullToStr(_dt.Rows[0]["BillType"]);
            }
            return strResult;
        }
        /// <summary>
        /// Default-database form (DBID 0).
        /// </summary>
        public string GetDZBillType()
        {
            return GetDZBillType(0);
        }

        /// <summary>
        /// Encodes content as UTF-8 and then as Base64; "ab" becomes "YWI=". A null content makes
        /// GetBytes throw, which the catch turns into "", so "" comes back both for empty input and
        /// for failure.
        /// </summary>
        public String ToBase64String(String content)
        {
            try
            {
                byte[] bytes = Encoding.UTF8.GetBytes(content);
                string base64 = Convert.ToBase64String(bytes);

                return base64;
            }
            catch (Exception)
            {
                return "";
            }
        }
        /// <summary>
        /// Reverses ToBase64String: Base64 to bytes, bytes read as UTF-8. Text that is not valid
        /// Base64 throws a FormatException that is caught and returned as ""; bytes that are not
        /// valid UTF-8 do not throw but are decoded with replacement characters.
        /// </summary>
        public String FromBase64String(String content)
        {
            try
            {
                byte[] bytes = Convert.FromBase64String(content);
                string x1 = Encoding.UTF8.GetString(bytes);

                return x1;
            }
            catch (Exception)
            {
                return "";
            }
        }

        /// <summary>
        /// Returns the distinct HouseName values of the houses tied to the listed
        /// Wygl_Charge_ChargePayment ids, joined by commas. The query has no ORDER BY, so the order
        /// of names is up to the database.
        /// </summary>
        public string GetHouseList(string paymentIDs, int DBID)
        {
            string strResult = "";
            // The left join keeps a payment whose HouseID matches no house, giving one row with a
            // NULL name.
            string strSql = @"SELECT DISTINCT c.[HouseName] FROM [Wygl_Charge_ChargePayment] a with (nolock) 
LEFT JOIN [CRM_HouseInfo] c  with (nolock) ON c.[ID] = a.[HouseID]
WHERE a.[ID] IN (Select F1 From dbo.f_splitstr(@PaymentIDs,','))";
            ParameterList _db = new ParameterList();
            _db.addParameter("@PaymentIDs", SqlDbType.VarChar, 0, COSystemLib.Base.PublicFuction.CNullToStr(paymentIDs));
            DataTable _dt = new DataTable();
            if (DBID > 1)
            {
                string connString = SubConnStringRouteByDBID(DBID);
                SqlConnection conn_sub = new SqlConnection(PublicFuction.Decrypt(connString));
                DataSource.Query(conn_sub, strSql, _db, _dt);
            }
            else
            {
                DataSource.Query(strSql, _db, _dt);
            }
            if (_dt.Rows.Count > 0)
            {
                for(int i=0;i<_dt.Rows.Count;i++)
                {
                    // Every name is followed by a comma; rows "A" and "B" build "A,B,".
                    strResult += PublicFuction.CNullToStr(_dt.Rows[i][0]) + ",";
                }
            }
            // The last comma is cut only when something was appended: "A,B," becomes "A,B". With
            // no rows the Substring is skipped, since Substring(0, -1) on an empty string would
            // throw.
            if (strResult != "")
            {
                strResult = strResult.Substring(0, strResult.Length - 1);
            }
             return strResult;
        }
        /// <summary>
        /// Same as GetHouseList but collects the distinct ResName values of the houses tied to the
        /// listed payments.
        /// </summary>
        public string GetHouseResNameList(string paymentIDs, int DBID)
        {
            string strResult = "";
            string strSql = @"SELECT DISTINCT c.[ResName] FROM [Wygl_Charge_ChargePayment] a with (nolock) 
LEFT JOIN [CRM_HouseInfo] c  with (nolock) ON c.[ID] = a.[HouseID]
WHERE a.[ID] IN (Select F1 From dbo.f_splitstr(@PaymentIDs,','))";
            ParameterList _db = new ParameterList();
            _db.addParameter("@PaymentIDs", SqlDbType.VarChar, 0, COSystemLib.Base.PublicFuction.CNullToStr(paymentIDs));
            DataTable _dt = new DataTable();
            if (DBID > 1)
            {
                string connString = SubConnStringRouteByDBID(DBID);
                SqlConnection conn_sub = new SqlConnection(PublicFuction.Decrypt(connString));
                DataSource.Query(conn_sub, strSql, _db, _dt);
            }
            else
            {
                DataSource.Query(strSql, _db, _dt);
            }
            if (_dt.Rows.Count > 0)
            {
                for (int i = 0; i < _dt.Rows.Count; i++)
                {
                    // Names are comma-terminated here too; the last comma is cut below when any
                    // row came back.
                    strResult += PublicFuction.CNullToStr(_dt.Rows[i][0]) + ",";
                }
            }
            if (strResult != "")
            {
                strResult = strResult.Substring(0, strResult.Length - 1);
            }
            return strResult;
        }

        /// <summary>
        /// 批量开票
        /// </summary>
        /// <param name="ChargePaymentID"></param>
        /// <param name="ChargePreID"></param>
        /// <param name="SessionID"></param>
        public DataSet BatchForDZFP(string ChargePaymentID, string ChargePreID, string SessionID)
        {
            ReturnCode returnCode = new ReturnCode();
            DataSet _ds = new DataSet();
            try
            {
                ParameterList _db = new ParameterList();
                _db.addParameter("@ChargePaymentIDs", SqlDbType.VarChar, 0, ChargePaymentID);
                _db.addParameter("@ChargePreIDs", SqlDbType.VarChar, 0, ChargePreID);
                _db.addParameter("@SessionID", SqlDbType.VarChar, 1000, SessionID);
                returnCode = DataSource.RunProc("Charge_Bill_BatchForDZFP", _db, _ds);
            }
            catch (Exception ex)
            {
                throw new Exception("获取电子发票失败：" + ex.Message);
            }
            return _ds;
        }

        /// <summary>
        /// Returns the number of whole milliseconds between the Unix epoch, taken in local time,
        /// and dt.
        /// </summary>
        public long ConvertDataTimeToLong(DateTime dt)
        {
            // TimeZone.ToLocalTime treats the unspecified-kind 1970-01-01 as UTC and shifts it by
            // the machine's offset, so subtracting it from a local dt gives the usual Unix time
            // span.
            DateTime _startTime = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));
            TimeSpan toNow = dt.Subtract(_startTime);
            long timeStamp = toNow.Ticks;
            // Ticks are 100 ns, so dropping the last four decimal digits divides by 10,000 and
            // truncates to milliseconds: 15,000,000 ticks (1.5 s) becomes "1500". Spans of fewer
            // than five digits, including 0, leave an empty or negative-length substring and
            // throw; a negative span keeps its sign, so -15,000,000 ticks gives -1500.
            timeStamp = long.Parse(timeStamp.ToString().Substring(0, timeStamp.ToString().Length - 4));
            return timeStamp;
        }

        /// <summary>
        /// Returns the BillCode of the first Wygl_Charge_BW_BillCode row for the user, read from
        /// the default connection, or an empty string when the user has none.
        /// </summary>
        public string GetBW_BillCode(long UserID)
        {
            string strResult = "";
            string strSql = "SELECT BillCode FROM Wygl_Charge_BW_BillCode WITH(NOLOCK) WHERE UserID=@UserID";
            ParameterList _db = new ParameterList();
            _db.addParameter("@UserID", SqlDbType.BigInt, 0, UserID);
            DataTable _dt = new DataTable();
            DataSource.Query(strSql, _db, _dt);
            if (_dt.Rows.Count > 0)
            {
                strResult = PublicFuction.CNullToStr(_dt.Rows[0]["BillCode"]);
            }
            return strResult;
        }

        /// <summary>
        /// Optionally overrides seller fields of taxInfo with values from
        /// Charge_Bill_DisplayForTaxSetting. The switch is system parameter 303534094, read with
        /// getParamValue and argument "1" over the main database even when DBID routes the
        /// procedure to a sub-database; only a value of 1 enables the override. The same object
        /// passed in is changed and returned, so with the switch off or no row it comes back as it
        /// was.
        /// </summary>
        private HouseTaxInfo GetChargeItemTaxSetting(string paymentIDs, string preIDs, long BillUsedID,int DBID, HouseTaxInfo taxInfo)
        {
            //判断参数设置，是否显示税率 显示税率从chargeitem明细中获取
            string connString = COSystemLib.Base.PublicFuction.Decrypt(ConfigurationSettings.AppSettings["ConnectionString"].ToString());
            SqlConnection sqlConn = new SqlConnection(connString);
            // CNullToInt turns the parameter value into an int; anything other than 1 skips the
            // procedure entirely.
            int ISShow = COSystemLib.Base.PublicFuction.CNullToInt(new COSystemLib.Ado.SystemParamValue().getParamValue(sqlConn, "303534094", "1"));
            if (ISShow == 1)
            {
                DataTable _task = new DataTable();
                ParameterList _db = new ParameterList();
                // The procedure gets all three kinds of id plus the current user; callers leave
                // the slots they do not use empty or 0.
                _db.addParameter("@PaymentIDs", SqlDbType.VarChar, 0, paymentIDs);
                _db.addParameter("@PreIDs", SqlDbType.VarChar, 0, preIDs);
                _db.addParameter("@BillUsedID",SqlDbType.BigInt,0,BillUsedID);
                _db.addParameter("@UserID", SqlDbType.BigInt, 0, COSystemLib.Ado.SystemUsers.UserID);
                if (DBID > 1)
                {
                    string subConnString = SubConnStringRouteByDBID(DBID);
                    SqlConnection subConn = new SqlConnection(PublicFuction.Decrypt(subConnString));
                    DataSource.RunProc(subConn, "Charge_Bill_DisplayForTaxSetting", _db, _task);
                }
                else
                {
                    DataSource.RunProc("Charge_Bill_DisplayForTaxSetting", _db, _task);
                }
                // Only the first row of the procedure's result is used.
                if (_task.Rows.Count > 0)
                {
                    String CompanyName = COSystemLib.Base.PublicFuction.CNullToStr(_task.Rows[0]["CompanyName"]);
                    String TaxNo = COSystemLib.Base.PublicFuction.CNullToStr(_task.Rows[0]["TaxNo"]);
                    String Address = COSystemLib.Base.PublicFuction.CNullToStr(_task.Rows[0]["Address"]);
                    String LinkPhone = COSystemLib.Base.PublicFuction.CNullToStr(_task.Rows[0]["LinkPhone"]);
                    String BankName = COSystemLib.Base.PublicFuction.CNullToStr(_task.Rows[0]["BankName"]);
                    String BankNo = COSystemLib.Base.PublicFuction.CNullToStr(_task.Rows[0]["BankNo"]);
                    String AppID = COSystemLib.Base.PublicFuction.CNullToStr(_task.Rows[0]["AppID"]);
                    String AppKey = COSystemLib.Base.PublicFuction.CNullToStr(_task.Rows[0]["AppKey"]);
                    String InvoiceTerminalCode = COSystemLib.Base.PublicFuction.CNullToStr(_task.Rows[0]["InvoiceTerminalCode"]);
                    // Each of the nine fields replaces taxInfo's value only when non-empty: a row
                    // with CompanyName "X" and TaxNo "" sets CompanyName to "X" and keeps TaxNo
                    // from the house settings. Tokens, user names, quota and the other fields are
                    // never changed here.
                    if (CompanyName != "") { taxInfo.CompanyName = CompanyName; }
                    if (TaxNo != "") { taxInfo.TaxNo = TaxNo; }
                    if (Address != "") { taxInfo.Address = Address; }
                    if (LinkPhone != "") { taxInfo.LinkPhone = LinkPhone; }
                    if (BankName != "") { taxInfo.BankName = BankName; }
                    if (BankNo != "") { taxInfo.BankNo = BankNo; }
                    if (AppID != "") { taxInfo.AppID = AppID; }
                    if (AppKey != "") { taxInfo.AppKey = AppKey; }
                    if (InvoiceTerminalCode != "") { taxInfo.InvoiceTerminalCode = InvoiceTerminalCode; }
                }
            }
            return taxInfo;
        }

        /// <summary>
        /// The id of the used bill (Bill_BillUsed) of this type, number and code issued for the
        /// parking lot (0: none); null when there is none.
        /// </summary>
        public object GetInvoiceIDBillNum(string BillType, string BillNum, string BillCode, long ParkingLotID)
        {
            ParameterList _db = new ParameterList();
            _db.addParameter("@BillType", SqlDbType.VarChar, 50, BillType);
            _db.addParameter("@BillNum", SqlDbType.VarChar, 100, BillNum);
            _db.addParameter("@BillCode", SqlDbType.VarChar, 100, BillCode);
            _db.addParameter("@ParkingLotID", SqlDbType.BigInt, 0, ParkingLotID);
            DataTable _dt = new DataTable();
            // Matches all three bill fields plus the lot; if several rows match, TOP 1 without
            // ORDER BY returns any one of them.
            DataSource.Query("select top 1 id from Bill_BillUsed with(nolock) where BillType=@BillType and BillNum=@BillNum and BillCode=@BillCode and isnull(ParkingLotID,0)=@ParkingLotID", _db, _dt);
            // The id cell is returned as a raw object, not converted to a number, so the caller
            // converts it and must check for null rather than 0.
            return _dt.Rows.Count > 0 ? _dt.Rows[0][0] : null;
        }

        /// <summary>
        /// The system setting (System_ParamValue) of the type and value that says which invoice
        /// service prints and voids the bills.
        /// </summary>
        public string IsHNBill(string ParamTypeID, string ParamValue)
        {
            // Delegates to SystemParamValue.getParamValue through its overload without a
            // connection argument, passing both strings as given; GetChargeItemTaxSetting instead
            // passes an explicit main-database connection.
            return new COSystemLib.Ado.SystemParamValue().getParamValue(ParamTypeID, ParamValue);
        }
    }
}
