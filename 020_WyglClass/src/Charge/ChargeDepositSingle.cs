/*
 * Reads and changes customer deposit accounts (rows of Wygl_Charge_ChargeDeposit) and their
 * ledgers (Wygl_Charge_ChargeDepositDetail rows whose MainID is the account ID). The plain methods
 * handle ChargeType 0 accounts and the Odd methods handle ChargeType 1 accounts. Reads build
 * SELECTs bound to the CustomerID field and can be limited to charge items granted to the
 * signed-in user's roles. Most writes build one T-SQL script that opens a transaction, changes the
 * account, adds a detail with before and after balances, recomputes AddSum and SubtractSum, and
 * then commits or rolls back. Bill registration and prepayment creation are chained around that
 * script.
 */
using System;
using System.Data;
using COSystemLib;
using COSystemLib.Base;

namespace WyglClass.Charge
{
    /// <summary>
    /// The only instance state is CustomerID. Methods that need other helpers, such as
    /// ChargeDepositMultipleNew, ChargePrePaymentSingle or BillTax, create them inside the call.
    /// AddDeposit creates a further ChargeDepositSingle for each record. The write methods keep an
    /// account's Balance, AddSum, SubtractSum and date stamps in step with its detail rows, so all
    /// of those changes sit inside one script.
    /// </summary>
    public class ChargeDepositSingle
    {
        /// <summary>
        /// Customer key used by most queries. The parameterised reads bind it as BigInt, and the
        /// write scripts paste it in as raw text. UpdateBalance, both ToPreBalance overloads,
        /// ToTempBalance and UpdateBalanceOdd overwrite it with the CustomerID read back from the
        /// account row. Later calls on the same instance then work with that customer.
        /// </summary>
        String CustomerID;
        /// <summary>
        /// Stores the key exactly as given. No parsing happens here, so a non-numeric value only
        /// shows up when a query binds it or pastes it into SQL.
        /// </summary>
        public ChargeDepositSingle(String CustomerID)
        {
            this.CustomerID = CustomerID;
        }

        /// <summary>
        /// Leaves CustomerID null. GetCustomerName, GetCollectivityBalance and AddBalance read the
        /// field without setting it first, so they need the other constructor. AddDeposit does not
        /// read the field, because it builds a new instance for each record.
        /// </summary>
        public ChargeDepositSingle()
        {
        }

        /// <summary>
        /// 获取客户姓名
        /// </summary>
        /// <returns></returns>
        public string GetCustomerName()
        {
            // Returns the CustomerName of the first matching customer row, or an empty string when
            // the ID matches nothing. A failed query throws the library's summary instead.
            string rValue = string.Empty;
            DataTable dt = new DataTable();
            string Query = "select CustomerName from Wygl_Tenement_CustomerInfo  with (nolock) where ID = @CustomerID";
            ParameterList myParameterList = new ParameterList();
            // The string key is bound as a BigInt parameter, so the customer ID does not appear in
            // the SQL text.
            myParameterList.addParameter("@CustomerID", SqlDbType.BigInt, 0, this.CustomerID);
            COSystemLib.Base.ReturnCode rc = COSystemLib.DataSource.Query(Query, myParameterList, dt);
            // Zero counts as failure: only a positive code from DataSource.Query is taken as
            // success. The other read methods and the write scripts here follow the same rule.
            if (rc.Code <= 0)
            {
                throw new Exception(rc.Summary);
            }
            if (dt.Rows.Count > 0)
            {
                // Only the first column of the first row is read. ToString turns a database NULL
                // name into an empty string as well, so callers cannot tell a missing name from a
                // missing customer.
                rValue = dt.Rows[0][0].ToString();
            }
            return rValue;
        }

        /// <summary>
        /// 获取集体项目余额列表
        /// </summary>
        /// <returns></returns>
        public DataTable GetCollectivityBalance()
        {
            // Extra WHERE text. It stays empty unless role restriction is on; then it keeps only
            // charge items linked to a role of the signed-in user.
            string sqlWhere = string.Empty;
            ChargeDepositMultipleNew cDepositMultipleNew = new ChargeDepositMultipleNew();
            // A new ChargeDepositMultipleNew is created only to ask NeedRoleRight. Its answer
            // decides whether the role subquery is added.
            if (cDepositMultipleNew.NeedRoleRight())
            {
                // Keeps accounts whose ChargeID appears in System_RoleChargeDepositItem for any
                // role of COSystemLib.Ado.SystemUsers.UserID. While the restriction is on, a user
                // with no roles, or whose roles list no items, gets an empty table. The user ID is
                // pasted into the text rather than bound.
                sqlWhere += " and a.ChargeID in (select ChargeItemID from System_RoleChargeDepositItem  with (nolock) where roleid in (select roleid from system_roleuser  with (nolock) where userid = " + COSystemLib.Ado.SystemUsers.UserID + ")) \n";
            }
            DataTable dt = new DataTable();
            // Lists the customer's ChargeType 0 accounts with their Balance, ordered by ChargeID.
            // ChargeName comes from a left join on System_ParamValue under one fixed parameter
            // type, so an account whose ChargeID has no parameter row still appears, with a NULL
            // name. The role text goes after the customer condition and before ORDER BY.
            string Query = "select a.ChargeID, c.ParamValueName ChargeName, a.Balance\r\n" +
"from Wygl_Charge_ChargeDeposit a with (nolock) \r\n" +
"left join System_ParamValue c  with (nolock) on c.ParamTypeID = '30350004' and c.ParamValue = a.ChargeID\r\n" +
"where a.ChargeType=0 and a.CustomerID = @CustomerID\r\n" + sqlWhere + "\r\n" +
"order by a.ChargeID";
            ParameterList myParameterList = new ParameterList();
            myParameterList.addParameter("@CustomerID", SqlDbType.BigInt, 0, CustomerID);
            COSystemLib.Base.ReturnCode rc = COSystemLib.DataSource.Query(Query, myParameterList, dt);
            if (rc.Code <= 0)
            {
                throw new Exception(rc.Summary);
            }
            return dt;
        }

        /// <summary>
        /// 获取集体项余额列表
        /// </summary>
        /// <param name="chargeID"></param>
        /// <returns></returns>
        public DataTable GetCollectivityBalance(string chargeID)
        {
            string sqlWhere = string.Empty;
            ChargeDepositMultipleNew cDepositMultipleNew = new ChargeDepositMultipleNew();
            ParameterList myParameterList = new ParameterList();
            myParameterList.addParameter("@CustomerID", SqlDbType.BigInt, 0, CustomerID);
            // A non-empty chargeID narrows the list to that one item and skips the role
            // restriction. An empty string applies the role restriction instead. A null chargeID
            // throws NullReferenceException on Length. The item is bound as an Int parameter next
            // to the BigInt customer key.
            if (chargeID.Length > 0)
            {
                sqlWhere += " and a.ChargeID = @ChargeID";
                myParameterList.addParameter("@ChargeID", SqlDbType.Int, 0, chargeID);
            }
            else if (cDepositMultipleNew.NeedRoleRight())
            {
                // Reached only when no chargeID was given, so a caller that names an item sees it
                // whatever the role setting.
                sqlWhere += " and a.ChargeID in (select ChargeItemID from System_RoleChargeDepositItem  with (nolock) where roleid in (select roleid from system_roleuser  with (nolock) where userid = " + COSystemLib.Ado.SystemUsers.UserID + ")) \n";
            }
            DataTable dt = new DataTable();
            string Query = "select a.ChargeID, c.ParamValueName ChargeName, a.Balance\r\n" +
"from Wygl_Charge_ChargeDeposit a with (nolock) \r\n" +
"left join System_ParamValue c  with (nolock) on c.ParamTypeID = '30350004' and c.ParamValue = a.ChargeID\r\n" +
"where a.ChargeType=0 and a.CustomerID = @CustomerID\r\n" + sqlWhere + "\r\n" +
"order by a.ChargeID";
            COSystemLib.Base.ReturnCode rc = COSystemLib.DataSource.Query(Query, myParameterList, dt);
            if (rc.Code <= 0)
            {
                throw new Exception(rc.Summary);
            }
            return dt;
        }

        /// <summary>
        /// 获取公共项余额列表
        /// </summary>
        /// <param name="chargeID"></param>
        /// <returns></returns>
        public DataTable GetCollectivityBalanceOdd(string chargeID)
        {
            // Same selection rules as GetCollectivityBalance(string), but it reads ChargeType 1
            // accounts, the kind AddBalanceOdd creates. A given chargeID again overrides the role
            // restriction.
            string sqlWhere = string.Empty;
            ChargeDepositMultipleNew cDepositMultipleNew = new ChargeDepositMultipleNew();
            ParameterList myParameterList = new ParameterList();
            myParameterList.addParameter("@CustomerID", SqlDbType.BigInt, 0, CustomerID);
            if (chargeID.Length > 0)
            {
                sqlWhere += " and a.ChargeID = @ChargeID";
                myParameterList.addParameter("@ChargeID", SqlDbType.Int, 0, chargeID);
            }
            else if (cDepositMultipleNew.NeedRoleRight())
            {
                sqlWhere += " and a.ChargeID in (select ChargeItemID from System_RoleChargeDepositItem  with (nolock) where roleid in (select roleid from system_roleuser  with (nolock) where userid = " + COSystemLib.Ado.SystemUsers.UserID + ")) \n";
            }
            DataTable dt = new DataTable();
            string Query = "select a.ChargeID, c.ParamValueName ChargeName, a.Balance\r\n" +
"from Wygl_Charge_ChargeDeposit a with (nolock) \r\n" +
"left join System_ParamValue c  with (nolock) on c.ParamTypeID = '30350004' and c.ParamValue = a.ChargeID\r\n" +
"where a.ChargeType=1 and a.CustomerID = @CustomerID\r\n" + sqlWhere + "\r\n" +
"order by a.ChargeID";
            COSystemLib.Base.ReturnCode rc = COSystemLib.DataSource.Query(Query, myParameterList, dt);
            if (rc.Code <= 0)
            {
                throw new Exception(rc.Summary);
            }
            return dt;
        }

        //获取集体项账户余额
        public DataTable GetCollectivityBalance(long MainID)
        {
            // Fetches one account by its own ID, with no customer, ChargeType or role condition.
            // It can therefore return a ChargeType 1 account or another customer's account.
            // Because the string overload exists, a call with a long argument lands here.
            string sqlWhere = string.Empty;
            ChargeDepositMultipleNew cDepositMultipleNew = new ChargeDepositMultipleNew();
            DataTable dt = new DataTable();
            // MainID is pasted into the text, so no parameter list is passed to the query. An
            // unknown ID gives an empty table; only a return code of zero or below throws.
            string Query = "select a.ChargeID, c.ParamValueName ChargeName, a.Balance\r\n" +
"from Wygl_Charge_ChargeDeposit a with (nolock) \r\n" +
"left join System_ParamValue c  with (nolock) on c.ParamTypeID = '30350004' and c.ParamValue = a.ChargeID\r\n" +
"where a.ID = " + MainID + "\r\n";
            COSystemLib.Base.ReturnCode rc = COSystemLib.DataSource.Query(Query, null, dt);
            if (rc.Code <= 0)
            {
                throw new Exception(rc.Summary);
            }
            return dt;
        }

        //获取押金总和
        public decimal GetCustomerTotalDeposit(long customerID)
        {
            // Adds up the Balance of all the customer's ChargeType 0 accounts. The customer ID is
            // passed in, not taken from the field. SUM with no GROUP BY always returns one row,
            // holding NULL when the customer has no such accounts, so the first branch also
            // handles that case through CNullToDec.
            string sql = "select SUM(Balance) as TotalDeposit from Wygl_Charge_ChargeDeposit  with (nolock) where ChargeType=0 and CustomerID=" + customerID;

            DataTable dt = new DataTable(); 
            COSystemLib.Base.ReturnCode rc = COSystemLib.DataSource.Query(sql, null, dt);
            // The return code held in rc is not checked. Only whether a row came back decides
            // between the converted sum and 0.
            if (dt != null && dt.Rows.Count > 0)
            {
                return COSystemLib.Base.PublicFuction.CNullToDec(dt.Rows[0]["TotalDeposit"]);
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Ledger rows for this customer's ChargeType 0 accounts, with canceled rows left out,
        /// ordered by ChargeID then OperatorDate. Unlike GetCollectivityBalance(string), a given
        /// ChargeID does not lift the role restriction: both conditions apply together. A null
        /// ChargeID throws on Length.
        /// </summary>
        public DataTable GetDetailBalance(string ChargeID)
        {
            string sqlWhere = string.Empty;
            ChargeDepositMultipleNew cDepositMultipleNew = new ChargeDepositMultipleNew();
            if (cDepositMultipleNew.NeedRoleRight())
            {
                sqlWhere += " and a.ChargeID in (select ChargeItemID from System_RoleChargeDepositItem  with (nolock) where roleid in (select roleid from system_roleuser with (nolock)  where userid = " + COSystemLib.Ado.SystemUsers.UserID + ")) \n";
            }
            DataTable dt = new DataTable();
            ParameterList myParameterList = new ParameterList();
            myParameterList.addParameter("@CustomerID", SqlDbType.BigInt, 0, CustomerID);
            // BillNum, BillType and BillCode use the detail row's own values first. When those are
            // NULL or empty they fall back to the bill reached through Bill_BillDetailBusiness
            // (matched on table name and detail ID), Bill_BillUsedDetail and Bill_BillUsed.
            // LinkSubjectCode is the SubjectCode of the detail named by LinkID, or '' when there
            // is none. A detail linked to several bill details comes back once per link.
            string Query = "select a.SubjectCode, a.ChargeID, c.ParamValueName ChargeName, d.SubjectName, b.ParamValueName SquareTypeName, a.BeforeBalance, a.OccurBalance, a.AfterBalance,\r\n" +
"a.OperatorDate, a.MainID, e.HouseName,\r\n" +
"case when isnull(a.BillNum,'')<>'' then a.BillNum else h.BillNum end as BillNum,\r\n" +
"case when isnull(a.BillType,'')<>'' then a.BillType else h.BillType end as BillType,\r\n" +
"case when isnull(a.BillCode,'')<>'' then a.BillCode else h.BillCode end as BillCode,\r\n" +
"a.IsDayClosing,a.Remark,g.BillUsedID,  \r\n" +
"case when a.IsCheck=1 then '是' else '否' end as CheckResult,a.CheckDate,ISNULL(pp.SubjectCode,'') AS LinkSubjectCode \r\n" +
",case when a.IsBeginDeposit=1 then '是' else '否' end as BeginDeposit \r\n" +
"from Wygl_Charge_ChargeDepositDetail a with (nolock) \r\n" +
"left join System_ParamValue b with (nolock)  on b.ParamTypeID = '30350002' and b.ParamValue = a.SquareTypeID\r\n" +
"left join System_ParamValue c  with (nolock) on c.ParamTypeID = '30350004' and c.ParamValue = a.ChargeID\r\n" +
"left join Wygl_Charge_SysSubject d  with (nolock) on d.SubjectCode = a.SubjectCode\r\n" +
"left join CRM_HouseInfo e  with (nolock) on e.ID = a.HouseID\r\n" +
"left join Bill_BillDetailBusiness f  with (nolock) on f.TableName = 'Wygl_Charge_ChargeDepositDetail' and f.BusinessID = a.ID\r\n" +
"left join Bill_BillUsedDetail g  with (nolock) on g.ID = f.BillDetailID\r\n" +
"left join Bill_BillUsed h  with (nolock) on h.ID = g.BillUsedID\r\n" +
"LEFT JOIN Wygl_Charge_ChargeDepositDetail pp ON pp.ID=a.LinkID \r\n" +
"where isnull(a.IsCanceled,0) <> 1 and a.ChargeType=0 and a.CustomerID = @CustomerID\r\n";
            // The ChargeID condition goes in before the role text. Both begin with 'and' and
            // follow the line break that ends the base WHERE, so the ORDER BY added last stays at
            // the end of the statement.
            if (ChargeID.Length > 0)
            {
                Query += "and a.ChargeID = @ChargeID\r\n";
                myParameterList.addParameter("@ChargeID", SqlDbType.Int, 0, ChargeID);
            }
            // Role text is added whether or not a ChargeID was given. It must come before the
            // ORDER BY line below, or the SQL would be invalid.
            Query += sqlWhere;
            Query += "order by a.ChargeID, OperatorDate";
           
            COSystemLib.Base.ReturnCode rc = COSystemLib.DataSource.Query(Query, myParameterList, dt);
            if (rc.Code <= 0)
            {
                throw new Exception(rc.Summary);
            }
            return dt;
        }

        /// <summary>
        /// Same ledger as the string overload, plus the detail ID, FinanceShareNo, UserID, FileID
        /// and the refund-cause name. RowID is an account ID matched against MainID. Zero or a
        /// negative value drops that filter and returns every ChargeType 0 detail for the customer.
        /// </summary>
        public DataTable GetDetailBalance(long RowID)
        {
            string sqlWhere = string.Empty;
            ChargeDepositMultipleNew cDepositMultipleNew = new ChargeDepositMultipleNew();
            if (cDepositMultipleNew.NeedRoleRight())
            {
                sqlWhere += " and a.ChargeID in (select ChargeItemID from System_RoleChargeDepositItem  with (nolock) where roleid in (select roleid from system_roleuser with (nolock)  where userid = " + COSystemLib.Ado.SystemUsers.UserID + ")) \n";
            }
            DataTable dt = new DataTable();
            ParameterList myParameterList = new ParameterList();
            myParameterList.addParameter("@CustomerID", SqlDbType.BigInt, 0, CustomerID);
            // RefundCause is shown as the name from a second parameter type, joined on the stored
            // RefundCause value. A detail without a matching parameter row shows NULL there.
            string Query = "select a.ID, a.SubjectCode, a.ChargeID, c.ParamValueName ChargeName, d.SubjectName, b.ParamValueName SquareTypeName, a.BeforeBalance, a.OccurBalance, a.AfterBalance,\r\n" +
"a.OperatorDate, a.MainID, e.HouseName,\r\n" +
"case when isnull(a.BillNum,'')<>'' then a.BillNum else h.BillNum end as BillNum,\r\n" +
"case when isnull(a.BillType,'')<>'' then a.BillType else h.BillType end as BillType,\r\n" +
"case when isnull(a.BillCode,'')<>'' then a.BillCode else h.BillCode end as BillCode,\r\n" +
"a.IsDayClosing,a.Remark,a.FinanceShareNo,g.BillUsedID,  \r\n" +
"case when a.IsCheck=1 then '是' else '否' end as CheckResult,a.CheckDate,ISNULL(pp.SubjectCode,'') AS LinkSubjectCode \r\n" +
",case when a.IsBeginDeposit=1 then '是' else '否' end as BeginDeposit,a.UserID,a.FileID,pv.ParamValueName RefundCause  \r\n" +
"from Wygl_Charge_ChargeDepositDetail a with (nolock) \r\n" +
"left join System_ParamValue b with (nolock)  on b.ParamTypeID = '30350002' and b.ParamValue = a.SquareTypeID\r\n" +
"left join System_ParamValue c  with (nolock) on c.ParamTypeID = '30350004' and c.ParamValue = a.ChargeID\r\n" +
"left join Wygl_Charge_SysSubject d  with (nolock) on d.SubjectCode = a.SubjectCode\r\n" +
"left join CRM_HouseInfo e  with (nolock) on e.ID = a.HouseID\r\n" +
"left join Bill_BillDetailBusiness f  with (nolock) on f.TableName = 'Wygl_Charge_ChargeDepositDetail' and f.BusinessID = a.ID\r\n" +
"left join Bill_BillUsedDetail g  with (nolock) on g.ID = f.BillDetailID\r\n" +
"left join Bill_BillUsed h  with (nolock) on h.ID = g.BillUsedID\r\n" +
"LEFT JOIN Wygl_Charge_ChargeDepositDetail pp ON pp.ID=a.LinkID \r\n" +
"left join System_ParamValue pv  with (nolock) on pv.ParamTypeID = '30352509' and pv.ParamValue = a.RefundCause\r\n" +
"where isnull(a.IsCanceled,0) <> 1 and a.ChargeType=0 and a.CustomerID = @CustomerID\r\n";
            // Only a positive RowID narrows the ledger to one account. The long is pasted into the
            // text, so the customer key stays the only bound parameter.
            if (RowID > 0)
            {
                Query += "and a.MainID = " + RowID + "\r\n";
            }
            Query += sqlWhere;
            Query += "order by a.ChargeID, OperatorDate";

            COSystemLib.Base.ReturnCode rc = COSystemLib.DataSource.Query(Query, myParameterList, dt);
            if (rc.Code <= 0)
            {
                throw new Exception(rc.Summary);
            }
            return dt;
        }

        /// <summary>
        /// Ledger for ChargeType 1 accounts, with the same role, cancel and ordering rules as
        /// GetDetailBalance(long). RowID filters on MainID only when it is positive.
        /// </summary>
        public DataTable GetDetailBalanceOdd(long RowID)
        {
            string sqlWhere = string.Empty;
            ChargeDepositMultipleNew cDepositMultipleNew = new ChargeDepositMultipleNew();
            if (cDepositMultipleNew.NeedRoleRight())
            {
                sqlWhere += " and a.ChargeID in (select ChargeItemID from System_RoleChargeDepositItem  with (nolock) where roleid in (select roleid from system_roleuser with (nolock)  where userid = " + COSystemLib.Ado.SystemUsers.UserID + ")) \n";
            }
            DataTable dt = new DataTable();
            ParameterList myParameterList = new ParameterList();
            myParameterList.addParameter("@CustomerID", SqlDbType.BigInt, 0, CustomerID);
            // The HouseName column here holds the DepartmentName of the detail's DepartmentID.
            // ChargeType 1 postings store HouseID -1 and carry their location in DepartmentID.
            string Query = "select a.ID, a.SubjectCode, a.ChargeID, c.ParamValueName ChargeName, d.SubjectName, b.ParamValueName SquareTypeName, a.BeforeBalance, a.OccurBalance, a.AfterBalance,\r\n" +
"a.OperatorDate, a.MainID,sd.DepartmentName as HouseName,\r\n" +
"case when isnull(a.BillNum,'')<>'' then a.BillNum else h.BillNum end as BillNum,\r\n" +
"case when isnull(a.BillType,'')<>'' then a.BillType else h.BillType end as BillType,\r\n" +
"case when isnull(a.BillCode,'')<>'' then a.BillCode else h.BillCode end as BillCode,\r\n" +
"a.IsDayClosing,a.Remark,g.BillUsedID,  \r\n" +
"case when a.IsCheck=1 then '是' else '否' end as CheckResult,a.CheckDate,ISNULL(pp.SubjectCode,'') AS LinkSubjectCode \r\n" +
",case when a.IsBeginDeposit=1 then '是' else '否' end as BeginDeposit \r\n" +
"from Wygl_Charge_ChargeDepositDetail a with (nolock) \r\n" +
"left join System_Department sd with(nolock)  on sd.DepartmentID=a.DepartmentID\r\n" +
"left join System_ParamValue b with (nolock)  on b.ParamTypeID = '30350002' and b.ParamValue = a.SquareTypeID\r\n" +
"left join System_ParamValue c  with (nolock) on c.ParamTypeID = '30350004' and c.ParamValue = a.ChargeID\r\n" +
"left join Wygl_Charge_SysSubject d  with (nolock) on d.SubjectCode = a.SubjectCode\r\n" +
"left join CRM_HouseInfo e  with (nolock) on e.ID = a.HouseID\r\n" +
"left join Bill_BillDetailBusiness f  with (nolock) on f.TableName = 'Wygl_Charge_ChargeDepositDetail' and f.BusinessID = a.ID\r\n" +
"left join Bill_BillUsedDetail g  with (nolock) on g.ID = f.BillDetailID\r\n" +
"left join Bill_BillUsed h  with (nolock) on h.ID = g.BillUsedID\r\n" +
"LEFT JOIN Wygl_Charge_ChargeDepositDetail pp ON pp.ID=a.LinkID \r\n" +
"where isnull(a.IsCanceled,0) <> 1 and a.ChargeType=1 and a.CustomerID = @CustomerID\r\n";
            if (RowID > 0)
            {
                Query += "and a.MainID = " + RowID + "\r\n";
            }
            Query += sqlWhere;
            Query += "order by a.ChargeID, OperatorDate";

            COSystemLib.Base.ReturnCode rc = COSystemLib.DataSource.Query(Query, myParameterList, dt);
            if (rc.Code <= 0)
            {
                throw new Exception(rc.Summary);
            }
            return dt;
        }

        /// <summary>
        /// 批量收取押金
        /// </summary>
        /// <param name="ParamString">以※分隔记录、§分隔字段、￡分隔键值的参数串</param>
        public void AddDeposit(string ParamString)
        {
            // Splits the request into records on ※, each record into fields on §, and each field
            // into key and value on ￡. For example, 'ChargeID￡3§Balance￡50※ChargeID￡4§Balance￡20'
            // gives two records. Each record is posted through its own AddBalance call in its own
            // transaction, so an exception partway through leaves the earlier records committed.
            string sql = ParamString;
            string[] list = sql.Split(new char[] { '※' });
            foreach (string s in list)
            {
                System.Collections.Hashtable ht = new System.Collections.Hashtable();
                string[] s2 = s.Split(new char[] { '§' });
                foreach (string s1 in s2)
                {
                    // A field without ￡ has no second element and throws IndexOutOfRangeException.
                    // This includes the empty record left by a trailing ※. A field with several ￡
                    // keeps only the text between the first and the second.
                    string[] sa = s1.Split(new char[] { '￡' });
                    // Hashtable.Add throws ArgumentException when a key repeats within one record.
                    // Keys can repeat across records.
                    ht.Add(sa[0], sa[1]);
                }

                // Keys missing from the record come back from the Hashtable as null before
                // CNullToStr converts them. The bill number is read from the key BillNumber, not
                // BillNum.
                string HouseID = COSystemLib.Base.PublicFuction.CNullToStr(ht["HouseID"]);
                string CustomerID = COSystemLib.Base.PublicFuction.CNullToStr(ht["CustomerID"]);
                string ChargeID = COSystemLib.Base.PublicFuction.CNullToStr(ht["ChargeID"]);
                string SquareTypeID = COSystemLib.Base.PublicFuction.CNullToStr(ht["SquareTypeID"]);
                string OperatorDate = COSystemLib.Base.PublicFuction.CNullToStr(ht["OperatorDate"]);
                string BillType = COSystemLib.Base.PublicFuction.CNullToStr(ht["BillType"]);
                string BillNum = COSystemLib.Base.PublicFuction.CNullToStr(ht["BillNumber"]);
                string DealUserID = COSystemLib.Base.PublicFuction.CNullToStr(ht["DealUserID"]);
                string Balance = COSystemLib.Base.PublicFuction.CNullToStr(ht["Balance"]);
                string UserID = COSystemLib.Base.PublicFuction.CNullToStr(ht["UserID"]);
                string SubjectCode = COSystemLib.Base.PublicFuction.CNullToStr(ht["SubjectCode"]);
                string BusinessTableName = COSystemLib.Base.PublicFuction.CNullToStr(ht["BusinessTableName"]);
                string BusinessID = COSystemLib.Base.PublicFuction.CNullToStr(ht["BusinessID"]);
                string BillCode = COSystemLib.Base.PublicFuction.CNullToStr(ht["BillCode"]);

                //调用代码
                ChargeDepositSingle cd = new ChargeDepositSingle(CustomerID);
                // Each record gets its own instance keyed by its CustomerID, so the field of this
                // instance is never used. decimal.Parse follows the current culture and throws
                // FormatException on an empty or malformed Balance. The call reaches the
                // 15-argument AddBalance with ContractID 0 and an empty Remark.
                cd.AddBalance(ChargeID, SquareTypeID, SubjectCode, decimal.Parse(Balance), BillType, BillNum, UserID, HouseID, OperatorDate, DealUserID, BusinessTableName, BusinessID, 0, "", BillCode);
            }
        }


        /// <summary>
        /// 押金范围：仓储
        /// </summary>
        /// <param name="HouseID"></param>
        /// <param name="ChargeID"></param>
        /// <param name="SquareTypeID"></param>
        /// <param name="SubjectCode"></param>
        /// <param name="OccurBalance"></param>
        /// <param name="BillType"></param>
        /// <param name="BillNum"></param>
        /// <param name="UserID"></param>
        public void AddBalance(string HouseID, string ChargeID, string SquareTypeID, string SubjectCode, decimal OccurBalance, string BillType, string BillNum, string UserID, long ContractID, string Remark, string OperatorDate, string BillCode)
        {
            // Adds an empty PayBankValueID and isBeginDeposit 0, then continues through the
            // HouseID-first overload below. That overload puts the arguments into the core order
            // and uses UserID as the dealing user too.
            AddBalance(HouseID, ChargeID, SquareTypeID, SubjectCode, OccurBalance, BillType, BillNum, UserID, ContractID, Remark, OperatorDate, BillCode, "",0);
        }

        /// <summary>
        /// Short form. OperatorDate becomes today's date as yyyy-MM-dd from the local clock,
        /// DealUserID repeats UserID, and there is no business link and no BillCode. It reaches the
        /// core AddBalance through the 15-argument overload.
        /// </summary>
        public void AddBalance(string HouseID, string ChargeID, string SquareTypeID, string SubjectCode, decimal OccurBalance, string BillType, string BillNum, string UserID, long ContractID, string Remark)
        {
            AddBalance(ChargeID, SquareTypeID, SubjectCode, OccurBalance, BillType, BillNum, UserID, HouseID, DateTime.Today.ToString("yyyy-MM-dd"), UserID, string.Empty, string.Empty, ContractID, Remark,"");
        }

        /// <summary>
        /// 押金范围：住宅
        /// </summary>
        /// <param name="HouseID"></param>
        /// <param name="ChargeID"></param>
        /// <param name="SquareTypeID"></param>
        /// <param name="SubjectCode"></param>
        /// <param name="OccurBalance"></param>
        /// <param name="BillType"></param>
        /// <param name="BillNum"></param>
        /// <param name="UserID"></param>
        public void AddBalance(string HouseID, string ChargeID, string SquareTypeID, string SubjectCode, decimal OccurBalance, string BillType, string BillNum, string UserID, long ContractID, string Remark, string OperatorDate, string BillCode,string PayBankValueID, int isBeginDeposit, long ChargePosID = 0, long FileID = 0, string CompanyName = "", string AccountCustomer = "", string AccountTime = "")
        {
            // Moves HouseID from first to eighth place and passes UserID twice, as operator and as
            // dealing user. BusinessTableName and BusinessID are empty, so no
            // Wygl_Charge_Business_RefDetail row is written. The optional channel, file and
            // account values pass straight through.
            AddBalance(ChargeID, SquareTypeID, SubjectCode, OccurBalance, BillType, BillNum, UserID, HouseID, OperatorDate, UserID, string.Empty, string.Empty, ContractID, Remark, BillCode, PayBankValueID, isBeginDeposit, ChargePosID, FileID, CompanyName, AccountCustomer, AccountTime);
        }

        /// <summary>
        /// 工行押金
        /// </summary>
        public void AddBalanceGx(string HouseID, string ChargeID, string SquareTypeID, string SubjectCode, decimal OccurBalance, string BillType, string BillNum, string UserID, long ContractID, string Remark, string OperatorDate, string BillCode, string PayBankValueID, int isBeginDeposit,string FinanceShareNo,long ChargePosID=0)
        {
            // Same reordering as the overload above, but aimed at AddBalanceGx, with
            // FinanceShareNo and ChargePosID carried through and no business link.
            AddBalanceGx(ChargeID, SquareTypeID, SubjectCode, OccurBalance, BillType, BillNum, UserID, HouseID, OperatorDate, UserID, string.Empty, string.Empty, ContractID, Remark, BillCode, PayBankValueID, isBeginDeposit, FinanceShareNo,ChargePosID);
        }

        /// <summary>
        /// 公共项目充值
        /// </summary>
        /// <param name="HouseID"></param>
        /// <param name="ChargeID"></param>
        /// <param name="SquareTypeID"></param>
        /// <param name="SubjectCode"></param>
        /// <param name="OccurBalance"></param>
        /// <param name="BillType"></param>
        /// <param name="BillNum"></param>
        /// <param name="UserID"></param>
        public void AddBalanceOdd(string HouseID, string ChargeID, string SquareTypeID, string SubjectCode, decimal OccurBalance,
            string BillType, string BillNum, string UserID, long ContractID, string Remark, string OperatorDate,
            string BillCode, string PayBankValueID,string PayBankName,int isBeginDeposit, string euDepartmentID,string euTitle,string CWCompanyCode,string CWCompanyName,string CWCode,string CWName)
        {
            // Forwards to the core AddBalanceOdd. By position, the HouseID argument fills that
            // method's DepartmentID parameter. That value is written to both the account and the
            // detail rows, while their HouseID is fixed at -1.
            AddBalanceOdd(ChargeID, SquareTypeID, SubjectCode, OccurBalance, BillType, BillNum, UserID, HouseID, OperatorDate, UserID, string.Empty, string.Empty, ContractID, Remark, BillCode, PayBankValueID, PayBankName, isBeginDeposit, euDepartmentID, euTitle, CWCompanyCode, CWCompanyName, CWCode, CWName);
        }

        /// <summary>
        /// 押金范围：公共区域
        /// 收款账户余额        配扣类型（预收款/押金/其他费用）    押金明细科目       配扣住宅房号	配扣时间	收费金额	票据类型	票据号码   操作人   小区 建筑物 业态
        /// </summary> 
        public void AddBalance(string ChargeID, string SquareTypeID, string SubjectCode, decimal OccurBalance, string BillType, string BillNum, string UserID, string HouseID, string OperatorDate, string DealUserID, string BusinessTableName, string BusinessID, long ContractID, string Remark, string BillCode)
        {
            // Fills PayBankValueID with '' and isBeginDeposit with 0. The remaining optional
            // parameters of the core overload take their defaults: ChargePosID 0, FileID 0, and
            // empty CompanyName, AccountCustomer and AccountTime.
            AddBalance(ChargeID, SquareTypeID, SubjectCode, OccurBalance, BillType, BillNum, UserID, HouseID, OperatorDate, DealUserID, BusinessTableName, BusinessID, ContractID, Remark, BillCode, "",0);
        }

        /// <summary>
        /// 新增公共项目
        /// </summary> 
        public void AddBalanceOdd(string ChargeID, string SquareTypeID, string SubjectCode, decimal OccurBalance, string BillType,
            string BillNum, string UserID, string DepartmentID, string OperatorDate, string DealUserID,
            string BusinessTableName, string BusinessID, long ContractID, string Remark, string BillCode, string PayBankValueID, string PayBankName,int isBeginDeposit, string euDepartmentID,string euTitle,string CWCompanyCode,string CWCompanyName,string CWCode,string CWName)
        {
            // A BillCode of exactly 空 is treated as empty. An empty code still lets bill
            // registration run, because that step depends only on BillType and BillNum.
            if (BillCode == "空") BillCode = "";
            ParameterList myParameterList = new ParameterList();
            ReturnCode rc = new ReturnCode();
            // IsEnterAccount value for the new detail. It is fixed at '1' here, so the row always
            // counts toward AddSum and SubtractSum; there is no code-300135 exception as in
            // AddBalance.
            string d = "1";
            try
            {
                // The bank name and number come straight from the caller's text, with no lookup.
                // Both variables are declared in a prologue placed before the transaction script.
                // SqlText first doubles any single quote so the values stay inside their literals.
                string bankName = "DECLARE @PayBankName VARCHAR(1000),@PayBankNo VARCHAR(1000) \r\n";
                PayBankName = SqlText(PayBankName);
                PayBankValueID = SqlText(PayBankValueID);
                Remark = SqlText(Remark);
                euTitle = SqlText(euTitle);
                CWCompanyName = SqlText(CWCompanyName);
                CWName = SqlText(CWName);
                bankName += "set @PayBankName ='" + PayBankName + "'  \r\nset @PayBankNo ='" + PayBankValueID + "'  \r\n";

                //调用代码
                string Query =
" begin transaction " + "\r\n" +
"--插入\r\n" +
"insert into Wygl_Charge_ChargeDeposit (ChargeType,CustomerID, ChargeID, Balance,DepartmentID,ContractID,HouseID) values (1," + CustomerID + ", " + ChargeID + ", " + OccurBalance + "," + DepartmentID + "," + ContractID.ToString() + ",-1)\r\n" +
"if @@error <> 0 goto ERROR_HANDLER \r\n" +
"declare @MainID bigint\r\n" +
"select @MainID = SCOPE_IDENTITY()\r\n" +
"declare @DailyClosingHour int --日结时间 \r\n" +
"declare @DailyClosingDay varchar(10) --日结日期 \r\n" +
"select @DailyClosingHour = ParamValue from System_ParamValue  with (nolock)  where ParamTypeID='10000000' and paramValueID = '91' \r\n" +
"if (@DailyClosingHour = 0 or @DailyClosingHour is null or @DailyClosingHour > 24 or @DailyClosingHour < 0) \r\n" +
"begin \r\n" +
"     set @DailyClosingHour = 24 \r\n" +
"end \r\n" +
"if(convert(int,convert(varchar(2),getdate(),114)) < @DailyClosingHour) \r\n" +
"begin \r\n" +
"     set @DailyClosingDay = convert(varchar(10),'" + OperatorDate + "',120) \r\n" +
"end \r\n" +
"else \r\n" +
"begin \r\n" +
"     set @DailyClosingDay = convert(varchar(10),dateadd(d,1,'" + OperatorDate + "'),120) \r\n" +
"end \r\n";
                // The script header above opens the transaction and inserts a new ChargeType 1
                // account row, with the whole amount as Balance and HouseID -1, keeping its
                // identity in @MainID. It then sets @DailyClosingDay: the operator date when the
                // server hour is below the configured closing hour, otherwise the next day. Every
                // call therefore creates a separate account rather than topping up an existing
                // one.
                Query += "insert into Wygl_Charge_ChargeDepositDetail (CW_CompanyCode,CW_CompanyName,CW_Code,CW_Name,euTitle,euDepartmentID,ChargeType,CustomerID, ChargeID, SubjectCode, SquareTypeID, BeforeBalance, OccurBalance, AfterBalance, UserID, MainID, HouseID,DepartmentID, OperatorDate,DailyClosingDay,Remark,IsEnterAccount,BillNum,BillType,BillCode,PayBankName,PayBankNo,IsBeginDeposit)\r\n";
                // First detail of the new account: BeforeBalance is 0 and AfterBalance equals
                // OccurBalance, so a posting of 500 records 0, 500, 500. CustomerID, ChargeID,
                // UserID and DepartmentID are pasted without quotes and must be numeric text.
                // OccurBalance becomes text through string concatenation, which follows the
                // current culture's decimal separator.
                Query += "values ('" + CWCompanyCode + "','" + CWCompanyName + "','" + CWCode + "','" + CWName + "','" + euTitle + "','" + euDepartmentID + "',1," + CustomerID + ", " + ChargeID + ", '" + SubjectCode + "', '" + SquareTypeID + "', 0, " + OccurBalance + ", " + OccurBalance + ", " + UserID + ", @MainID, -1," + DepartmentID + ", '" + OperatorDate + "',@DailyClosingDay,'" + Remark + "', '" + d + "', '" + BillNum + "', '" + BillType + "', '" + BillCode + "',@PayBankName,@PayBankNo,'" + isBeginDeposit + "')\r\n";
                Query += "if @@error <> 0 goto ERROR_HANDLER \r\n";
                Query += "declare @ID bigint\r\n";
                Query += "select @ID = SCOPE_IDENTITY()\r\n";
                Query += "declare @AddSum decimal(14,2)\r\n";
                Query += "declare @SubtractSum decimal(14,2)\r\n";
                // AddSum totals the account's details that are not canceled, have IsEnterAccount =
                // 1 and have a SubjectCode in the fixed list. SubtractSum totals the other details
                // that pass the same filters. For example, details of +500 with a listed code and
                // -200 with another code give AddSum 500 and SubtractSum -200. isnull turns an
                // empty total into 0.
                Query += "select @AddSum = isnull(sum(OccurBalance),0) from Wygl_Charge_ChargeDepositDetail  with (nolock)  where MainID = @MainID and SubjectCode in('302000','302100','300140') and isnull(IsCanceled, 0) <> 1 and IsEnterAccount = 1\r\n";
                Query += "select @SubtractSum = isnull(sum(OccurBalance),0) from Wygl_Charge_ChargeDepositDetail  with (nolock)  where MainID = @MainID and SubjectCode not in('302000','302100','300140') and isnull(IsCanceled, 0) <> 1 and IsEnterAccount = 1\r\n";
                Query += "update Wygl_Charge_ChargeDeposit set AddSum = @AddSum, SubtractSum = @SubtractSum, AddDate = '" + OperatorDate + "' where ID = @MainID\r\n";
                Query += " if @@error <> 0 goto ERROR_HANDLER \r\n";

                // When the amount is negative and the account's Balance is below zero, the script
                // rolls back, returns one row with ID -1 and stops. The C# check further down
                // turns that row into the negative-balance exception. The read runs inside the
                // same transaction, so it sees this script's own insert.
                Query += " if (" + OccurBalance + "<0) and exists(select 1 from Wygl_Charge_ChargeDeposit with(nolock) where ID =@MainID and Balance<0 )" +
                    "\r\n\tbegin\r\n" +
                    " ROLLBACK TRANSACTION \r\n" +
                    " select -1 ID  \r\n" +
                    " return \r\n\tend\r\n";

                //供暖月对快单有效
                if (BusinessTableName.Length > 0 && BusinessID.Length > 0)
                {
                    // Links the new detail (@ID) to a business record only when both
                    // BusinessTableName and BusinessID are non-empty. BusinessID is pasted without
                    // quotes, and the link insert has its own @@error jump.
                    Query += "INSERT INTO Wygl_Charge_Business_RefDetail (BusinessTableName, BusinessID, ReferTableName, ReferID)\r\n";
                    Query += "VALUES ('" + BusinessTableName + "', " + BusinessID + ", 'Wygl_Charge_ChargeDepositDetail',@ID)";
                    Query += " if @@error <> 0 goto ERROR_HANDLER \r\n";
                }
                // On the success path the script returns the new detail ID as its result row. The
                // bill statements added below still run before the commit.
                Query += " select @ID ID \r\n";
                DataTable dt = new DataTable();
                string BillQuery = "";

                //更新选中的票据信息
                if (BillType.Length > 0 && BillNum.Length > 0)
                {
                    //添加票据明细ID
                    string Where = string.Empty;
                    // The bill content text is built before the script runs: the subject name,
                    // followed by the charge-item name in brackets, so subject X and item Y give
                    // 'X[Y]'. Either part is skipped when its lookup returns no row. Neither
                    // lookup's return code is checked.
                    DataTable dtSubject = new DataTable();
                    rc = DataSource.Query("select SubjectName from Wygl_Charge_SysSubject  with (nolock) where SubjectCode = '" + SubjectCode + "'", null, dtSubject);
                    if (dtSubject.Rows.Count > 0)
                    {
                        Where += dtSubject.Rows[0][0].ToString();
                    }
                    DataTable dtChargeItem = new DataTable();
                    rc = DataSource.Query("select ParamValueName ChargeItemName from System_ParamValue  with (nolock) where ParamTypeID = '30350004' and ParamValue = '" + ChargeID + "'", null, dtChargeItem);
                    if (dtChargeItem.Rows.Count > 0)
                    {
                        Where += "[" + dtChargeItem.Rows[0][0].ToString() + "]";
                    }
                    // Registers the bill usage inside the same transaction and points it at the
                    // new detail through @BusinessID=@ID. HouseID is passed as 0 because these
                    // accounts carry no house. The second EXEC writes the bill operation log.
                    BillQuery = " exec Charge_Bill_AddUsedDetail @BillType='" + BillType + "',@BillNum='" + BillNum + "',@BillCode='" + BillCode + "',@CustomerID='" + CustomerID + "'";
                    BillQuery += ",@HouseID=0,@ChargeItemID=" + ChargeID + ",@ChargeID=" + ChargeID + ",@SubjectCode='" + SubjectCode + "'";
                    BillQuery += ",@Amount=1,@Price=" + OccurBalance + ",@BillFund=" + OccurBalance + ",@Content='" + Where + "',@Remark='" + Remark + "',@TotalRemark='" + Remark + "',@UserID=" + UserID;
                    BillQuery += ",@OpUserID=" + DealUserID + ",@OperatorDate='" + OperatorDate + "',@TableName='Wygl_Charge_ChargeDepositDetail',@BusinessID=@ID";
                    BillQuery += " EXEC Wygl_Charge_BillOperatorLog @BillNum='" + BillNum + "',@BillType='" + BillType + "',@BillCode='" + BillCode + "',@OpUserID=" + UserID + ",@OpDetail='零星收费收取' ";
                }
                // Tail used by both paths. Success commits and returns, and any 'goto
                // ERROR_HANDLER' lands on the label and rolls back. The negative-balance branch
                // earlier does its own rollback and return, so it never reaches the label.
                BillQuery += "commit transaction \r\n";
                BillQuery += "return \r\n";
                BillQuery += "ERROR_HANDLER: \r\n";
                BillQuery += "\tROLLBACK TRANSACTION \r\n";
                // The bank prologue, the transaction script and the bill tail run as one batch. A
                // return code of zero or below throws the library summary.
                rc = DataSource.Query(bankName + Query + BillQuery, null, dt);
                if (rc.Code <= 0)
                {
                    throw new Exception(rc.Summary);
                }
                if (dt != null && dt.Rows.Count > 0)
                {
                    // A first cell below zero can only come from the script's negative-balance
                    // branch, because a successful run returns the new detail ID.
                    if (COSystemLib.Base.PublicFuction.CNullToInt64(dt.Rows[0][0]) < 0)
                    {
                        throw new Exception("该操作将导致押金余额为负,不允许操作");
                    }
                }
            }
            catch (System.Exception ex)
            {
                // Rethrows as a plain Exception carrying only the message, so callers see neither
                // the original exception type nor its stack.
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// 押金范围：住宅押金
        /// 收款账户余额        配扣类型（预收款/押金/其他费用）    押金明细科目       配扣住宅房号	配扣时间	收费金额	票据类型	票据号码   操作人   小区 建筑物 业态
        /// </summary> 
        public void AddBalance(string ChargeID, string SquareTypeID, string SubjectCode, decimal OccurBalance, string BillType, string BillNum, string UserID, string HouseID, string OperatorDate, string DealUserID, string BusinessTableName, string BusinessID, long ContractID, string Remark, string BillCode, string PayBankValueID, int isBeginDeposit, long ChargePosID = 0, long FileID = 0, string CompanyName = "", string AccountCustomer = "", string AccountTime = "")
        {
            // Core posting for ChargeType 0 deposits. Each successful call inserts a new account
            // row and its first detail; it does not look for an existing account of the same
            // customer and item. Bill numbering runs first in its own call. One transactional
            // script then does the inserts, sums, negative check, optional business link, customer
            // department update and bill registration.
            if (BillCode == "空") BillCode = "";
            ParameterList myParameterList = new ParameterList();
            ReturnCode rc = new ReturnCode();
            string d;
            // IsEnterAccount is '0' for SubjectCode 300135 and '1' for every other code. The
            // AddSum and SubtractSum queries count only rows with IsEnterAccount = 1, so a 300135
            // detail never enters those totals.
            if (SubjectCode.Equals("300135"))//反冲收费单，不创建分摊关系
            {
                d = "0";
            }
            else
            {
                d = "1";
            }
            try
            {
                //调用代码
                string bankName = "DECLARE @PayBankName VARCHAR(1000),@PayBankNo VARCHAR(1000) \r\n";
                // With a PayBankValueID, the bank name and number are read from the
                // System_ParamValue row with that ID. Without it, both variables stay NULL and are
                // stored as NULL. The ID is pasted without quotes, so it must be numeric text.
                if (!string.IsNullOrEmpty(PayBankValueID))
                {
                    bankName += "SELECT @PayBankName=ParamValueName,@PayBankNo=ParamText FROM dbo.System_ParamValue  with (nolock) WHERE ID=" + PayBankValueID + " \r\n";
                }

                // Reads the house's CW_Code and CW_Name before 'begin transaction'. Both start as
                // '', so a missing house row leaves empty strings in the detail. HouseID is pasted
                // without quotes here and in the later inserts, so it must be numeric.
                string Query = "  DECLARE @CW_Code VARCHAR(1000)" +
                    "  DECLARE @CW_CodeName VARCHAR(1000)" +
                    "  SELECT @CW_Code=''" +
                    "  SELECT @CW_CodeName=''" +
                    "  select @CW_Code=CW_Code,@CW_CodeName=CW_Name " +
                    " from CRM_HouseInfo with (nolock) where ID = " + HouseID + " begin transaction " +
                    "--插入\r\n";

                // Automatic bill numbering, applied only when the bill type has a
                // Bill_BillBookSerailRule row with ZDGR > 0. If a System_Company row with the
                // fixed CompanyID exists and no BillNum was given, the number is built from the
                // precinct's ResID, today's date without dashes and a four-digit counter. If
                // Bill_BillUsed holds no bill with that type and number, Wygl_APP_Bill_BuyAuto
                // runs. The final number is selected back.
                string BillNumQuery =
"\r\n    declare @oldBillNum varchar(500)\r\n" +
"    set @oldBillNum='{1}'\r\n" +
"if exists(select 1 from Bill_BillBookSerailRule with(nolock) where BillType='{0}' and ZDGR>0)\r\n" +
"begin\r\n" +
"    declare @nBillNum varchar(500)\r\n" +
"\tset @nBillNum=''\r\n" +
"\r\n" +
"\tif exists(select top 1 1 from System_Company with(nolock) where CompanyID=233)\r\n" +
"\tbegin\r\n" +
"\t\tif(isnull(@oldBillNum,'')='')\r\n" +
"\t\tbegin\r\n" +
"\t\t\tdeclare @nResID varchar(200)\r\n" +
"\t\t\tdeclare @nPrecinctID bigint\r\n" +
"\t\t\t\r\n" +
"\t\t\tselect @nResID=b.ResID,@nPrecinctID=a.PrecinctID from Crm_HouseInfo a with(nolock)\r\n" +
"\t\t\tinner join Crm_HouseInfo b with(nolock) on a.PrecinctID=b.ID and a.ID={2}\r\n" +
"\t\t\tdeclare @BMaxNum varchar(100)\r\n" +
"\t\t\tdeclare @nOperatorDate varchar(10)\r\n" +
"\t\t\tset @nOperatorDate=convert(varchar(10),getdate(),120)\r\n" +
"\t\t\tselect @BMaxNum=MAX(FromNum) from Bill_BillInfoDetail with(nolock) where FromNum like ''+@nResID+REPLACE(@nOperatorDate,'-','')+'%'\r\n" +
"\t\t\tset @BMaxNum=isnull(@BMaxNum,'')\r\n" +
"\t\t\tdeclare @BCount int\r\n" +
"\t\t\tset @BCount=convert(int,REPLACE(@BMaxNum,@nResID+REPLACE(@nOperatorDate,'-',''),''))+1\t\r\n" +
"\t\t\t\r\n" +
"\t\t\tset @nBillNum=@nResID+REPLACE(@nOperatorDate,'-','')+replace(str(@BCount,4,0),' ','0')\r\n" +
"            if(@nBillNum<>'')\r\n" +
"\t\t\t    set @oldBillNum=@nBillNum\r\n" +
"\t\tend\r\n" +
"\tend\r\n" +
"\tIF NOT EXISTS(SELECT 1 FROM dbo.Bill_BillUsed with(nolock) WHERE  BillType='{0}' and BillNum=@oldBillNum  )\r\n" +
"\tbegin\r\n" +
"\t\texec Wygl_APP_Bill_BuyAuto @BillNum=@oldBillNum,@BillCode='',@BillType='{0}',@UserID={3},@PrecinctID=@nPrecinctID,@IsZDGR=1\r\n" +
"\tend\r\n" +
"end\r\n" +
"select @oldBillNum BillNum\r\n";
                // Placeholders: {0} is BillType, {1} BillNum, {2} HouseID and {3} UserID, inserted
                // as raw text. Counter example: with ResID R and today's digits T, a highest
                // FromNum of R+T+0007 is stripped to '0007', read as 7 and becomes R+T+0008. With
                // no match the stripped text is '', which converts to 0, giving 0001.
                // str(@BCount,4,0) pads with spaces that REPLACE turns into zeros.
                BillNumQuery = string.Format(BillNumQuery, BillType, BillNum, HouseID, UserID);

                string billnum = "";
                System.Data.DataTable dt = new System.Data.DataTable();
                // Runs on its own, before and outside the deposit transaction, and its return code
                // is ignored. A bill bought here stays even if the deposit script later rolls
                // back.
                DataSource.Query(BillNumQuery, null, dt);
                if (dt != null && dt.Rows.Count > 0)
                {
                    // A non-empty selected number replaces BillNum. An empty or missing result
                    // keeps the caller's value, including an empty one, which then skips bill
                    // registration.
                    billnum = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0][0]);
                    if (billnum != "")
                    {
                        BillNum = billnum;
                    }
                }
                // Quotes are doubled only after the numbering step, so a generated number also
                // passes through SqlText before it goes into the script literals.
                BillNum = SqlText(BillNum);
                BillCode = SqlText(BillCode);
                Remark = SqlText(Remark);
                AccountCustomer = SqlText(AccountCustomer);
                AccountTime = SqlText(AccountTime);
                // Code 300135 puts the amount into FrozenHangSum and leaves Balance out of the
                // insert; other codes set Balance. The detail row below records the same
                // OccurBalance either way.
                if (SubjectCode.Equals("300135"))//反冲收费单
                {
                    Query += "insert into Wygl_Charge_ChargeDeposit (CustomerID, ChargeID, FrozenHangSum,HouseID,ContractID) values (" + CustomerID + ", " + ChargeID + ", " + OccurBalance + "," + HouseID + "," + ContractID.ToString() + ")\r\n";
                }
                else
                {
                    Query += "insert into Wygl_Charge_ChargeDeposit (CustomerID, ChargeID, Balance,HouseID,ContractID) values (" + CustomerID + ", " + ChargeID + ", " + OccurBalance + "," + HouseID + "," + ContractID.ToString() + ")\r\n";
                }
                Query += " if @@error <> 0 goto ERROR_HANDLER \r\n";
                Query += "declare @MainID bigint\r\n";
                // @MainID holds the ID of the account row inserted just above. The detail insert,
                // the sum recomputation, the date stamp and the negative check all refer to it.
                Query += "select @MainID = SCOPE_IDENTITY()\r\n";
                Query += "declare @DailyClosingHour int --日结时间 \r\n";
                Query += "declare @DailyClosingDay varchar(10) --日结日期 \r\n";
                Query += "select @DailyClosingHour = ParamValue from System_ParamValue   with (nolock) where ParamTypeID='10000000' and paramValueID = '91' \r\n";
                // The closing hour comes from a system parameter. Zero, NULL, or anything above 24
                // or below 0 is replaced by 24, so only 1 to 24 are kept.
                Query += "if (@DailyClosingHour = 0 or @DailyClosingHour is null or @DailyClosingHour > 24 or @DailyClosingHour < 0) \r\n";
                Query += "begin \r\n";
                Query += "     set @DailyClosingHour = 24 \r\n";
                Query += "end \r\n";
                // Style 114 writes the server time as hh:mi:ss:mmm, so the first two characters
                // are the hour. With a closing hour of 18, a posting at 17:40 gets the operator
                // date and one at 18:10 gets the next day. With 24, every hour from 0 to 23 keeps
                // the operator date. The varchar(10) conversion keeps the first ten characters of
                // OperatorDate.
                Query += "if(convert(int,convert(varchar(2),getdate(),114)) < @DailyClosingHour) \r\n";
                Query += "begin \r\n";
                Query += "     set @DailyClosingDay = convert(varchar(10),'" + OperatorDate + "',120) \r\n";
                Query += "end \r\n";
                Query += "else \r\n";
                Query += "begin \r\n";
                Query += "     set @DailyClosingDay = convert(varchar(10),dateadd(d,1,'" + OperatorDate + "'),120) \r\n";
                Query += "end \r\n";
                // The detail's BeforeBalance is 0 and its AfterBalance equals OccurBalance,
                // because the account was created in this script. CW_Code and CW_Name come from
                // the house read at the top, and PayBankName and PayBankNo come from the bank
                // prologue.
                Query += "insert into Wygl_Charge_ChargeDepositDetail (CustomerID, ChargeID, SubjectCode, SquareTypeID, BeforeBalance, OccurBalance, AfterBalance, UserID, MainID, HouseID, OperatorDate,DailyClosingDay,Remark,IsEnterAccount,BillNum,BillType,BillCode,PayBankName,PayBankNo,IsBeginDeposit,CW_Code,CW_Name,ChargePosID,ContractID,AccountCustomer,AccountTime)\r\n";
                Query += "values (" + CustomerID + ", " + ChargeID + ", '" + SubjectCode + "', '" + SquareTypeID + "', 0, " + OccurBalance + ", " + OccurBalance + ", " + UserID + ", @MainID, " + HouseID + ", '" + OperatorDate + "',@DailyClosingDay,'" + Remark + "', '" + d + "', '" + BillNum + "', '" + BillType + "', '" + BillCode + "',@PayBankName,@PayBankNo,'" + isBeginDeposit + "',@CW_Code,@CW_CodeName," + ChargePosID + "," + ContractID + ",'" + AccountCustomer + "','" + AccountTime + "')\r\n";
                Query += " if @@error <> 0 goto ERROR_HANDLER \r\n";
                Query += "declare @ID bigint\r\n";
                Query += "select @ID = SCOPE_IDENTITY()\r\n";
                Query += "declare @AddSum decimal(14,2)\r\n";
                Query += "declare @SubtractSum decimal(14,2)\r\n";
                // The totals are recomputed from the account's counted details, not incremented.
                // For a new account holding only this detail, a listed code puts OccurBalance into
                // AddSum and 0 into SubtractSum; any other code does the reverse. A 300135 detail
                // leaves both at 0.
                Query += "select @AddSum = isnull(sum(OccurBalance),0) from Wygl_Charge_ChargeDepositDetail  with (nolock)  where MainID = @MainID and SubjectCode in('302000','302100','300140') and isnull(IsCanceled, 0) <> 1 and IsEnterAccount = 1\r\n";
                Query += "select @SubtractSum = isnull(sum(OccurBalance),0) from Wygl_Charge_ChargeDepositDetail  with (nolock)  where MainID = @MainID and SubjectCode not in('302000','302100','300140') and isnull(IsCanceled, 0) <> 1 and IsEnterAccount = 1\r\n";
                Query += "update Wygl_Charge_ChargeDeposit set AddSum = @AddSum, SubtractSum = @SubtractSum, AddDate = '" + OperatorDate + "' where ID = @MainID\r\n";
                Query += " if @@error <> 0 goto ERROR_HANDLER \r\n";

                // For any code other than 300135, the new account's Balance equals OccurBalance. A
                // negative amount then finds Balance below zero, so the script rolls back and
                // returns ID -1. Under 300135 the insert does not set Balance, so the outcome
                // depends on that column's stored value.
                Query += " if (" + OccurBalance + "<0) and exists(select 1 from Wygl_Charge_ChargeDeposit with(nolock) where ID =@MainID and Balance<0 )" +
                    "\r\n\tbegin\r\n" +
                    " ROLLBACK TRANSACTION \r\n" +
                    " select -1 ID  \r\n" +
                    " return \r\n\tend\r\n";

                //供暖月对快单有效
                if (BusinessTableName.Length > 0 && BusinessID.Length > 0)
                {
                    Query += "INSERT INTO Wygl_Charge_Business_RefDetail (BusinessTableName, BusinessID, ReferTableName, ReferID)\r\n";
                    Query += "VALUES ('" + BusinessTableName + "', " + BusinessID + ", 'Wygl_Charge_ChargeDepositDetail',@ID)";
                    Query += " if @@error <> 0 goto ERROR_HANDLER \r\n";
                }
                //从关联表中获取后台客户数据，
                if (CustomerID != "" && HouseID != "")
                {
                    // Runs only when both the CustomerID field and HouseID are non-empty. The
                    // house's AncestorID, followed by its own ID and a trailing '|', is passed to
                    // dbo.Get_StrArrayStrOfIndex with separator '|' and index 3 to pick
                    // @PrecinctID. That row's DepartmentID is then copied onto the customer.
                    Query += " declare  @PrecinctID bigint, @fDepartmentID varchar(1000)=''";
                    Query += "  select @PrecinctID = dbo.Get_StrArrayStrOfIndex(AncestorID+convert(varchar,ID)+'|','|',3) from CRM_HouseInfo where ID='" + HouseID + "'";
                    Query += " select @fDepartmentID = DepartmentID from CRM_HouseInfo  with (nolock)  where ID = @PrecinctID";

                    // These statements have no @@error test after them, so they do not route to
                    // ERROR_HANDLER. Their result also does not change the row selected below.
                    Query += " update Wygl_Tenement_CustomerInfo set DepartmentID=@fDepartmentID where ID='" + CustomerID + "'";
                }
                // The new detail ID is selected here, after the negative check and the customer
                // update. The C# code reads it as the first cell of the result.
                Query += " select @ID ID \r\n";
                DataTable dt1 = new DataTable();
                string BillQuery = "";

                //更新选中的票据信息
                if (BillType.Length > 0 && BillNum.Length > 0)
                {
                    //添加票据明细ID
                    string Where = string.Empty;
                    DataTable dtSubject = new DataTable();
                    rc = DataSource.Query("select SubjectName from Wygl_Charge_SysSubject  with (nolock) where SubjectCode = '" + SubjectCode + "'", null, dtSubject);
                    if (dtSubject.Rows.Count > 0)
                    {
                        Where += dtSubject.Rows[0][0].ToString();
                    }
                    DataTable dtChargeItem = new DataTable();
                    rc = DataSource.Query("select ParamValueName ChargeItemName from System_ParamValue  with (nolock) where ParamTypeID = '30350004' and ParamValue = '" + ChargeID + "'", null, dtChargeItem);
                    if (dtChargeItem.Rows.Count > 0)
                    {
                        Where += "[" + dtChargeItem.Rows[0][0].ToString() + "]";
                    }
                    // Bill registration joins the transaction and points at the new detail through
                    // @BusinessID=@ID, using the real HouseID. The UPDATE then sets FileID and
                    // CompanyName on the Bill_BillUsed row that matches type, number and code. The
                    // last EXEC logs the operation.
                    BillQuery = " exec Charge_Bill_AddUsedDetail @BillType='" + BillType + "',@BillNum='" + BillNum + "',@BillCode='" + BillCode + "',@CustomerID='" + CustomerID + "'";
                    BillQuery += ",@HouseID=" + HouseID + ",@ChargeItemID=" + ChargeID + ",@ChargeID=" + ChargeID + ",@SubjectCode='" + SubjectCode + "'";
                    BillQuery += ",@Amount=1,@Price=" + OccurBalance + ",@BillFund=" + OccurBalance + ",@Content='" + Where + "',@Remark='" + Remark + "',@TotalRemark='" + Remark + "',@UserID=" + UserID;
                    BillQuery += ",@OpUserID=" + DealUserID + ",@OperatorDate='" + OperatorDate + "',@TableName='Wygl_Charge_ChargeDepositDetail',@BusinessID=@ID";
                    BillQuery += "  update Bill_BillUsed set FileID=" + FileID + ",CompanyName='" + CompanyName + "' where BillType='" + BillType + "' and BillNum='" + BillNum + "' and BillCode='" + BillCode + "' ";
                    BillQuery += " EXEC Wygl_Charge_BillOperatorLog @BillNum='" + BillNum + "',@BillType='" + BillType + "',@BillCode='" + BillCode + "',@OpUserID=" + UserID + ",@OpDetail='押金收取' ";
                }
                BillQuery += "commit transaction \r\n";
                BillQuery += "return \r\n";
                BillQuery += "ERROR_HANDLER: \r\n";
                BillQuery += "\tROLLBACK TRANSACTION \r\n";

                // One batch: bank prologue, then transaction script, then bill tail. The first
                // cell of the result is the new detail ID, or -1 from the negative-balance branch.
                rc = DataSource.Query(bankName + Query + BillQuery, null, dt1);
                if (rc.Code <= 0)
                {
                    throw new Exception(rc.Summary);
                }
       
                if (dt1 != null && dt1.Rows.Count > 0)
                {
                    if (COSystemLib.Base.PublicFuction.CNullToInt64(dt1.Rows[0][0]) < 0)
                    {
                        throw new Exception("该操作将导致押金余额为负,不允许操作");
                    }
                }
            }
            catch (System.Exception ex)
            {
                // Rethrows with only the message, so the library summary or the negative-balance
                // text reaches the caller as a plain Exception.
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// 工行押金
        /// </summary> 
        public void AddBalanceGx(string ChargeID, string SquareTypeID, string SubjectCode, decimal OccurBalance, string BillType, string BillNum, string UserID, string HouseID, string OperatorDate, string DealUserID, string BusinessTableName, string BusinessID, long ContractID, string Remark, string BillCode, string PayBankValueID, int isBeginDeposit,string FinanceShareNo,long ChargePosID=0)
        {
            // Same flow as the core AddBalance, with three differences. There is no automatic
            // bill-numbering step. FinanceShareNo is stored on the detail instead of
            // AccountCustomer and AccountTime. The used bill gets no FileID or CompanyName update.
            if (BillCode == "空") BillCode = "";
            ParameterList myParameterList = new ParameterList();
            ReturnCode rc = new ReturnCode();
            string d;
            if (SubjectCode.Equals("300135"))//反冲收费单，不创建分摊关系
            {
                d = "0";
            }
            else
            {
                d = "1";
            }
            try
            {
                //调用代码
                string bankName = "DECLARE @PayBankName VARCHAR(1000),@PayBankNo VARCHAR(1000) \r\n";
                if (!string.IsNullOrEmpty(PayBankValueID))
                {
                    bankName += "SELECT @PayBankName=ParamValueName,@PayBankNo=ParamText FROM dbo.System_ParamValue  with (nolock) WHERE ID=" + PayBankValueID + " \r\n";
                }

                string Query = "  DECLARE @CW_Code VARCHAR(1000)" +
                    "  DECLARE @CW_CodeName VARCHAR(1000)" +
                    "  SELECT @CW_Code=''" +
                    "  SELECT @CW_CodeName=''" +
                    "  select @CW_Code=CW_Code,@CW_CodeName=CW_Name " +
                    " from CRM_HouseInfo with (nolock) where ID = " + HouseID + " begin transaction " +
                    "--插入\r\n";

                // BillNum is used as given. Quotes are doubled in the four free-text values before
                // they are pasted into the script.
                BillNum = SqlText(BillNum);
                BillCode = SqlText(BillCode);
                Remark = SqlText(Remark);
                FinanceShareNo = SqlText(FinanceShareNo);
                if (SubjectCode.Equals("300135"))//反冲收费单
                {
                    Query += "insert into Wygl_Charge_ChargeDeposit (CustomerID, ChargeID, FrozenHangSum,HouseID,ContractID) values (" + CustomerID + ", " + ChargeID + ", " + OccurBalance + "," + HouseID + "," + ContractID.ToString() + ")\r\n";
                }
                else
                {
                    Query += "insert into Wygl_Charge_ChargeDeposit (CustomerID, ChargeID, Balance,HouseID,ContractID) values (" + CustomerID + ", " + ChargeID + ", " + OccurBalance + "," + HouseID + "," + ContractID.ToString() + ")\r\n";
                }
                Query += " if @@error <> 0 goto ERROR_HANDLER \r\n";
                Query += "declare @MainID bigint\r\n";
                Query += "select @MainID = SCOPE_IDENTITY()\r\n";
                Query += "declare @DailyClosingHour int --日结时间 \r\n";
                Query += "declare @DailyClosingDay varchar(10) --日结日期 \r\n";
                Query += "select @DailyClosingHour = ParamValue from System_ParamValue   with (nolock) where ParamTypeID='10000000' and paramValueID = '91' \r\n";
                Query += "if (@DailyClosingHour = 0 or @DailyClosingHour is null or @DailyClosingHour > 24 or @DailyClosingHour < 0) \r\n";
                Query += "begin \r\n";
                Query += "     set @DailyClosingHour = 24 \r\n";
                Query += "end \r\n";
                Query += "if(convert(int,convert(varchar(2),getdate(),114)) < @DailyClosingHour) \r\n";
                Query += "begin \r\n";
                Query += "     set @DailyClosingDay = convert(varchar(10),'" + OperatorDate + "',120) \r\n";
                Query += "end \r\n";
                Query += "else \r\n";
                Query += "begin \r\n";
                Query += "     set @DailyClosingDay = convert(varchar(10),dateadd(d,1,'" + OperatorDate + "'),120) \r\n";
                Query += "end \r\n";
                // FinanceShareNo is the last column. The column list and the values list below
                // must keep the same order whenever a field is added.
                Query += "insert into Wygl_Charge_ChargeDepositDetail (CustomerID, ChargeID, SubjectCode, SquareTypeID, BeforeBalance, OccurBalance, AfterBalance, UserID, MainID, HouseID, OperatorDate,DailyClosingDay,Remark,IsEnterAccount,BillNum,BillType,BillCode,PayBankName,PayBankNo,IsBeginDeposit,CW_Code,CW_Name,ChargePosID,ContractID,FinanceShareNo)\r\n";
                Query += "values (" + CustomerID + ", " + ChargeID + ", '" + SubjectCode + "', '" + SquareTypeID + "', 0, " + OccurBalance + ", " + OccurBalance + ", " + UserID + ", @MainID, " + HouseID + ", '" + OperatorDate + "',@DailyClosingDay,'" + Remark + "', '" + d + "', '" + BillNum + "', '" + BillType + "', '" + BillCode + "',@PayBankName,@PayBankNo,'" + isBeginDeposit + "',@CW_Code,@CW_CodeName," + ChargePosID + "," + ContractID + ",'" + FinanceShareNo + "')\r\n";
                Query += " if @@error <> 0 goto ERROR_HANDLER \r\n";
                Query += "declare @ID bigint\r\n";
                Query += "select @ID = SCOPE_IDENTITY()\r\n";
                Query += "declare @AddSum decimal(14,2)\r\n";
                Query += "declare @SubtractSum decimal(14,2)\r\n";
                Query += "select @AddSum = isnull(sum(OccurBalance),0) from Wygl_Charge_ChargeDepositDetail  with (nolock)  where MainID = @MainID and SubjectCode in('302000','302100','300140') and isnull(IsCanceled, 0) <> 1 and IsEnterAccount = 1\r\n";
                Query += "select @SubtractSum = isnull(sum(OccurBalance),0) from Wygl_Charge_ChargeDepositDetail  with (nolock)  where MainID = @MainID and SubjectCode not in('302000','302100','300140') and isnull(IsCanceled, 0) <> 1 and IsEnterAccount = 1\r\n";
                // AddDate is set to the caller's OperatorDate text on every posting. Unlike the
                // Update methods, no posting here sets SubtractDate.
                Query += "update Wygl_Charge_ChargeDeposit set AddSum = @AddSum, SubtractSum = @SubtractSum, AddDate = '" + OperatorDate + "' where ID = @MainID\r\n";
                Query += " if @@error <> 0 goto ERROR_HANDLER \r\n";

                Query += " if (" + OccurBalance + "<0) and exists(select 1 from Wygl_Charge_ChargeDeposit with(nolock) where ID =@MainID and Balance<0 )" +
                    "\r\n\tbegin\r\n" +
                    " ROLLBACK TRANSACTION \r\n" +
                    " select -1 ID  \r\n" +
                    " return \r\n\tend\r\n";

                //供暖月对快单有效
                if (BusinessTableName.Length > 0 && BusinessID.Length > 0)
                {
                    Query += "INSERT INTO Wygl_Charge_Business_RefDetail (BusinessTableName, BusinessID, ReferTableName, ReferID)\r\n";
                    Query += "VALUES ('" + BusinessTableName + "', " + BusinessID + ", 'Wygl_Charge_ChargeDepositDetail',@ID)";
                    Query += " if @@error <> 0 goto ERROR_HANDLER \r\n";
                }
                //从关联表中获取后台客户数据，
                if (CustomerID != "" && HouseID != "")
                {
                    Query += " declare  @PrecinctID bigint, @fDepartmentID varchar(1000)=''";
                    Query += "  select @PrecinctID = dbo.Get_StrArrayStrOfIndex(AncestorID+convert(varchar,ID)+'|','|',3) from CRM_HouseInfo where ID='" + HouseID + "'";
                    Query += " select @fDepartmentID = DepartmentID from CRM_HouseInfo  with (nolock)  where ID = @PrecinctID";

                    Query += " update Wygl_Tenement_CustomerInfo set DepartmentID=@fDepartmentID where ID='" + CustomerID + "'";
                }
                Query += " select @ID ID \r\n";
                DataTable dt = new DataTable();
                string BillQuery = "";

                //更新选中的票据信息
                if (BillType.Length > 0 && BillNum.Length > 0)
                {
                    //添加票据明细ID
                    string Where = string.Empty;
                    DataTable dtSubject = new DataTable();
                    rc = DataSource.Query("select SubjectName from Wygl_Charge_SysSubject  with (nolock) where SubjectCode = '" + SubjectCode + "'", null, dtSubject);
                    if (dtSubject.Rows.Count > 0)
                    {
                        Where += dtSubject.Rows[0][0].ToString();
                    }
                    DataTable dtChargeItem = new DataTable();
                    rc = DataSource.Query("select ParamValueName ChargeItemName from System_ParamValue  with (nolock) where ParamTypeID = '30350004' and ParamValue = '" + ChargeID + "'", null, dtChargeItem);
                    if (dtChargeItem.Rows.Count > 0)
                    {
                        Where += "[" + dtChargeItem.Rows[0][0].ToString() + "]";
                    }
                    BillQuery = " exec Charge_Bill_AddUsedDetail @BillType='" + BillType + "',@BillNum='" + BillNum + "',@BillCode='" + BillCode + "',@CustomerID='" + CustomerID + "'";
                    BillQuery += ",@HouseID=" + HouseID + ",@ChargeItemID=" + ChargeID + ",@ChargeID=" + ChargeID + ",@SubjectCode='" + SubjectCode + "'";
                    BillQuery += ",@Amount=1,@Price=" + OccurBalance + ",@BillFund=" + OccurBalance + ",@Content='" + Where + "',@Remark='" + Remark + "',@TotalRemark='" + Remark + "',@UserID=" + UserID;
                    BillQuery += ",@OpUserID=" + DealUserID + ",@OperatorDate='" + OperatorDate + "',@TableName='Wygl_Charge_ChargeDepositDetail',@BusinessID=@ID";
                    BillQuery += " EXEC Wygl_Charge_BillOperatorLog @BillNum='" + BillNum + "',@BillType='" + BillType + "',@BillCode='" + BillCode + "',@OpUserID=" + UserID + ",@OpDetail='押金收取' ";
                }
                BillQuery += "commit transaction \r\n";
                BillQuery += "return \r\n";
                BillQuery += "ERROR_HANDLER: \r\n";
                BillQuery += "\tROLLBACK TRANSACTION \r\n";
                rc = DataSource.Query(bankName + Query + BillQuery, null, dt);
                if (rc.Code <= 0)
                {
                    throw new Exception(rc.Summary);
                }
                if (dt != null && dt.Rows.Count > 0)
                {
                    if (COSystemLib.Base.PublicFuction.CNullToInt64(dt.Rows[0][0]) < 0)
                    {
                        throw new Exception("该操作将导致押金余额为负,不允许操作");
                    }
                }
            }
            catch (System.Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// 冲销押金
        /// </summary>
        /// <param name="RowID"></param>
        /// <param name="OpType"></param>
        /// <param name="UserID"></param>
        public void Cancel(string RowID,string OpType,string UserID)
        {
            // Hands the whole reversal to the Charge_Calc_ChargeDepositCancel procedure. RowID is
            // a detail ID; ToPreBalance passes the BusinessID of the detail it has just written.
            // OpType is sent as the two-character @BillFlag.
            ParameterList myParameterList = new ParameterList();
            myParameterList.addParameter("@RowID", SqlDbType.BigInt, 0, RowID);
            myParameterList.addParameter("@BillFlag", SqlDbType.VarChar, 2, OpType);
            myParameterList.addParameter("@UserID", SqlDbType.Int, 0, UserID);
            ReturnCode rc = DataSource.RunProc("Charge_Calc_ChargeDepositCancel", myParameterList);
            // Only negative codes fail here, while the query methods also reject 0. Known codes
            // map to fixed messages: -2 already handed over, -3 already written off, -4 later
            // operations exist, -5 later prepayment operations exist, -6 already transmitted, -7
            // refund under review, -562 no right to cancel another user's bill.
            if (rc.Code < 0)
            {
                if (rc.Code == -2)
                {
                    throw new Exception("已交账无法冲销！");
                }
                else if (rc.Code == -3)
                {
                    throw new Exception("已核销无法冲销！");
                }
                else if (rc.Code == -4)
                {
                    throw new Exception("这笔业务存在后续操作，无法冲销！");
                }
                else if (rc.Code == -5)
                {
                    throw new Exception("此业务对应的预收款业务后有预收款结转、预收款退款、预收款转出，必须先冲销对应的预收款后面的操作！");
                }
                else if (rc.Code == -6)
                {
                    throw new Exception("该明细已传输NC收款单，不允许冲销！");
                }
                else if (rc.Code == -7)
                {
                    throw new Exception("押金正在退款审核中，不允许冲销！");
                }
                else if (rc.Code == -562)
                {
                    throw new Exception("您的账号没有冲销他人票据的权限！");
                }
                else
                {
                    // Any other negative code falls back to the library's summary text.
                    throw new Exception(rc.Summary);
                }
            }
        }

        /// <summary>
        /// 修改账户余额
        /// </summary>
        /// <param name="RowID"></param>
        /// <param name="SquareTypeID"></param>
        /// <param name="SubjectCode"></param>
        /// <param name="OccurBalance"></param>
        /// <param name="UserID"></param>
        public void UpdateBalance(string RowID, string SquareTypeID, string SubjectCode, decimal OccurBalance, string BillType, string BillNum, string UserID, string OperatorDate, string Remark, string BillCode)
        {
            // Adjusts an existing account (RowID) by OccurBalance and writes one detail with the
            // real before and after balances. For 302002 the amount is negated before any SQL is
            // built, so the script always adds OccurBalance to Balance. The script returns the new
            // detail ID and the account's customer, house and charge IDs. Bill registration then
            // runs through stored procedures after the commit.
            ParameterList myParameterList = new ParameterList();
            ReturnCode rc = new ReturnCode();
            if (SubjectCode.Equals("302002"))//冲销转出，调整时金额要变负数，才能使余额增加
            {
                // Negating here means both the detail's OccurBalance and the bill amounts below
                // carry the signed value, for example -300 for an input of 300.
                OccurBalance = OccurBalance * -1;
            }
            try
            {
                //调用代码
                string Query = " begin transaction " +
                "--前余额\r\n" +
                "declare @DailyClosingHour int --日结时间 \r\n" +
                "declare @DailyClosingDay varchar(10) --日结日期 \r\n" +
                "select @DailyClosingHour = ParamValue from System_ParamValue with (nolock)  where ParamTypeID='10000000' and paramValueID = '91' \r\n" +
                "if (@DailyClosingHour = 0 or @DailyClosingHour is null or @DailyClosingHour > 24 or @DailyClosingHour < 0) \r\n" +
                "begin \r\n" +
                "     set @DailyClosingHour = 24 \r\n" +
                "end \r\n" +
                "if(convert(int,convert(varchar(2),getdate(),114)) < @DailyClosingHour) \r\n" +
                "begin \r\n" +
                "     set @DailyClosingDay = convert(varchar(10),'" + OperatorDate + "',120) \r\n" +
                "end \r\n" +
                "else \r\n" +
                "begin \r\n" +
                "     set @DailyClosingDay = convert(varchar(10),dateadd(d,1,convert(datetime,'" + OperatorDate + "')),120) \r\n" +
                "end \r\n" +
                "declare @BeforeBalance decimal(9,2)\r\n" +
                "declare @CustomerID bigint\r\n" +
                "declare @HouseID bigint\r\n" +
                "declare @ChargeID int ,@BusinessID bigint \r\n" +
                "select @HouseID = HouseID,@CustomerID = CustomerID, @ChargeID = ChargeID, @BeforeBalance = Balance from Wygl_Charge_ChargeDeposit with (nolock)  where ID = " + RowID + "\r\n";
                if (SubjectCode.Equals("302002"))
                {
                    // Pre-check for 302002 before the update. The negated amount is pasted
                    // straight after 'Balance', so an input of 300 becomes 'Balance-300<0'. With a
                    // Balance of 200, the script rolls back and returns the all -1 row.
                    Query = Query + "IF EXISTS(SELECT 1 FROM Wygl_Charge_ChargeDeposit  with (nolock) WHERE ID = " + RowID + " AND Balance" + OccurBalance + "<0)\r\n" +
                    "BEGIN\r\n" +
                    "    ROLLBACK TRANSACTION\r\n" +
                    "    select -1 BusinessID,-1 CustomerID,-1 HouseID,-1 ChargeID\r\n" +
                    "    RETURN\r\n" +
                    "END\r\n";
                }
                // Adds the signed amount in place, then reads the new Balance into @AfterBalance.
                // @BeforeBalance was taken before the update, so a Balance of 1000 with input 300
                // under 302002 records 1000, -300, 700. decimal(9,2) holds at most 9999999.99.
                Query = Query + "--更新\r\n" +
                "update Wygl_Charge_ChargeDeposit set Balance = Balance + " + OccurBalance + " where ID =" + RowID + "\r\n" +
                " if @@error <> 0 goto ERROR_HANDLER \r\n" +
                "--后余额\r\n" +
                "declare @AfterBalance decimal(9,2)\r\n" +
                "select @AfterBalance = Balance from Wygl_Charge_ChargeDeposit with (nolock)  where ID = " + RowID + "\r\n" +
                "insert into Wygl_Charge_ChargeDepositDetail (CustomerID, ChargeID, SubjectCode, SquareTypeID,OperatorDate, BeforeBalance, OccurBalance, AfterBalance, UserID, MainID,DailyClosingDay,Remark,BillNum,BillType,BillCode)\r\n" +
                "values (@CustomerID, @ChargeID, '" + SubjectCode + "', '" + SquareTypeID + "','" + OperatorDate + "', @BeforeBalance, " + OccurBalance + ", @AfterBalance, " + UserID + "," + RowID + ",@DailyClosingDay,'" + SqlText(Remark) + "', '" + SqlText(BillNum) + "', '" + BillType + "', '" + SqlText(BillCode) + "')\r\n" + 
                " if @@error <> 0 goto ERROR_HANDLER \r\n" +
                " select @BusinessID = SCOPE_IDENTITY() \r\n" +
                "declare @AddSum decimal(9,2)\r\n" +
                "declare @SubtractSum decimal(9,2)\r\n" +
                "select @AddSum = isnull(sum(OccurBalance),0) from Wygl_Charge_ChargeDepositDetail  with (nolock) where MainID = " + RowID + " and SubjectCode in('302000','302100','300140') and isnull(IsCanceled,0) <> 1 and IsEnterAccount = 1\r\n" +
                "select @SubtractSum = isnull(sum(OccurBalance),0) from Wygl_Charge_ChargeDepositDetail  with (nolock) where MainID = " + RowID + " and SubjectCode not in('302000','302100','300140') and isnull(IsCanceled,0) <> 1 and IsEnterAccount = 1\r\n" +
                "update Wygl_Charge_ChargeDeposit set AddSum = @AddSum, SubtractSum = @SubtractSum where ID = " + RowID + "\r\n" +
                " if @@error <> 0 goto ERROR_HANDLER \r\n";
                // The outgoing code 302002 sets SubtractDate and any other code sets AddDate, both
                // with the caller's OperatorDate text.
                if (SubjectCode.Equals("302002"))
                {
                    Query = Query + "update Wygl_Charge_ChargeDeposit set SubtractDate = '" + OperatorDate + "' where ID = " + RowID + "\r\n";
                    Query += " if @@error <> 0 goto ERROR_HANDLER \r\n";
                }
                else
                {
                    Query = Query + "update Wygl_Charge_ChargeDeposit set AddDate = '" + OperatorDate + "' where ID = " + RowID + "\r\n";
                    Query += " if @@error <> 0 goto ERROR_HANDLER \r\n";
                }

                // Second guard, after the update, for any negative amount: a Balance left below
                // zero rolls back and returns the -1 row. This also covers codes other than
                // 302002.
                Query += " if (" + OccurBalance + "<0) and exists(select 1 from Wygl_Charge_ChargeDeposit with(nolock) where ID = " + RowID + " and Balance<0 )" +
                    "\r\n\tbegin\r\n" +
                    " ROLLBACK TRANSACTION \r\n" +
                    " select -1 BusinessID,-1 CustomerID,-1 HouseID,-1 ChargeID  \r\n" +
                    " return \r\n\tend\r\n";
                // Success row: BusinessID is the new detail ID, read by position as the first
                // column below. CustomerID, HouseID and ChargeID come from the account row.
                Query += "  select @BusinessID BusinessID,@CustomerID CustomerID,@HouseID HouseID,@ChargeID ChargeID \r\n";
                Query += " commit transaction";
                Query += " return ";
                Query += " ERROR_HANDLER:";
                Query += "\tROLLBACK TRANSACTION ";
                DataTable dt = new DataTable();
                string BusinessID = "0";
                string ChargeID = "0";
                string HouseID = "0";
                // Runs the whole adjustment as one batch. A return code of zero or below throws
                // before any bill work starts.
                rc = DataSource.Query(Query, null, dt);
                if (rc.Code <= 0)
                {
                    throw new Exception(rc.Summary);
                }
                if (dt != null && dt.Rows.Count > 0)
                {
                    // The -1 row from either guard is caught here, before the result values are
                    // copied.
                    if (COSystemLib.Base.PublicFuction.CNullToInt64(dt.Rows[0][0]) < 0)
                    {
                        throw new Exception("该操作将导致押金余额为负,不允许操作");
                    }
                    BusinessID = dt.Rows[0][0].ToString();
                    // Sets the instance field CustomerID from the account, so later calls on this
                    // instance refer to the account's customer.
                    CustomerID = dt.Rows[0]["CustomerID"].ToString();
                    ChargeID = dt.Rows[0]["ChargeID"].ToString();
                    HouseID = dt.Rows[0]["HouseID"].ToString();
                }

                //更新选中的票据信息
                if (BillType.Length > 0 && BillNum.Length > 0)
                {
                    //添加票据明细ID
                    string Where = string.Empty;
                    DataTable dtSubject = new DataTable();
                    rc = DataSource.Query("select SubjectName from Wygl_Charge_SysSubject  with (nolock) where SubjectCode = '" + SubjectCode + "'", null, dtSubject);
                    if (dtSubject.Rows.Count > 0)
                    {
                        Where += dtSubject.Rows[0][0].ToString();
                    }
                    DataTable dtChargeItem = new DataTable();
                    rc = DataSource.Query("select ParamValueName ChargeItemName from System_ParamValue  with (nolock) where ParamTypeID = '30350004' and ParamValue = '" + ChargeID + "'", null, dtChargeItem);
                    if (dtChargeItem.Rows.Count > 0)
                    {
                        Where += "[" + dtChargeItem.Rows[0][0].ToString() + "]";
                    }

                    // Bill registration runs after the commit as separate procedure calls. A
                    // failure here throws but leaves the balance change in place. @ChargeID is
                    // always '0' and @ChargeItemID takes the account's ChargeID.
                    myParameterList = new ParameterList();
                    myParameterList.addParameter("@BillType", SqlDbType.VarChar, 20, BillType);
                    myParameterList.addParameter("@BillNum", SqlDbType.VarChar, 20, BillNum);
                    myParameterList.addParameter("@BillCode", SqlDbType.VarChar, 50, BillCode);
                    myParameterList.addParameter("@CustomerID", SqlDbType.BigInt, 0, CustomerID);
                    myParameterList.addParameter("@HouseID", SqlDbType.BigInt, 0, HouseID);
                    myParameterList.addParameter("@ChargeItemID", SqlDbType.BigInt, 0, ChargeID);
                    myParameterList.addParameter("@ChargeID", SqlDbType.BigInt, 0, "0");
                    myParameterList.addParameter("@SubjectCode", SqlDbType.VarChar, 20, SubjectCode);
                    myParameterList.addParameter("@Amount", SqlDbType.Decimal, 0, 1);
                    myParameterList.addParameter("@Price", SqlDbType.Decimal, 0, OccurBalance);
                    myParameterList.addParameter("@BillFund", SqlDbType.Decimal, 0, OccurBalance);
                    myParameterList.addParameter("@Content", SqlDbType.VarChar, 200, Where);
                    myParameterList.addParameter("@Remark", SqlDbType.VarChar, 200, Remark);
                    myParameterList.addParameter("@UserID", SqlDbType.Int, 0, UserID);
                    // OperatorDate must be empty or at least ten characters long. A shorter
                    // non-empty value makes Substring throw ArgumentOutOfRangeException after the
                    // balance has already been committed.
                    myParameterList.addParameter("@OperatorDate", SqlDbType.VarChar, 10, OperatorDate == "" ? "" : OperatorDate.Substring(0, 10));
                    myParameterList.addParameter("@TableName", SqlDbType.VarChar, 50, "Wygl_Charge_ChargeDepositDetail");
                    myParameterList.addParameter("@BusinessID", SqlDbType.Int, 0, BusinessID);
                    // @BusinessID is bound as Int while the detail ID is a bigint identity. IDs
                    // above Int32's range cannot be passed as Int.
                    rc = DataSource.RunProc("Charge_Bill_AddUsedDetail", myParameterList);

                    if (rc.Code < 0)
                    {
                        throw new Exception(rc.Summary);
                    }
                    ParameterList billPara = new ParameterList();
                    billPara.addParameter("@BillNum", SqlDbType.VarChar, 20, BillNum);
                    billPara.addParameter("@BillType", SqlDbType.VarChar, 20, BillType);
                    billPara.addParameter("@BillCode", SqlDbType.VarChar, 50, BillCode);
                    billPara.addParameter("@OpUserID", SqlDbType.Int, 0, UserID);
                    billPara.addParameter("@OpDetail", SqlDbType.VarChar, 200, "修改押金收取金额");
                    // Logs the bill operation with a fixed description. A negative code throws
                    // after the bill detail has already been added.
                    rc = DataSource.RunProc("Wygl_Charge_BillOperatorLog", billPara);
                    if (rc.Code < 0)
                    {
                        throw new Exception(rc.Summary);
                    }
                }
            }
            catch (System.Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// 修改账户余额
        /// </summary>
        /// <param name="RowID">押金账户ID</param>
        public void UpdateBalance(string RowID, string SquareTypeID, string SubjectCode, decimal OccurBalance, string BillType, string BillNum, string UserID, string OperatorDate, string Remark, string BillCode,string PayBankNo,long customerID,int isCharge,long ChargePosID,string FinanceShareNo,string CnapsCode="",string PayBankName="",string AccountName="",long FileID=0)
        {
            // Forwards with RefundCause 0; every other argument passes through unchanged.
            UpdateBalance(RowID, SquareTypeID, SubjectCode, OccurBalance, BillType, BillNum, UserID, OperatorDate, Remark, BillCode, PayBankNo, customerID, isCharge, ChargePosID, FinanceShareNo,0,CnapsCode,PayBankName,AccountName,FileID);
        }

        public void UpdateBalance(string RowID, string SquareTypeID, string SubjectCode, decimal OccurBalance, string BillType, string BillNum, string UserID, string OperatorDate, string Remark, string BillCode, string PayBankNo, long customerID, int isCharge, long ChargePosID, string FinanceShareNo, int RefundCause, string CnapsCode = "", string PayBankName = "", string AccountName = "", long FileID = 0)
        {
            ParameterList myParameterList = new ParameterList();
            ReturnCode rc = new ReturnCode();
            // Both 302002 and 302101 are negated here, one more code than the short overload
            // negates. Every later branch that tests these two codes relies on that sign.
            if (SubjectCode.Equals("302002") || SubjectCode.Equals("302101"))//冲销转出和押金退款，调整时金额要变负数，才能使余额增加
            {
                OccurBalance = OccurBalance * -1;
            }
            try
            {
                //调用代码
                string Query = " begin transaction " +
                "--前余额\r\n" +
                "declare @DailyClosingHour int --日结时间 \r\n" +
                "declare @DailyClosingDay varchar(10) --日结日期 \r\n" +
                "select @DailyClosingHour = ParamValue from System_ParamValue  with (nolock)  where ParamTypeID='10000000' and paramValueID = '91' \r\n" +
                "if (@DailyClosingHour = 0 or @DailyClosingHour is null or @DailyClosingHour > 24 or @DailyClosingHour < 0) \r\n" +
                "begin \r\n" +
                "     set @DailyClosingHour = 24 \r\n" +
                "end \r\n" +
                "if(convert(int,convert(varchar(2),getdate(),114)) < @DailyClosingHour) \r\n" +
                "begin \r\n" +
                "     set @DailyClosingDay = convert(varchar(10),'" + OperatorDate + "',120) \r\n" +
                "end \r\n" +
                "else \r\n" +
                "begin \r\n" +
                "     set @DailyClosingDay = convert(varchar(10),dateadd(d,1,convert(datetime,'" + OperatorDate + "')),120) \r\n" +
                "end \r\n" +
                "declare @BeforeBalance decimal(9,2)\r\n" +
                "declare @CustomerID bigint\r\n" +
                "declare @CustomerID2 bigint\r\n" +
                "declare @HouseID bigint\r\n" +
                "declare @ChargeID int ,@BusinessID bigint \r\n" +
                "select @HouseID = HouseID,@CustomerID = CustomerID,@CustomerID2=CustomerID, @ChargeID = ChargeID, @BeforeBalance = Balance from Wygl_Charge_ChargeDeposit  with (nolock)  where ID = " + RowID + "\r\n";

                // Same bill numbering as in AddBalance, except that the house is read from the
                // account row RowID ({3}). UserID is {2}, BillType {0} and BillNum {1}. Lines end
                // in a bare carriage return, which T-SQL reads as whitespace.
                string BillNumQuery =
"\r    declare @HouseID bigint\r" +
"    select @HouseID = HouseID from Wygl_Charge_ChargeDeposit with(nolock) where ID = {3}\r" +
"    declare @oldBillNum varchar(500)\r" +
"    set @oldBillNum='{1}'\r" +
"if exists(select 1 from Bill_BillBookSerailRule with(nolock) where BillType='{0}' and ZDGR>0)\r" +
"begin\r" +
"    declare @nBillNum varchar(500)\r" +
"\tset @nBillNum=''\r" +
"\tif exists(select top 1 1 from System_Company with(nolock) where CompanyID=233)\r" +
"\tbegin\r" +
"\t\tif(isnull(@oldBillNum,'')='')\r" +
"\t\tbegin\r" +
"\t\t\tdeclare @nResID varchar(200)\r" +
"\t\t\tdeclare @nPrecinctID bigint\r" +
"\t\t\t\r" +
"\t\t\tselect @nResID=b.ResID,@nPrecinctID=a.PrecinctID from Crm_HouseInfo a with(nolock)\r" +
"\t\t\tinner join Crm_HouseInfo b with(nolock) on a.PrecinctID=b.ID and a.ID=@HouseID\r" +
"\t\t\tdeclare @BMaxNum varchar(100)\r" +
"\t\t\tdeclare @nOperatorDate varchar(10)\r" +
"\t\t\tset @nOperatorDate=convert(varchar(10),getdate(),120)\r" +
"\t\t\tselect @BMaxNum=MAX(FromNum) from Bill_BillInfoDetail with(nolock) where FromNum like ''+@nResID+REPLACE(@nOperatorDate,'-','')+'%'\r" +
"\t\t\tset @BMaxNum=isnull(@BMaxNum,'')\r" +
"\t\t\tdeclare @BCount int\r" +
"\t\t\tset @BCount=convert(int,REPLACE(@BMaxNum,@nResID+REPLACE(@nOperatorDate,'-',''),''))+1\t\r" +
"\t\t\t\r" +
"\t\t\tset @nBillNum=@nResID+REPLACE(@nOperatorDate,'-','')+replace(str(@BCount,4,0),' ','0')\r" +
"            if(@nBillNum<>'')\r" +
"\t\t\t    set @oldBillNum=@nBillNum\r" +
"\t\tend\r" +
"\tend\r" +
"\tIF NOT EXISTS(SELECT 1 FROM dbo.Bill_BillUsed with(nolock) WHERE  BillType='{0}' and BillNum=@oldBillNum  )\r" +
"\tbegin\r" +
"\t\texec Wygl_APP_Bill_BuyAuto @BillNum=@oldBillNum,@BillCode='',@BillType='{0}',@UserID={2},@PrecinctID=@nPrecinctID,@IsZDGR=1\r" +
"\tend\r" +
"end \r\n" +
"select @oldBillNum BillNum\r\n";
                // The values are pasted as raw text. A quote in BillNum would break this separate
                // batch before SqlText is applied further down.
                BillNumQuery = string.Format(BillNumQuery, BillType, BillNum, UserID, RowID);
                string billnum = "";
                System.Data.DataTable dt1 = new System.Data.DataTable();
                // Runs alone, before the adjustment script, and its return code is not checked. A
                // non-empty selected number replaces BillNum for the detail and the bill calls.
                DataSource.Query(BillNumQuery, null, dt1);
                if (dt1 != null && dt1.Rows.Count > 0)
                {
                    billnum = COSystemLib.Base.PublicFuction.CNullToStr(dt1.Rows[0][0]);
                    if (billnum != "")
                    {
                        BillNum = billnum;
                    }
                }

                // @CustomerID2 starts as the account's customer, and a positive customerID
                // overrides it. It is written as PurveyCompanyID, while the detail's CustomerID
                // stays the account's customer.
                if (customerID>0)
                {
                    Query += " select @CustomerID2 = "+customerID+"\r\n";
                } 
                if (SubjectCode.Equals("302002") || SubjectCode.Equals("302101"))
                {
                    // Pre-check for the outgoing codes. With the amount already negated, an input
                    // of 300 gives 'Balance+-300<0', which rolls back whenever Balance is under
                    // 300.
                    Query = Query + "IF EXISTS(SELECT 1 FROM Wygl_Charge_ChargeDeposit   with (nolock) WHERE ID = " + RowID + " AND Balance+" + OccurBalance + "<0)\r\n" +
                    "BEGIN\r\n" +
                    "    ROLLBACK TRANSACTION\r\n" +
                    "    select -1 BusinessID,-1 CustomerID,-1 HouseID,-1 ChargeID\r\n" +
                    "    RETURN\r\n" +
                    "END\r\n";
                }
                // @payBankName is looked up in parameter type 25051530 by matching ParamText to
                // PayBankNo. A non-empty PayBankName replaces it. With no match and no PayBankName
                // it stays NULL, because isnull only applies when a row is found.
                Query = Query + "--更新\r\n" +
              "update Wygl_Charge_ChargeDeposit set Balance = Balance + " + OccurBalance + " where ID =" + RowID + "\r\n" +
              " if @@error <> 0 goto ERROR_HANDLER \r\n" +
              "--后余额\r\n" +
              "declare @AfterBalance decimal(9,2)\r\n" +
              "select @AfterBalance = Balance from Wygl_Charge_ChargeDeposit   with (nolock) where ID = " + RowID + "\r\n" +
              "declare @payBankName varchar(500)\r\n"+
              "select @payBankName=isnull(ParamValueName,'') from System_ParamValue  with (nolock)  where ParamTypeID=25051530 and CONVERT(varchar(200),ParamText)='" + SqlText(PayBankNo) + "'\r\n"+
              "if('" + SqlText(PayBankName) + "'!='') \r\nBEGIN\r\n    SET @payBankName='" + SqlText(PayBankName) + "' \r\nEND\r\n"+
                "insert into Wygl_Charge_ChargeDepositDetail (CustomerID, ChargeID, SubjectCode, SquareTypeID,OperatorDate, BeforeBalance, OccurBalance, AfterBalance, UserID, MainID,DailyClosingDay,Remark,BillNum,BillType,BillCode,PayBankNo,IsCharge,PurveyCompanyID,PayBankName,ChargePosID,FinanceShareNo,CnapsCode,AccountName,FileID,RefundCause)\r\n" +
              "values (@CustomerID, @ChargeID, '" + SubjectCode + "', '" + SquareTypeID + "','" + OperatorDate + "', @BeforeBalance, " + OccurBalance + ", @AfterBalance, " + UserID + "," + RowID + ",@DailyClosingDay,'" + SqlText(Remark) + "', '" + SqlText(BillNum) + "', '" + BillType + "', '" + SqlText(BillCode) + "','" + SqlText(PayBankNo) + "'," + COSystemLib.Base.PublicFuction.CNullToInt(isCharge) + ",@CustomerID2,@payBankName," + ChargePosID + ",'" + SqlText(FinanceShareNo) + "','" + SqlText(CnapsCode) + "','" + SqlText(AccountName) + "'," + FileID + "," + RefundCause + ")\r\n" +
              " if @@error <> 0 goto ERROR_HANDLER \r\n" +
              " select @BusinessID = SCOPE_IDENTITY() \r\n" +
              "declare @AddSum decimal(9,2)\r\n" +
              "declare @SubtractSum decimal(9,2)\r\n" +
                "select @AddSum = isnull(sum(OccurBalance),0) from Wygl_Charge_ChargeDepositDetail  with (nolock)  where MainID = " + RowID + " and SubjectCode in('302000','302100','300140') and isnull(IsCanceled,0) <> 1 and IsEnterAccount = 1\r\n" +
                "select @SubtractSum = isnull(sum(OccurBalance),0) from Wygl_Charge_ChargeDepositDetail  with (nolock)  where MainID = " + RowID + " and SubjectCode not in('302000','302100','300140') and isnull(IsCanceled,0) <> 1 and IsEnterAccount = 1\r\n" +
                "update Wygl_Charge_ChargeDeposit set AddSum = @AddSum, SubtractSum = @SubtractSum where ID = " + RowID + "\r\n" +
                " if @@error <> 0 goto ERROR_HANDLER \r\n";
                // 302002 and 302101 set SubtractDate; all other codes set AddDate.
                if (SubjectCode.Equals("302002") || SubjectCode.Equals("302101"))
                {
                    Query = Query + "update Wygl_Charge_ChargeDeposit set SubtractDate = '" + OperatorDate + "' where ID = " + RowID + "\r\n";
                    Query += " if @@error <> 0 goto ERROR_HANDLER \r\n";
                }
                else
                {
                    Query = Query + "update Wygl_Charge_ChargeDeposit set AddDate = '" + OperatorDate + "' where ID = " + RowID + "\r\n";
                    Query += " if @@error <> 0 goto ERROR_HANDLER \r\n";
                }

                // Post-update guard for any negative amount. It returns the same -1 row that the
                // C# check turns into the negative-balance exception.
                Query += " if (" + OccurBalance + "<0) and exists(select 1 from Wygl_Charge_ChargeDeposit with(nolock) where ID = " + RowID + " and Balance<0 )" +
                    "\r\n\tbegin\r\n" +
                    " ROLLBACK TRANSACTION \r\n" +
                    " select -1 BusinessID,-1 CustomerID,-1 HouseID,-1 ChargeID  \r\n" +
                    " return \r\n\tend\r\n";
                Query += "  select @BusinessID BusinessID,@CustomerID CustomerID,@HouseID HouseID,@ChargeID ChargeID \r\n";
                Query += " commit transaction";
                Query += " return ";
                Query += " ERROR_HANDLER:";
                Query += "\tROLLBACK TRANSACTION ";
                DataTable dt = new DataTable();
                string BusinessID = "0";
                string ChargeID = "0";
                string HouseID = "0";
                rc = DataSource.Query(Query, null, dt);
                if (rc.Code <= 0)
                {
                    throw new Exception(rc.Summary);
                }
                if (dt != null && dt.Rows.Count > 0)
                {
                    if (COSystemLib.Base.PublicFuction.CNullToInt64(dt.Rows[0][0]) < 0)
                    {
                        throw new Exception("该操作将导致押金余额为负,不允许操作");
                    }
                    // The first column is the new detail ID. The field CustomerID is overwritten
                    // with the account's customer, which the bill registration below also uses.
                    BusinessID = dt.Rows[0][0].ToString();
                    CustomerID = dt.Rows[0]["CustomerID"].ToString();
                    ChargeID = dt.Rows[0]["ChargeID"].ToString();
                    HouseID = dt.Rows[0]["HouseID"].ToString();
                }

                //更新选中的票据信息
                if (BillType.Length > 0 && BillNum.Length > 0)
                {
                    //添加票据明细ID
                    string Where = string.Empty;
                    DataTable dtSubject = new DataTable();
                    rc = DataSource.Query("select SubjectName from Wygl_Charge_SysSubject  with (nolock) where SubjectCode = '" + SubjectCode + "'", null, dtSubject);
                    if (dtSubject.Rows.Count > 0)
                    {
                        Where += dtSubject.Rows[0][0].ToString();
                    }
                    DataTable dtChargeItem = new DataTable();
                    rc = DataSource.Query("select ParamValueName ChargeItemName from System_ParamValue  with (nolock) where ParamTypeID = '30350004' and ParamValue = '" + ChargeID + "'", null, dtChargeItem);
                    if (dtChargeItem.Rows.Count > 0)
                    {
                        Where += "[" + dtChargeItem.Rows[0][0].ToString() + "]";
                    }
                    // Same post-commit bill registration and log as the short overload. An
                    // exception here leaves the committed adjustment, and any bill bought by the
                    // numbering step, in place.
                    myParameterList = new ParameterList();
                    myParameterList.addParameter("@BillType", SqlDbType.VarChar, 20, BillType);
                    myParameterList.addParameter("@BillNum", SqlDbType.VarChar, 20, BillNum);
                    myParameterList.addParameter("@BillCode", SqlDbType.VarChar, 50, BillCode);
                    myParameterList.addParameter("@CustomerID", SqlDbType.BigInt, 0, CustomerID);
                    myParameterList.addParameter("@HouseID", SqlDbType.BigInt, 0, HouseID);
                    myParameterList.addParameter("@ChargeItemID", SqlDbType.BigInt, 0, ChargeID);
                    myParameterList.addParameter("@ChargeID", SqlDbType.BigInt, 0, "0");
                    myParameterList.addParameter("@SubjectCode", SqlDbType.VarChar, 20, SubjectCode);
                    myParameterList.addParameter("@Amount", SqlDbType.Decimal, 0, 1);
                    myParameterList.addParameter("@Price", SqlDbType.Decimal, 0, OccurBalance);
                    myParameterList.addParameter("@BillFund", SqlDbType.Decimal, 0, OccurBalance);
                    myParameterList.addParameter("@Content", SqlDbType.VarChar, 200, Where);
                    myParameterList.addParameter("@Remark", SqlDbType.VarChar, 200, Remark);
                    myParameterList.addParameter("@UserID", SqlDbType.Int, 0, UserID);
                    myParameterList.addParameter("@OperatorDate", SqlDbType.VarChar, 10, OperatorDate == "" ? "" : OperatorDate.Substring(0, 10));
                    myParameterList.addParameter("@TableName", SqlDbType.VarChar, 50, "Wygl_Charge_ChargeDepositDetail");
                    myParameterList.addParameter("@BusinessID", SqlDbType.Int, 0, BusinessID);
                    rc = DataSource.RunProc("Charge_Bill_AddUsedDetail", myParameterList);

                    if (rc.Code < 0)
                    {
                        throw new Exception(rc.Summary);
                    }
                    ParameterList billPara = new ParameterList();
                    billPara.addParameter("@BillNum", SqlDbType.VarChar, 20, BillNum);
                    billPara.addParameter("@BillType", SqlDbType.VarChar, 20, BillType);
                    billPara.addParameter("@BillCode", SqlDbType.VarChar, 50, BillCode);
                    billPara.addParameter("@OpUserID", SqlDbType.Int, 0, UserID);
                    billPara.addParameter("@OpDetail", SqlDbType.VarChar, 200, "修改押金收取金额");
                    rc = DataSource.RunProc("Wygl_Charge_BillOperatorLog", billPara);
                    if (rc.Code < 0)
                    {
                        throw new Exception(rc.Summary);
                    }
                }
            }
            catch (System.Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }


        /// <summary>
        /// 修改账户余额(公共)
        /// </summary>
        /// <param name="RowID">押金账户ID</param>
        public void UpdateBalanceOdd(string RowID, string SquareTypeID, string SubjectCode, decimal OccurBalance, string BillType, string BillNum, string UserID, string OperatorDate, string Remark, string BillCode, string PayBankNo, long customerID, int isCharge)
        {
            // Adjustment for ChargeType 1 accounts. The detail copies the account's DepartmentID,
            // uses HouseID -1 and ChargeType 1, and takes the bank name only from the PayBankNo
            // lookup. There is no bill-number generation and no FinanceShareNo, channel or refund
            // data.
            ParameterList myParameterList = new ParameterList();
            ReturnCode rc = new ReturnCode();
            if (SubjectCode.Equals("302002") || SubjectCode.Equals("302101"))//冲销转出和押金退款，调整时金额要变负数，才能使余额增加
            {
                OccurBalance = OccurBalance * -1;
            }
            try
            {
                //调用代码
                string Query = " begin transaction " +
                "--前余额\r\n" +
                "declare @DailyClosingHour int --日结时间 \r\n" +
                "declare @DailyClosingDay varchar(10) --日结日期 \r\n" +
                "select @DailyClosingHour = ParamValue from System_ParamValue with (nolock)  where ParamTypeID='10000000' and paramValueID = '91' \r\n" +
                "if (@DailyClosingHour = 0 or @DailyClosingHour is null or @DailyClosingHour > 24 or @DailyClosingHour < 0) \r\n" +
                "begin \r\n" +
                "     set @DailyClosingHour = 24 \r\n" +
                "end \r\n" +
                "if(convert(int,convert(varchar(2),getdate(),114)) < @DailyClosingHour) \r\n" +
                "begin \r\n" +
                "     set @DailyClosingDay = convert(varchar(10),'" + OperatorDate + "',120) \r\n" +
                "end \r\n" +
                "else \r\n" +
                "begin \r\n" +
                "     set @DailyClosingDay = convert(varchar(10),dateadd(d,1,convert(datetime,'" + OperatorDate + "')),120) \r\n" +
                "end \r\n" +
                "declare @BeforeBalance decimal(9,2)\r\n" +
                "declare @CustomerID bigint\r\n" +
                "declare @CustomerID2 bigint\r\n" +
                "declare @HouseID bigint\r\n" +
                "declare @ChargeID int ,@BusinessID bigint \r\n" +
                "declare @DepartmentID bigint \r\n" +
                "select @HouseID = HouseID,@DepartmentID=DepartmentID,@CustomerID = CustomerID,@CustomerID2=CustomerID, @ChargeID = ChargeID, @BeforeBalance = Balance from Wygl_Charge_ChargeDeposit with (nolock)  where ID = " + RowID + "\r\n";
                if (customerID > 0)
                {
                    // A positive customerID replaces the account's customer only in @CustomerID2,
                    // which is stored as PurveyCompanyID.
                    Query += " select @CustomerID2 = " + customerID + "\r\n";
                }

                if (SubjectCode.Equals("302002") || SubjectCode.Equals("302101"))
                {
                    Query = Query + "IF EXISTS(SELECT 1 FROM Wygl_Charge_ChargeDeposit with (nolock)  WHERE ID = " + RowID + " AND Balance+" + OccurBalance + "<0)\r\n" +
                    "BEGIN\r\n" +
                    "    ROLLBACK TRANSACTION\r\n" +
                    "    select -1 BusinessID,-1 CustomerID,-1 HouseID,-1 ChargeID\r\n" +
                    "    RETURN\r\n" +
                    "END\r\n";
                }
                // Same balance update, after-balance read, bank-name lookup and sum recomputation
                // as the full UpdateBalance. The detail row writes HouseID -1 and ChargeType 1
                // explicitly and takes DepartmentID from the account.
                Query = Query + "--更新\r\n" +
              "update Wygl_Charge_ChargeDeposit set Balance = Balance + " + OccurBalance + " where ID =" + RowID + "\r\n" +
              " if @@error <> 0 goto ERROR_HANDLER \r\n" +
              "--后余额\r\n" +
              "declare @AfterBalance decimal(9,2)\r\n" +
              "select @AfterBalance = Balance from Wygl_Charge_ChargeDeposit with (nolock)  where ID = " + RowID + "\r\n" +
              "declare @payBankName varchar(500)\r\n" +
              "select @payBankName=isnull(ParamValueName,'') from System_ParamValue with (nolock)  where ParamTypeID=25051530 and CONVERT(varchar(200),ParamText)='" + SqlText(PayBankNo) + "'" +
                "insert into Wygl_Charge_ChargeDepositDetail (HouseID,ChargeType,DepartmentID,CustomerID, ChargeID, SubjectCode, SquareTypeID,OperatorDate, BeforeBalance, OccurBalance, AfterBalance, UserID, MainID,DailyClosingDay,Remark,BillNum,BillType,BillCode,PayBankNo,IsCharge,PurveyCompanyID,PayBankName)\r\n" +
                "values (-1,1,@DepartmentID,@CustomerID, @ChargeID, '" + SubjectCode + "', '" + SquareTypeID + "','" + OperatorDate + "', @BeforeBalance, " + OccurBalance + ", @AfterBalance, " + UserID + "," + RowID + ",@DailyClosingDay,'" + SqlText(Remark) + "', '" + SqlText(BillNum) + "', '" + BillType + "', '" + SqlText(BillCode) + "','" + SqlText(PayBankNo) + "'," + COSystemLib.Base.PublicFuction.CNullToInt(isCharge) + ",@CustomerID2,@payBankName)\r\n" +
              " if @@error <> 0 goto ERROR_HANDLER \r\n" +
              " select @BusinessID = SCOPE_IDENTITY() \r\n" +
              "declare @AddSum decimal(9,2)\r\n" +
              "declare @SubtractSum decimal(9,2)\r\n" +
                "select @AddSum = isnull(sum(OccurBalance),0) from Wygl_Charge_ChargeDepositDetail  with (nolock) where MainID = " + RowID + " and SubjectCode in('302000','302100','300140') and isnull(IsCanceled,0) <> 1 and IsEnterAccount = 1\r\n" +
                "select @SubtractSum = isnull(sum(OccurBalance),0) from Wygl_Charge_ChargeDepositDetail  with (nolock) where MainID = " + RowID + " and SubjectCode not in('302000','302100','300140') and isnull(IsCanceled,0) <> 1 and IsEnterAccount = 1\r\n" +
                "update Wygl_Charge_ChargeDeposit set AddSum = @AddSum, SubtractSum = @SubtractSum where ID = " + RowID + "\r\n" +
                " if @@error <> 0 goto ERROR_HANDLER \r\n";
                if (SubjectCode.Equals("302002") || SubjectCode.Equals("302101"))
                {
                    Query = Query + "update Wygl_Charge_ChargeDeposit set SubtractDate = '" + OperatorDate + "' where ID = " + RowID + "\r\n";
                    Query += " if @@error <> 0 goto ERROR_HANDLER \r\n";
                }
                else
                {
                    Query = Query + "update Wygl_Charge_ChargeDeposit set AddDate = '" + OperatorDate + "' where ID = " + RowID + "\r\n";
                    Query += " if @@error <> 0 goto ERROR_HANDLER \r\n";
                }

                Query += " if (" + OccurBalance + "<0) and exists(select 1 from Wygl_Charge_ChargeDeposit with(nolock) where ID = " + RowID + " and Balance<0 )" +
                    "\r\n\tbegin\r\n" +
                    " ROLLBACK TRANSACTION \r\n" +
                    " select -1 BusinessID,-1 CustomerID,-1 HouseID,-1 ChargeID  \r\n" +
                    " return \r\n\tend\r\n";
                Query += "  select @BusinessID BusinessID,@CustomerID CustomerID,@HouseID HouseID,@ChargeID ChargeID \r\n";
                Query += " commit transaction";
                Query += " return ";
                Query += " ERROR_HANDLER:";
                Query += "\tROLLBACK TRANSACTION ";
                DataTable dt = new DataTable();
                string BusinessID = "0";
                string ChargeID = "0";
                string HouseID = "0";
                rc = DataSource.Query(Query, null, dt);
                if (rc.Code <= 0)
                {
                    throw new Exception(rc.Summary);
                }
                if (dt != null && dt.Rows.Count > 0)
                {
                    // The -1 row from either guard throws before the result values are copied into
                    // BusinessID, CustomerID and the other variables.
                    if (COSystemLib.Base.PublicFuction.CNullToInt64(dt.Rows[0][0]) < 0)
                    {
                        throw new Exception("该操作将导致押金余额为负,不允许操作");
                    }
                    BusinessID = dt.Rows[0][0].ToString();
                    CustomerID = dt.Rows[0]["CustomerID"].ToString();
                    ChargeID = dt.Rows[0]["ChargeID"].ToString();
                    HouseID = dt.Rows[0]["HouseID"].ToString();
                }

                //更新选中的票据信息
                if (BillType.Length > 0 && BillNum.Length > 0)
                {
                    //添加票据明细ID
                    string Where = string.Empty;
                    DataTable dtSubject = new DataTable();
                    rc = DataSource.Query("select SubjectName from Wygl_Charge_SysSubject  with (nolock) where SubjectCode = '" + SubjectCode + "'", null, dtSubject);
                    if (dtSubject.Rows.Count > 0)
                    {
                        Where += dtSubject.Rows[0][0].ToString();
                    }
                    DataTable dtChargeItem = new DataTable();
                    rc = DataSource.Query("select ParamValueName ChargeItemName from System_ParamValue  with (nolock) where ParamTypeID = '30350004' and ParamValue = '" + ChargeID + "'", null, dtChargeItem);
                    if (dtChargeItem.Rows.Count > 0)
                    {
                        Where += "[" + dtChargeItem.Rows[0][0].ToString() + "]";
                    }
                    myParameterList = new ParameterList();
                    myParameterList.addParameter("@BillType", SqlDbType.VarChar, 20, BillType);
                    myParameterList.addParameter("@BillNum", SqlDbType.VarChar, 20, BillNum);
                    myParameterList.addParameter("@BillCode", SqlDbType.VarChar, 50, BillCode);
                    myParameterList.addParameter("@CustomerID", SqlDbType.BigInt, 0, CustomerID);
                    myParameterList.addParameter("@HouseID", SqlDbType.BigInt, 0, HouseID);
                    myParameterList.addParameter("@ChargeItemID", SqlDbType.BigInt, 0, ChargeID);
                    myParameterList.addParameter("@ChargeID", SqlDbType.BigInt, 0, "0");
                    myParameterList.addParameter("@SubjectCode", SqlDbType.VarChar, 20, SubjectCode);
                    myParameterList.addParameter("@Amount", SqlDbType.Decimal, 0, 1);
                    myParameterList.addParameter("@Price", SqlDbType.Decimal, 0, OccurBalance);
                    myParameterList.addParameter("@BillFund", SqlDbType.Decimal, 0, OccurBalance);
                    myParameterList.addParameter("@Content", SqlDbType.VarChar, 200, Where);
                    // This overload sends an empty Remark to the bill procedure, although the
                    // Remark is still stored on the detail.
                    myParameterList.addParameter("@Remark", SqlDbType.VarChar, 200, "");
                    myParameterList.addParameter("@UserID", SqlDbType.Int, 0, UserID);
                    myParameterList.addParameter("@OperatorDate", SqlDbType.VarChar, 10, OperatorDate == "" ? "" : OperatorDate.Substring(0, 10));
                    myParameterList.addParameter("@TableName", SqlDbType.VarChar, 50, "Wygl_Charge_ChargeDepositDetail");
                    myParameterList.addParameter("@BusinessID", SqlDbType.Int, 0, BusinessID);
                    rc = DataSource.RunProc("Charge_Bill_AddUsedDetail", myParameterList);

                    if (rc.Code < 0)
                    {
                        throw new Exception(rc.Summary);
                    }
                    ParameterList billPara = new ParameterList();
                    billPara.addParameter("@BillNum", SqlDbType.VarChar, 20, BillNum);
                    billPara.addParameter("@BillType", SqlDbType.VarChar, 20, BillType);
                    billPara.addParameter("@BillCode", SqlDbType.VarChar, 50, BillCode);
                    billPara.addParameter("@OpUserID", SqlDbType.Int, 0, UserID);
                    billPara.addParameter("@OpDetail", SqlDbType.VarChar, 200, "修改押金收取金额");
                    rc = DataSource.RunProc("Wygl_Charge_BillOperatorLog", billPara);
                    if (rc.Code < 0)
                    {
                        throw new Exception(rc.Summary);
                    }
                }
            }
            catch (System.Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// 押金转预收款
        /// </summary>
        /// <param name="RowID"></param>
        /// <param name="SquareTypeID"></param>
        /// <param name="SubjectCode"></param>
        /// <param name="OccurBalance"></param>
        /// <param name="ChargeItemID">要转预收的科目</param>
        /// <param name="UserID"></param>
        public void ToPreBalance(string RowID, string SquareTypeID, string SubjectCode, decimal OccurBalance, string ChargeItemID, string UserID)
        {
            // Moves part of a deposit into prepayment in two steps. First, a transaction reduces
            // the account and writes a detail dated today. Then, after that commit, SQL from
            // ChargePrePaymentSingle.GetPrePaymentSql creates the prepayment under subject 301020
            // for the opposite amount, linked to the deposit detail ID. For example, 302005 with
            // 300 stores -300 on the deposit and passes 300 on. There is no try/catch here.
            ParameterList myParameterList = new ParameterList();
            ReturnCode rc = new ReturnCode();
            if (SubjectCode.Equals("302005"))//转出，调整时金额要变负数，才能使余额增加
            {
                OccurBalance = OccurBalance * -1;
            }
            // The closing day here follows the server clock, not an operator date, and the
            // detail's OperatorDate is today's date in yyyy-mm-dd form. PayBankName and PayBankNo
            // are copied from the earliest positive detail of the account and stay NULL when there
            // is none.
            string Query = " begin transaction " +
            "--前余额\r\n" +
            "declare @DailyClosingHour int --日结时间 \r\n" +
            "declare @DailyClosingDay varchar(10) --日结日期 \r\n" +
            "select @DailyClosingHour = ParamValue from System_ParamValue  with (nolock)  where ParamTypeID='10000000' and paramValueID = '91' \r\n" +
            "if (@DailyClosingHour = 0 or @DailyClosingHour is null or @DailyClosingHour > 24 or @DailyClosingHour < 0) \r\n" +
            "begin \r\n" +
            "     set @DailyClosingHour = 24 \r\n" +
            "end \r\n" +
            "if(convert(int,convert(varchar(2),getdate(),114)) < @DailyClosingHour) \r\n" +
            "begin \r\n" +
            "     set @DailyClosingDay = convert(varchar(10),getdate(),120) \r\n" +
            "end \r\n" +
            "else \r\n" +
            "begin \r\n" +
            "     set @DailyClosingDay = convert(varchar(10),dateadd(d,1,getdate()),120) \r\n" +
            "end \r\n" +
            "declare @BeforeBalance decimal(9,2)\r\n" +
            "declare @CustomerID bigint\r\n" +
            "declare @HouseID bigint\r\n" +
            "declare @ChargeID int ,@BusinessID bigint \r\n" +
            "select @HouseID = HouseID,@CustomerID = CustomerID, @ChargeID = ChargeID, @BeforeBalance = Balance from Wygl_Charge_ChargeDeposit  with (nolock)  where ID = " + RowID + "\r\n" +
            "--更新\r\n" +
            "update Wygl_Charge_ChargeDeposit set Balance = Balance + " + OccurBalance + " where ID =" + RowID + "\r\n" +
            " if @@error <> 0 goto ERROR_HANDLER \r\n" +
            "declare @PayBankName varchar(100) \r\n" +
            "declare @PayBankNo varchar(200) \r\n " +
            "select top 1 @PayBankName=isnull(PayBankName,''),@PayBankNo=isnull(PayBankNo,'') from Wygl_Charge_ChargeDepositDetail  with (nolock)  where MainID=" + RowID + " and OccurBalance>0 order by ID \r\n" +
            "--后余额\r\n" +
            "declare @AfterBalance decimal(9,2)\r\n" +
            "select @AfterBalance = Balance from Wygl_Charge_ChargeDeposit  with (nolock)  where ID = " + RowID + "\r\n" +
            "insert into Wygl_Charge_ChargeDepositDetail (PayBankName,PayBankNo,CustomerID, ChargeID, SubjectCode, SquareTypeID,OperatorDate, BeforeBalance, OccurBalance, AfterBalance, UserID, MainID,DailyClosingDay,HouseID)\r\n" +
            "values (@PayBankName,@PayBankNo,@CustomerID, @ChargeID, '" + SubjectCode + "', '" + SquareTypeID + "',convert(varchar(10),getdate(),120), @BeforeBalance, " + OccurBalance + ", @AfterBalance, " + UserID + "," + RowID + ",@DailyClosingDay,@HouseID)\r\n" +
             " if @@error <> 0 goto ERROR_HANDLER \r\n" +
            " select @BusinessID = SCOPE_IDENTITY() \r\n" +
            "declare @AddSum decimal(9,2)\r\n" +
            "declare @SubtractSum decimal(9,2)\r\n" +
            "select @AddSum = isnull(sum(OccurBalance),0) from Wygl_Charge_ChargeDepositDetail  with (nolock)  where MainID = " + RowID + " and SubjectCode in('302000','302100','300140') and isnull(IsCanceled,0) <> 1 and IsEnterAccount = 1\r\n" +
            "select @SubtractSum = isnull(sum(OccurBalance),0) from Wygl_Charge_ChargeDepositDetail  with (nolock)  where MainID = " + RowID + " and SubjectCode not in('302000','302100','300140') and isnull(IsCanceled,0) <> 1 and IsEnterAccount = 1\r\n" +
            "update Wygl_Charge_ChargeDeposit set AddSum = @AddSum, SubtractSum = @SubtractSum where ID = " + RowID + "\r\n" +
            " if @@error <> 0 goto ERROR_HANDLER \r\n";
            // 302005 sets SubtractDate to the server time and other codes set AddDate, so the
            // stamp includes a time as well as a date.
            if (SubjectCode.Equals("302005"))
            {
                Query = Query + "update Wygl_Charge_ChargeDeposit set SubtractDate = getDate() where ID = " + RowID + "\r\n";
                Query += " if @@error <> 0 goto ERROR_HANDLER \r\n";
            }
            else
            {
                Query = Query + "update Wygl_Charge_ChargeDeposit set AddDate = getDate() where ID = " + RowID + "\r\n";
                Query += " if @@error <> 0 goto ERROR_HANDLER \r\n";
            }
            // Unlike UpdateBalance there is no pre-check. Only this post-update guard stops a
            // negative amount from leaving Balance below zero.
            Query += " if (" + OccurBalance + "<0) and exists(select 1 from Wygl_Charge_ChargeDeposit with(nolock) where ID = " + RowID + " and Balance<0 )" +
                "\r\n\tbegin\r\n" +
                " ROLLBACK TRANSACTION \r\n" +
                " select -1 BusinessID,-1 CustomerID,-1 HouseID,-1 ChargeID  \r\n" +
                " return \r\n\tend\r\n";
            Query += "  select @BusinessID BusinessID,@CustomerID CustomerID,@HouseID HouseID,@ChargeID ChargeID \r\n";
            Query += " commit transaction";
            Query += " return ";
            Query += " ERROR_HANDLER:";
            Query += "\tROLLBACK TRANSACTION ";
            DataTable dt = new DataTable();
            string BusinessID = "0";
            string ChargeID = "0";
            string HouseID = "0";
            rc = DataSource.Query(Query, null, dt);
            if (rc.Code <= 0)
            {
                throw new Exception(rc.Summary);
            }
            if (dt != null && dt.Rows.Count > 0)
            {
                if (COSystemLib.Base.PublicFuction.CNullToInt64(dt.Rows[0][0]) < 0)
                {
                    throw new Exception("该操作将导致押金余额为负,不允许操作");
                }
                // Copies the detail ID and the account's customer, charge and house. The field
                // CustomerID changes here as in UpdateBalance.
                BusinessID = dt.Rows[0][0].ToString();
                CustomerID = dt.Rows[0]["CustomerID"].ToString();
                ChargeID = dt.Rows[0]["ChargeID"].ToString();
                HouseID = dt.Rows[0]["HouseID"].ToString();
            }
            //生成预收款
            ChargePrePaymentSingle cps = new ChargePrePaymentSingle();
            // GetPrePaymentSql receives the account's customer and house read back from the
            // script, the target item ChargeItemID and -OccurBalance. BusinessID ties the
            // prepayment to the deposit detail.
            Query = cps.GetPrePaymentSql(CustomerID, HouseID, ChargeItemID, "301020", SquareTypeID, OccurBalance * -1, "0", UserID, true, "", "", BusinessID);
            dt = new DataTable();
            rc = DataSource.Query(Query, null, dt);
            if (rc.Code <= 0)
            {
                // If the prepayment fails, the committed deposit detail is reversed with
                // Cancel(BusinessID, "1", UserID) before throwing. If Cancel itself throws, its
                // message replaces the prepayment one.
                Cancel(BusinessID, "1", UserID);
                throw new Exception(rc.Summary);
            }
        }

        /// <summary>
        ///车位 押金转预收款
        /// </summary>
        /// <param name="RowID"></param>
        /// <param name="SquareTypeID"></param>
        /// <param name="SubjectCode"></param>
        /// <param name="OccurBalance"></param>
        /// <param name="ChargeItemID"></param>
        /// <param name="BillType"></param>
        /// <param name="BillNum"></param>
        /// <param name="BillCode"></param>
        /// <param name="Remark"></param>
        /// <param name="UserID"></param>
        /// <param name="HouseID"></param>
        /// <param name="CalcStartDate"></param>
        /// <param name="CalcEndDate"></param>
        /// <param name="DzTaxType"></param>
        /// <param name="BillRemark"></param>
        /// <param name="CustomerTaxCode"></param>
        /// <param name="CustomerAddressPhone"></param>
        /// <param name="CustomerBankAccount"></param>
        /// <param name="BillUsedID"></param>
        public void ToPreBalance(string RowID, string SquareTypeID, string SubjectCode, decimal OccurBalance, string ChargeItemID, string BillType, string BillNum, string BillCode, string Remark, string UserID, string HouseID, string CalcStartDate, string CalcEndDate, int DzTaxType, string BillRemark, string CustomerTaxCode, string CustomerAddressPhone, string CustomerBankAccount, string OperatorDate, out string BillUsedID, string PayBankNo = "", string CnapsCode = "", string PayBankName = "", string AccountName = "", long FileID = 0)
        {
            // Parking-space version. The deposit step is the same, but it uses the caller's
            // OperatorDate on the detail and sums that ignore IsEnterAccount. The prepayment, the
            // optional bill registration and the tax-bill post follow in a further batch.
            // BillUsedID stays "0" unless DzTaxType is above 1 and PostBillInfo returns a value.
            BillUsedID = "0";
            ParameterList myParameterList = new ParameterList();
            ReturnCode rc = new ReturnCode();
            if (SubjectCode.Equals("302005"))//转出，调整时金额要变负数，才能使余额增加
            {
                OccurBalance = OccurBalance * -1;
            }
            // The 空 rule for BillCode applies before the code reaches the prepayment SQL and the
            // bill procedure.
            if (BillCode == "空") BillCode = "";
            string Query = " begin transaction " +
            "--前余额\r\n" +
            "declare @DailyClosingHour int --日结时间 \r\n" +
            "declare @DailyClosingDay varchar(10) --日结日期 \r\n" +
            "select @DailyClosingHour = ParamValue from System_ParamValue with(nolock)  where ParamTypeID='10000000' and paramValueID = '91' \r\n" +
            "if (@DailyClosingHour = 0 or @DailyClosingHour is null or @DailyClosingHour > 24 or @DailyClosingHour < 0) \r\n" +
            "begin \r\n" +
            "     set @DailyClosingHour = 24 \r\n" +
            "end \r\n" +
            "if(convert(int,convert(varchar(2),getdate(),114)) < @DailyClosingHour) \r\n" +
            "begin \r\n" +
            "     set @DailyClosingDay = convert(varchar(10),getdate(),120) \r\n" +
            "end \r\n" +
            "else \r\n" +
            "begin \r\n" +
            "     set @DailyClosingDay = convert(varchar(10),dateadd(d,1,getdate()),120) \r\n" +
            "end \r\n" +
            "declare @BeforeBalance decimal(9,2)\r\n" +
            "declare @CustomerID bigint\r\n" +
            "declare @HouseID bigint\r\n" +
            "declare @ChargeID int ,@BusinessID bigint \r\n" +
            "select @HouseID = HouseID,@CustomerID = CustomerID, @ChargeID = ChargeID, @BeforeBalance = Balance from Wygl_Charge_ChargeDeposit with(nolock)  where ID = " + RowID + "\r\n" +
            "--更新\r\n" +
            "update Wygl_Charge_ChargeDeposit set Balance = Balance + " + OccurBalance + " where ID =" + RowID + "\r\n" +
            " if @@error <> 0 goto ERROR_HANDLER \r\n" +
            "--后余额\r\n" +
            "declare @AfterBalance decimal(9,2)\r\n" +
            "select @AfterBalance = Balance from Wygl_Charge_ChargeDeposit with(nolock)  where ID = " + RowID + "\r\n" +
            "insert into Wygl_Charge_ChargeDepositDetail (CustomerID, ChargeID, SubjectCode, SquareTypeID,OperatorDate, BeforeBalance, OccurBalance, AfterBalance, UserID, MainID,DailyClosingDay,HouseID)\r\n" +
            "values (@CustomerID, @ChargeID, '" + SubjectCode + "', '" + SquareTypeID + "','" + OperatorDate + "', @BeforeBalance, " + OccurBalance + ", @AfterBalance, " + UserID + "," + RowID + ",@DailyClosingDay,@HouseID)\r\n" +
             " if @@error <> 0 goto ERROR_HANDLER \r\n" +
            " select @BusinessID = SCOPE_IDENTITY() \r\n" +
            "declare @AddSum decimal(9,2)\r\n" +
            "declare @SubtractSum decimal(9,2)\r\n" +
            "select @AddSum = isnull(sum(OccurBalance),0) from Wygl_Charge_ChargeDepositDetail with(nolock)  where MainID = " + RowID + " and SubjectCode in('302000','302100','300140') and isnull(IsCanceled,0) <> 1\r\n" +
            "select @SubtractSum = isnull(sum(OccurBalance),0) from Wygl_Charge_ChargeDepositDetail with(nolock)  where MainID = " + RowID + " and SubjectCode not in('302000','302100','300140') and isnull(IsCanceled,0) <> 1\r\n" +
            "update Wygl_Charge_ChargeDeposit set AddSum = @AddSum, SubtractSum = @SubtractSum where ID = " + RowID + "\r\n" +
            " if @@error <> 0 goto ERROR_HANDLER \r\n";
            // Stamp dates here use getDate(), even though the detail carries the caller's
            // OperatorDate.
            if (SubjectCode.Equals("302005"))
            {
                Query = Query + "update Wygl_Charge_ChargeDeposit set SubtractDate = getDate() where ID = " + RowID + "\r\n";
                Query += " if @@error <> 0 goto ERROR_HANDLER \r\n";
            }
            else
            {
                Query = Query + "update Wygl_Charge_ChargeDeposit set AddDate = getDate() where ID = " + RowID + "\r\n";
                Query += " if @@error <> 0 goto ERROR_HANDLER \r\n";
            }
            Query += " if (" + OccurBalance + "<0) and exists(select 1 from Wygl_Charge_ChargeDeposit with(nolock) where ID = " + RowID + " and Balance<0 )" +
                "\r\n\tbegin\r\n" +
                " ROLLBACK TRANSACTION \r\n" +
                " select -1 BusinessID,-1 CustomerID,-1 HouseID,-1 ChargeID  \r\n" +
                " return \r\n\tend\r\n";
            Query += "  select @BusinessID BusinessID,@CustomerID CustomerID,@HouseID HouseID,@ChargeID ChargeID \r\n";
            Query += " commit transaction";
            Query += " return ";
            Query += " ERROR_HANDLER:";
            Query += "\tROLLBACK TRANSACTION ";
            DataTable dt = new DataTable();
            string BusinessID = "0";
            string ChargeID = "0";
            // HouseID is not read back in this overload, so the prepayment and the bill
            // registration use the caller's HouseID. CustomerID is still overwritten from the
            // account.
            rc = DataSource.Query(Query, null, dt);
            if (rc.Code <= 0)
            {
                throw new Exception(rc.Summary);
            }
            if (dt != null && dt.Rows.Count > 0)
            {
                if (COSystemLib.Base.PublicFuction.CNullToInt64(dt.Rows[0][0]) < 0)
                {
                    throw new Exception("该操作将导致押金余额为负,不允许操作");
                }
                BusinessID = dt.Rows[0][0].ToString();
                CustomerID = dt.Rows[0]["CustomerID"].ToString();
                ChargeID = dt.Rows[0]["ChargeID"].ToString();
            }
            //生成预收款
            ChargePrePaymentSingle cps = new ChargePrePaymentSingle();
            // Passes bill, remark, period, bank and file data into the prepayment SQL, again with
            // -OccurBalance as the amount and BusinessID as the link to the deposit detail.
            Query = cps.GetPrePaymentSql(CustomerID, HouseID, ChargeItemID, "301020", SquareTypeID,OccurBalance*-1, "0", UserID, true, BillType, BillNum, BusinessID,Remark,OperatorDate,BillCode,CalcStartDate,CalcEndDate,PayBankNo,PayBankName, CnapsCode, AccountName,FileID);
            dt = new DataTable();

            string subcodeBillStr = "";
            // Bill usage is recorded against the prepayment detail (@preBusinessID, table
            // Wygl_Charge_PrePaymentDetail), with ChargeItemID as the item. The text added below
            // commits and jumps to ERROR_HANDLER, so the prepayment SQL before it must open that
            // transaction, declare @preBusinessID and route its errors to that label.
            if (BillType.Length > 0 && BillNum.Length > 0)
            {
                decimal nCalcAmount = OccurBalance * -1;

                subcodeBillStr = " exec Charge_Bill_AddUsedDetail @BillType='" + BillType + "',@BillNum='" + BillNum + "',@BillCode='" + BillCode + "',@CustomerID='" + CustomerID + "'";
                subcodeBillStr += ",@HouseID=" + HouseID + ",@ChargeItemID=" + ChargeItemID + ",@ChargeID=0,@SubjectCode='" + SubjectCode + "'";
                subcodeBillStr += ",@Amount=1,@Price=" + nCalcAmount + ",@BillFund=" + nCalcAmount + ",@Content='',@TotalRemark='" + Remark + "',@UserID=" + UserID + ",@OperatorDate='" + OperatorDate + "'";
                subcodeBillStr += ",@TableName='Wygl_Charge_PrePaymentDetail',@BusinessID=@preBusinessID";
            }

            subcodeBillStr += " commit transaction";
            subcodeBillStr += " return ";
            subcodeBillStr += " ERROR_HANDLER:";
            // On error, the deposit detail is canceled through the procedure, the transaction is
            // rolled back, and -1 is selected as preBusinessID. The C# code turns that -1 into an
            // exception.
            subcodeBillStr += "   exec Charge_Calc_ChargeDepositCancel  @RowID=" + BusinessID + ",@BillFlag=1,@UserID=" + UserID + " ";
            subcodeBillStr += "\tROLLBACK TRANSACTION ";
            subcodeBillStr += " select -1  as preBusinessID \r\n";
            // The return code is kept but only checked at the end, so a tax-bill post can already
            // have happened when a failure code throws.
            rc = DataSource.Query(Query + subcodeBillStr, null, dt);
            if (dt.Rows.Count > 0)
            {
                // A positive first cell is taken as the prepayment ID. DzTaxType 1 posts through
                // PostDZFPBillInfo, 2 or more through PostBillInfo, and 0 or less posts nothing.
                if (COSystemLib.Base.PublicFuction.CNullToInt64(dt.Rows[0][0]) > 0)
                {
                    if (DzTaxType > 0)
                    {
                        // A fresh hexadecimal key from GuidTo16String is passed as the first
                        // argument to whichever post call runs.
                        string gBillPreRecID = GuidTo16String();
                        BillTax bt = new BillTax(CustomerTaxCode, CustomerAddressPhone, CustomerBankAccount, Remark,"","","","");
                        if (DzTaxType > 1)
                        {
                            // Only this branch sets BillUsedID, to the value PostBillInfo returns.
                            BillUsedID = bt.PostBillInfo(
                                gBillPreRecID,//预收款ID
                                BillRemark,//备注
                                CustomerTaxCode, //客户的税务代码
                                CustomerAddressPhone, //地址电话
                                CustomerBankAccount,//开户行账号
                                Remark, //备注
                                "",//票据对应金额
                                COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0][0]), "", "", "", "", "", 0, DzTaxType);
                        }
                        else//优先发生电子票据
                        {
                            bt.PostDZFPBillInfo(
                                     gBillPreRecID,//预收款ID
                                     BillRemark,//备注
                                     CustomerTaxCode, //客户的税务代码
                                     CustomerAddressPhone, //地址电话
                                     CustomerBankAccount,//开户行账号
                                     Remark, //备注
                                     "",//票据对应金额
                                     COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0][0]), "", "", "", "", "");
                        }
                    }
                }

                // -1 comes only from the ERROR_HANDLER path, after the deposit detail has been
                // canceled and the batch rolled back.
                if (COSystemLib.Base.PublicFuction.CNullToInt64(dt.Rows[0][0]) == -1)
                {
                    throw new Exception("数据库异常，押金转预收款失败，请重试");
                }
            }

            if (rc.Code <= 0)
            {
                throw new Exception(rc.Summary);
            }
        }

        /// <summary>
        /// 生成短随机字符串
        /// </summary>
        private string GuidTo16String()
        {
            // Multiplies (byte + 1) over the 16 GUID bytes in a long, and the default unchecked
            // context lets the product wrap.
            long i = 1;
            foreach (byte b in Guid.NewGuid().ToByteArray())
                i *= ((int)b + 1);
            // The current Ticks are subtracted and the result is printed in lowercase hex. A
            // negative difference prints as 16 two's-complement digits, so -1 gives
            // ffffffffffffffff.
            return string.Format("{0:x}", i - DateTime.Now.Ticks);
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string SqlText(string s)
        {
            // Doubles every single quote so the value can sit inside a T-SQL '...' literal, so
            // it's becomes it''s. Null stays null, and string concatenation later turns it into
            // empty text.
            return s == null ? null : s.Replace("'", "''");
        }

        public void OpBill(string OpType, string BusinessID, string TableName)
        {
            ParameterList myParameterList = new ParameterList();
            // Passes the operation type as SmallInt, the business ID and the table name to
            // Charge_Bill_Operate.
            myParameterList.addParameter("@OpType", SqlDbType.SmallInt, 0, OpType);
            myParameterList.addParameter("@BusinessID", SqlDbType.BigInt, 0, BusinessID);
            myParameterList.addParameter("@TableName", SqlDbType.VarChar, 50, TableName);
            ReturnCode rc = DataSource.RunProc("Charge_Bill_Operate", myParameterList);
            // Only a negative return code throws; zero counts as success.
            if (rc.Code < 0)
            {
                throw new Exception(rc.Summary);
            }
        }

        /// <summary>
        /// 火政占道转临时占道
        /// </summary>
        public void ToTempBalance(string RowID, string SquareTypeID, string SubjectCode, decimal OccurBalance, string ChargeItemID, string ChargeStandardID
            , string ShouldChargeDate, string CalcStartDate, string CalcEndDate, string Price, string BillType, string BillNum, string BillCode, string Remark, string UserID)
        {
            // Same two-step pattern as the short ToPreBalance, but for code 302006. The deposit is
            // reduced in one transaction, then prepayment SQL runs separately for the opposite
            // amount. Here a failed prepayment only throws, and the deposit change is not
            // canceled. GetDepositDetailID later finds the newest 302006 detail of an account.
            ParameterList myParameterList = new ParameterList();
            ReturnCode rc = new ReturnCode();
            if (SubjectCode.Equals("302006"))//转出，调整时金额要变负数，才能使余额增加
            {
                OccurBalance = OccurBalance * -1;
            }
            string Query = " begin transaction " +
            "--前余额\r\n" +
            "declare @DailyClosingHour int --日结时间 \r\n" +
            "declare @DailyClosingDay varchar(10) --日结日期 \r\n" +
            "select @DailyClosingHour = ParamValue from System_ParamValue with(nolock)  where ParamTypeID='10000000' and paramValueID = '91' \r\n" +
            "if (@DailyClosingHour = 0 or @DailyClosingHour is null or @DailyClosingHour > 24 or @DailyClosingHour < 0) \r\n" +
            "begin \r\n" +
            "     set @DailyClosingHour = 24 \r\n" +
            "end \r\n" +
            "if(convert(int,convert(varchar(2),getdate(),114)) < @DailyClosingHour) \r\n" +
            "begin \r\n" +
            "     set @DailyClosingDay = convert(varchar(10),getdate(),120) \r\n" +
            "end \r\n" +
            "else \r\n" +
            "begin \r\n" +
            "     set @DailyClosingDay = convert(varchar(10),dateadd(d,1,getdate()),120) \r\n" +
            "end \r\n" +
            "declare @BeforeBalance decimal(9,2)\r\n" +
            "declare @CustomerID bigint\r\n" +
            "declare @HouseID bigint\r\n" +
            "declare @ChargeID int ,@BusinessID bigint \r\n" +
            "select @HouseID = HouseID,@CustomerID = CustomerID, @ChargeID = ChargeID, @BeforeBalance = Balance from Wygl_Charge_ChargeDeposit with(nolock)  where ID = " + RowID + "\r\n" +
            "--更新\r\n" +
            "update Wygl_Charge_ChargeDeposit set Balance = Balance + " + OccurBalance + " where ID =" + RowID + "\r\n" +
            " if @@error <> 0 goto ERROR_HANDLER \r\n" +
            "--后余额\r\n" +
            "declare @AfterBalance decimal(9,2)\r\n" +
            "select @AfterBalance = Balance from Wygl_Charge_ChargeDeposit with(nolock)  where ID = " + RowID + "\r\n" +
            "insert into Wygl_Charge_ChargeDepositDetail (CustomerID, ChargeID, SubjectCode, SquareTypeID,OperatorDate, BeforeBalance, OccurBalance, AfterBalance, UserID, MainID,DailyClosingDay,HouseID)\r\n" +
            "values (@CustomerID, @ChargeID, '" + SubjectCode + "', '" + SquareTypeID + "',convert(varchar(10),getdate(),120), @BeforeBalance, " + OccurBalance + ", @AfterBalance, " + UserID + "," + RowID + ",@DailyClosingDay,@HouseID)\r\n" +
             " if @@error <> 0 goto ERROR_HANDLER \r\n" +
            " select @BusinessID = SCOPE_IDENTITY() \r\n" +
            "declare @AddSum decimal(9,2)\r\n" +
            "declare @SubtractSum decimal(9,2)\r\n" +
            "select @AddSum = isnull(sum(OccurBalance),0) from Wygl_Charge_ChargeDepositDetail with(nolock)  where MainID = " + RowID + " and SubjectCode in('302000','302100','300140') and isnull(IsCanceled,0) <> 1\r\n" +
            "select @SubtractSum = isnull(sum(OccurBalance),0) from Wygl_Charge_ChargeDepositDetail with(nolock)  where MainID = " + RowID + " and SubjectCode not in('302000','302100','300140') and isnull(IsCanceled,0) <> 1\r\n" +
            "update Wygl_Charge_ChargeDeposit set AddSum = @AddSum, SubtractSum = @SubtractSum where ID = " + RowID + "\r\n" +
            " if @@error <> 0 goto ERROR_HANDLER \r\n";
            // 302006 sets SubtractDate to the server time and other codes set AddDate.
            if (SubjectCode.Equals("302006"))
            {
                Query = Query + "update Wygl_Charge_ChargeDeposit set SubtractDate = getDate() where ID = " + RowID + "\r\n";
                Query += " if @@error <> 0 goto ERROR_HANDLER \r\n";
            }
            else
            {
                Query = Query + "update Wygl_Charge_ChargeDeposit set AddDate = getDate() where ID = " + RowID + "\r\n";
                Query += " if @@error <> 0 goto ERROR_HANDLER \r\n";
            }
            Query += " if (" + OccurBalance + "<0) and exists(select 1 from Wygl_Charge_ChargeDeposit with(nolock) where ID = " + RowID + " and Balance<0 )" +
                "\r\n\tbegin\r\n" +
                " ROLLBACK TRANSACTION \r\n" +
                " select -1 BusinessID,-1 CustomerID,-1 HouseID,-1 ChargeID  \r\n" +
                " return \r\n\tend\r\n";
            Query += "  select @BusinessID BusinessID,@CustomerID CustomerID,@HouseID HouseID,@ChargeID ChargeID \r\n";
            Query += " commit transaction";
            Query += " return ";
            Query += " ERROR_HANDLER:";
            Query += "\tROLLBACK TRANSACTION ";
            DataTable dt = new DataTable();
            string BusinessID = "0";
            string ChargeID = "0";
            string HouseID = "0";
            rc = DataSource.Query(Query, null, dt);
            if (rc.Code <= 0)
            {
                throw new Exception(rc.Summary);
            }
            if (dt != null && dt.Rows.Count > 0)
            {
                if (COSystemLib.Base.PublicFuction.CNullToInt64(dt.Rows[0][0]) < 0)
                {
                    throw new Exception("该操作将导致押金余额为负,不允许操作");
                }
                BusinessID = dt.Rows[0][0].ToString();
                CustomerID = dt.Rows[0]["CustomerID"].ToString();
                ChargeID = dt.Rows[0]["ChargeID"].ToString();
                HouseID = dt.Rows[0]["HouseID"].ToString();
            }
            //生成预收款
            ChargePrePaymentSingle cps = new ChargePrePaymentSingle();
            // The prepayment uses subject 301020 and the account's customer and house read back
            // from the script, with -OccurBalance as a positive amount for a transfer out.
            Query = cps.GetPrePaymentSql(CustomerID, HouseID, ChargeItemID, "301020", SquareTypeID, OccurBalance * -1, "0", UserID, true, "", "", BusinessID);
            dt = new DataTable();
            // A failure here throws while the deposit reduction stays committed.
            rc = DataSource.Query(Query, null, dt);
            if (rc.Code <= 0)
            {
                throw new Exception(rc.Summary);
            }
            return;
        }

        /// <summary>
        /// 供暖押金退款
        /// </summary>
        public long ChargeDepositReturned(long RowID, string OccurBalance, string OperatorDate, int IsTempCharge)
        {
            // Runs Charge_Charge_ChargeDepositReturned for account RowID, with the amount
            // converted by CNullToDec and the signed-in user's ID. Returns the first cell of the
            // result, or 0 when there is no row. The procedure's return code is not checked.
            long r = 0;
            ParameterList myParameterList = new ParameterList();
            myParameterList.addParameter("@RowID", SqlDbType.BigInt, 0, RowID);
            myParameterList.addParameter("@OccurBalance", SqlDbType.Decimal, 0, COSystemLib.Base.PublicFuction.CNullToDec(OccurBalance));
            myParameterList.addParameter("@OperatorDate", SqlDbType.VarChar, 0, OperatorDate);
            myParameterList.addParameter("@IsTempCharge", SqlDbType.Int, 0, IsTempCharge);
            myParameterList.addParameter("@UserID", SqlDbType.BigInt, 0, COSystemLib.Ado.SystemUsers.UserID);
            DataTable dt = new DataTable();
            DataSource.RunProc("Charge_Charge_ChargeDepositReturned", myParameterList, dt);
            if (dt.Rows.Count > 0)
            {
                r = COSystemLib.Base.PublicFuction.CNullToInt64(dt.Rows[0][0]);
            }
            return r;
        }

        //通过押金账户ID获取押金总和
        public decimal GetTotalDepositByID(long DepositRowID)
        {
            // Balance of one account by ID, whatever its type or customer.
            string sql = "select Balance from Wygl_Charge_ChargeDeposit  with (nolock) where ID=" + DepositRowID;

            DataTable dt = new DataTable();
            COSystemLib.Base.ReturnCode rc = COSystemLib.DataSource.Query(sql, null, dt);
            if (dt != null && dt.Rows.Count > 0)
            {
                // An unknown ID returns 0. The query's return code is not checked, so only the row
                // count decides.
                return COSystemLib.Base.PublicFuction.CNullToDec(dt.Rows[0]["Balance"]);
            }
            else
            {
                return 0;
            }
        }

        //通过押金账户ID获取最新的转出操作记录
        public long GetDepositDetailID(long DepositRowID)
        {
            // Newest detail with SubjectCode 302006 for the account, by highest ID; this is the
            // code ToTempBalance writes. Canceled details are not excluded.
            string sql = "select top 1 ID from Wygl_Charge_ChargeDepositDetail  with (nolock) where SubjectCode='302006' and MainID=" + DepositRowID + " order by ID desc ";

            DataTable dt = new DataTable();
            COSystemLib.Base.ReturnCode rc = COSystemLib.DataSource.Query(sql, null, dt);
            if (dt != null && dt.Rows.Count > 0)
            {
                // Returns that detail's ID, or 0 when the account has no such detail or the result
                // table is empty.
                return COSystemLib.Base.PublicFuction.CNullToInt64(dt.Rows[0][0]);
            }
            else
            {
                return 0;
            }
        }
    }
}
