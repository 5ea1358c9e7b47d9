/*
 * Builds and runs the SQL Server queries behind a paged list of deposit records, showing each
 * record's latest qualifying detail line and bill number, plus an Excel export variant. Paging
 * works in two steps: a GetBufferKey* method runs a key query limited by a house-tree CTE or by
 * department rights, and stores the resulting key table in DataBuffer under BusinessKey.
 * BindDataNew or BindDataNewOdd then takes one page of IDs from that table and fetches the display
 * columns for them. WhereSql is state shared across calls, because SetWhereSql appends to whatever
 * it already holds. NeedRoleRight decides whether queries are further limited to the charge items
 * of the user's roles.
 */
using System;
using System.Collections;
using System.Linq;
using System.Web;
using System.Data;
using COSystemLib.Base;
using COSystemLib;
using COSystemLib.Ado;

namespace WyglClass.Charge
{
    /// <summary>
    /// Paged deposit query. The SQL pieces are defined once in the constructor, and the Bind
    /// methods combine them with a per-page ID condition.
    /// </summary>
    public class ChargeDepositMultipleNew : PaginationQuery
    {
        /// <summary>
        /// <include file="Annotation.xml" path="Class/Property[@name='IsToExcel']"/>
        /// </summary>
        private bool _bIsToExcel;
        /// <summary>
        /// Chooses between the internal column list and the export column list with localized
        /// captions. The constructor reads GetSelectDataSql while this is still false, so the Bind
        /// methods re-read it when this is true; set it before binding.
        /// </summary>
        public bool IsToExcel
        {
            get { return _bIsToExcel; }
            set { this._bIsToExcel = value; }
        }

        private bool IsHasHouse = false;

        public ChargeDepositMultipleNew()
        { }

        /// <summary>
        /// BusinessKey is derived from the session ID, so each session keeps its own cached key
        /// table. At this point IsToExcel is false, so SelectDataSql holds the display column list.
        /// </summary>
        public ChargeDepositMultipleNew(string SessionID, string UserID)
        {
            this.UserID = UserID;
            DefineBusinessKey(SessionID + "_PRIMARYBUFFERKEY");
            DefineSelectKeySql(GetSelectKeySql());
            DefineSelectDataSql(GetSelectDataSql());
            DefineFromAndJoinSql(GetFromAndJoinSql());
            DefineWhereSql(GetWhereSql());
            DefineOrderSql(GetOrderSql());
        }

        private string GetSelectKeySql()
        {
            // Key columns only; the key table actually used for paging comes from the
            // GetBufferKey* queries.
            return "select distinct a.ID, a.CustomerID, a.ChargeID\r\n";
        }

        private string GetSelectDataSql()
        {
            if (!IsToExcel)
            {
                // Display columns for the grid. The f columns (OperatorDate, Remark,
                // FinanceShareNo) come from the single detail row chosen in FromAndJoinSql.
                return "select distinct a.ID,a.HouseID,sd.DepartmentName,a.CustomerID,b.CustomerName,d.HouseName,a.ChargeID,c.ParamValueName ChargeName,isnull(a.AddSum,0) AddSum, a.Balance, isnull(a.SubtractSum,0) SubtractSum , Convert(varchar(19),a.AddDate,120) AddDate, Convert(varchar(19),a.SubtractDate,120) SubtractDate ,e.ContractID,f.OperatorDate,a.FrozenHangSum,n.BillNum ,f.Remark,f.FinanceShareNo \r\n";
            }
            else
            {
                // Export columns carry no IDs and use localized aliases as column headers.
                return "select b.CustomerName as 客户名称,d.HouseName as 房产,c.ParamValueName as 押金类型,Convert(varchar(19),a.AddDate,120) as 押金收取时间,isnull(a.AddSum,0) as 收取金额,Convert(varchar(19),a.SubtractDate,120) as 押金退还时间,isnull(a.SubtractSum,0) as 退还金额,a.Balance as 押金余额,n.BillNum as 票据号码, f.Remark as 备注 \r\n";
            }
        }

        private string GetFromAndJoinSql()
        {
            // Derived table t keeps, for each MainID, the highest detail ID among non-cancelled
            // details with the listed subject codes, so f joins at most one detail row per
            // deposit. The bill tables are then reached from that detail through
            // Bill_BillDetailBusiness, matched on table name and business ID.
            return "from Wygl_Charge_ChargeDeposit a with (nolock) \r\nleft join Wygl_Tenement_CustomerInfo b  with (nolock) on b.ID = a.CustomerID\r\nleft join System_ParamValue c  with (nolock) on c.ParamTypeID = '30350004' and c.ParamValue = a.ChargeID\r\nleft join Wygl_Rent_RentContract e  with (nolock) on a.ContractID = e.ID\r\nleft join CRM_HouseInfo d  with (nolock) on d.ID = a.HouseID\r\nleft join System_Department sd with(nolock) on sd.DepartmentID=a.DepartmentID\r\nLEFT JOIN ( \r\nSELECT MAX(ID) AS ID, MainID FROM dbo.Wygl_Charge_ChargeDepositDetail  with (nolock) \r\nWHERE ISNULL(IsCanceled,0) = 0 and SubjectCode in('302000','302100','300135')  GROUP BY MainID ) t  ON a.ID=t.MainID LEFT JOIN Wygl_Charge_ChargeDepositDetail f  with (nolock) ON f.ID = t.ID \r\n left join Bill_BillDetailBusiness l   with (nolock) on l.TableName = 'Wygl_Charge_ChargeDepositDetail' and l.BusinessID = f.ID \r\n left join Bill_BillUsedDetail m   with (nolock) on m.ID = l.BillDetailID  \r\n left join Bill_BillUsed n   with (nolock) on n.ID = m.BillUsedID \r\n"
                ;
        }

        private string GetWhereSql()
        {
            // The always-true base lets every later condition be appended as " and ...".
            return "where 1 = 1  ";
        }

        private string GetOrderSql()
        {
            // Same order as the key queries, so a page of IDs comes back in the order it was
            // sliced.
            return " order by a.CustomerID, a.ChargeID";
        }


        /// <summary>
        /// GetStandardWhereSql turns BindCondition into SQL text and also fills OCValues with the
        /// raw values. The special cases below are then appended, and everything is added onto the
        /// current WhereSql.
        /// </summary>
        public override void SetWhereSql(string BindCondition)
        {
            Hashtable OCValues = new Hashtable();
            WhereSql += GetStandardWhereSql(BindCondition, out OCValues);
            if (OCValues.ContainsKey("OperatorDate"))
            {
                // Style 120 truncated to 10 characters gives a year-month-day text, which sorts
                // the same way as the date itself, so a string <= comparison acts as "added on or
                // before". Single quotes are doubled to keep the literal intact.
                WhereSql += " and  convert(varchar(10),a.AddDate,120)<= '" + PublicFuction.CNullToStr(OCValues["OperatorDate"]).Replace("'", "''") + "'";
            }

            // These flags are detected as substrings of the raw BindCondition, not through
            // OCValues. With both set, the filter allows zero or at least 0.01, which excludes
            // negative balances and balances between 0 and 0.01.
            if (BindCondition.Contains("Balance1") && BindCondition.Contains("Balance2"))
            {
                WhereSql += " and (a.Balance = 0 or a.Balance >= 0.01) ";
            }
            else
            {
                if (BindCondition.Contains("Balance1"))
                {
                    WhereSql += " and  a.Balance >= 0.01 ";
                }
                else if (BindCondition.Contains("Balance2"))
                {
                    WhereSql += " and a.Balance = 0  ";
                }
            }
            // 0 keeps rows with no SubtractSum; 1 keeps rows with a nonzero SubtractSum and a
            // positive balance; 2 keeps rows with a nonzero SubtractSum and a zero balance. abs()
            // lets negative sums count as nonzero. int.Parse throws on non-numeric text, and any
            // other number adds no condition.
            if (OCValues.ContainsKey("SubtractType"))
            {
                string strSubtractType = OCValues["SubtractType"].ToString();
                if (strSubtractType.Length > 0)
                {
                    switch (int.Parse(strSubtractType))
                    {
                        case 0:
                            WhereSql += " and isnull(a.SubtractSum,0) = 0\r\n";
                            break;
                        case 1:
                            WhereSql += " and a.Balance > 0 and abs(isnull(a.SubtractSum,0)) > 0\r\n";
                            break;
                        case 2:
                            WhereSql += " and a.Balance = 0 and abs(isnull(a.SubtractSum,0)) > 0\r\n";
                            break;
                    }
                }
            }

            if (OCValues.ContainsKey("sFinanceShareNo"))
            {
                // Substring match; embedded quotes are doubled.
                WhereSql += " and c.FinanceShareNo like '%" + OCValues["sFinanceShareNo"].ToString().Replace("'", "''") + "%'";
            }


            // Stores the accumulated text back as the where clause.
            DefineWhereSql(WhereSql);
        }

        /// <summary>
        /// Same SubtractType handling as SetWhereSql, but it returns a fresh string and leaves
        /// WhereSql untouched; the OperatorDate, Balance and FinanceShareNo rules are not applied.
        /// </summary>
        public string SetBaseWhereSql(string BindCondition)
        {
            string strWhereSql = string.Empty;
            Hashtable OCValues = new Hashtable();
            strWhereSql += GetStandardWhereSql(BindCondition, out OCValues);
            if (OCValues.ContainsKey("SubtractType"))
            {
                string strSubtractType = OCValues["SubtractType"].ToString();
                if (strSubtractType.Length > 0)
                {
                    switch (int.Parse(strSubtractType))
                    {
                        case 0:
                            strWhereSql += " and isnull(a.SubtractSum,0) = 0\r\n";
                            break;
                        case 1:
                            strWhereSql += " and a.Balance > 0 and abs(isnull(a.SubtractSum,0)) > 0\r\n";
                            break;
                        case 2:
                            strWhereSql += " and a.Balance = 0 and abs(isnull(a.SubtractSum,0)) > 0\r\n";
                            break;
                    }
                }
            }
            return strWhereSql;
        }

        /// <summary>
        /// TotalCount is the number of cached keys, not the number of rows returned. Only the IDs
        /// of the requested page are turned into an "in (...)" list for the detail query.
        /// </summary>
        public DataTable BindDataNew(bool Restart, int CurrPage, int PageRows, string BindCondition, out int TotalCount)
        {
            DataTable dtTarget = GetBufferKeyNew(Restart, BindCondition);
            TotalCount = dtTarget.Rows.Count;
            string strBindCondition = "where a.ID in (" + GetStringArray(dtTarget, CurrPage, PageRows) + ")\r\n";

            // Reloads the export column list, because SelectDataSql was fixed at construction
            // time.
            if (this.IsToExcel)
            {
                SelectDataSql = GetSelectDataSql();
            }

            // When role checking applies, deposits are also limited to the charge items granted to
            // any of the user's roles.
            if (NeedRoleRight())
            {
                strBindCondition += " and a.ChargeID in (select ChargeItemID from System_RoleChargeDepositItem  with (nolock) where roleid in (select roleid from system_roleuser  with (nolock) where userid = " + SystemUsers.UserID + ")) \n";
            }

            string SQL = SelectDataSql + FromAndJoinSql + strBindCondition + OrderSql;
            DataTable dtResult = new DataTable();
            // Any return code of zero or less is treated as failure and raised with its summary
            // text.
            ReturnCode Rc = DataSource.Query(SQL, null, dtResult);
            if (Rc.Code <= 0) { throw new Exception(Rc.Summary); }

            return dtResult;
        }

        /// <summary>
        /// Same flow as BindDataNew, but the key table comes from GetBufferKeyNewOdd, which limits
        /// deposits by department rights instead of the house tree.
        /// </summary>
        public DataTable BindDataNewOdd(bool Restart, int CurrPage, int PageRows, string BindCondition, out int TotalCount)
        {
            DataTable dtTarget = GetBufferKeyNewOdd(Restart, BindCondition);
            TotalCount = dtTarget.Rows.Count;
            string strBindCondition = "where a.ID in (" + GetStringArray(dtTarget, CurrPage, PageRows) + ")\r\n";

            if (this.IsToExcel)
            {
                SelectDataSql = GetSelectDataSql();
            }

            if (NeedRoleRight())
            {
                strBindCondition += " and a.ChargeID in (select ChargeItemID from System_RoleChargeDepositItem  with (nolock) where roleid in (select roleid from system_roleuser  with (nolock) where userid = " + SystemUsers.UserID + ")) \n";
            }

            string SQL = SelectDataSql + FromAndJoinSql + strBindCondition + OrderSql;
            DataTable dtResult = new DataTable();
            ReturnCode Rc = DataSource.Query(SQL, null, dtResult);
            if (Rc.Code <= 0) { throw new Exception(Rc.Summary); }

            return dtResult;
        }

        /// <summary>
        /// Sends the filter values to a stored procedure that does its own paging and returns three
        /// result sets: the page rows, the total count and a totals row. A key missing from
        /// OCValues yields null from the Hashtable, which the CNull helpers convert before the
        /// value is passed.
        /// </summary>
        public DataTable BindDataNew(bool Restart, int CurrPage, int PageRows, string BindCondition, string ConditionSql, out int TotalCount)
        {
            //获得条件
            Hashtable OCValues = new Hashtable();
            string sCondition = GetStandardWhereSql(BindCondition, out OCValues);


            ParameterList Plist = new ParameterList();
            Plist.addParameter("@HouseID", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(OCValues["HouseID"]));
            Plist.addParameter("@ChargeID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt(OCValues["a_iChargeID_e"]));
            Plist.addParameter("@CustomerName", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(OCValues["b_sCustomerName_l"]));
            Plist.addParameter("@OperatorDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(OCValues["OperatorDate"]));
            Plist.addParameter("@SubtractType", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(OCValues["SubtractType"]));
            Plist.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            Plist.addParameter("@SubtractStartDate", SqlDbType.VarChar, 20, PublicFuction.CNullToStr(OCValues["a_sSubtractDate_more"]));
            Plist.addParameter("@SubtractEndDate", SqlDbType.VarChar, 20, PublicFuction.CNullToStr(OCValues["a_sSubtractDate_less"]));
            Plist.addParameter("@AddStartDate", SqlDbType.VarChar, 20, PublicFuction.CNullToStr(OCValues["a_sAddDate_more"]));
            Plist.addParameter("@AddEndDate", SqlDbType.VarChar, 20, PublicFuction.CNullToStr(OCValues["a_sAddDate_less"]));

            Plist.addParameter("@PageIndex", SqlDbType.Int, 0, CurrPage);
            Plist.addParameter("@PageSize", SqlDbType.Int, 0, PageRows);
            int sExcel = 0;
            if (IsToExcel)
            {
                sExcel = 1;
            }
            Plist.addParameter("@IsToExcel", SqlDbType.Int, 0, PublicFuction.CNullToInt(sExcel));

            DataTable resultTable = new DataTable();
            

            DataSet ds = new DataSet();

            // Company 118 runs its own variant of the procedure with the same parameters.
            string sPorcName = "Charge_Deposit_DepositBalanceDetail3";
            int iComapny = SystemCompany.Company.CompanyID;
            if (iComapny == 118)
            {
                sPorcName = "Charge_Deposit_DepositBalanceDetail3_118";
            }
            DataSource.RunProc(sPorcName, Plist, ds);
          

            resultTable = ds.Tables[0];
            // The second result set holds the total row count in its first cell.
            TotalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);

            // Page count rounds up. For example, TotalCount 45 with PageRows 20 gives
            // ceiling(2.25) = 3.
            double pageCount = Math.Ceiling(TotalCount / double.Parse(PageRows.ToString()));
            // Only on the last page and outside export is the totals row from the third result set
            // appended. In that row, CustomerName carries the label and only the three sum columns
            // are filled.
            if (CurrPage == pageCount && IsToExcel == false)
            {
                DataRow drow = resultTable.NewRow();
                drow["CustomerName"] = "合计";
                drow["AddSum"] = ds.Tables[2].Rows[0]["AddSum"].ToString();
                drow["Balance"] = ds.Tables[2].Rows[0]["Balance"].ToString();
                drow["SubtractSum"] = ds.Tables[2].Rows[0]["SubtractSum"].ToString();
                resultTable.Rows.Add(drow);
            }
            return resultTable;
        }

        public bool  NeedRoleRight()
        {
            string strSql = " declare @count int \r\nset @count=1\r\nif exists(select * from  System_RoleChargeDepositItem  with (nolock) where roleid in (select roleid from system_roleuser  with (nolock) where userid = @UserID))\r\nbegin\r\nselect @count=count(roleid) from system_roleuser  with (nolock) where userid = @UserID and RoleID not in (select RoleID from  System_RoleChargeDepositItem with (nolock) )\r\nend\t\r\nselect @count as NeedRoleCheck";
            ParameterList inPara = new ParameterList();
            inPara.addParameter("@UserID", SqlDbType.Int, 0, SystemUsers.UserID);
            DataTable tblTemp = new DataTable();
            COSystemLib.DataSource.Query(strSql, inPara, tblTemp);
            if (PublicFuction.CNullToInt(tblTemp.Rows[0][0]) == 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// With Restart, builds and runs the key query and caches its result. Without Restart, it
        /// returns whatever DataBuffer holds under BusinessKey, and only the Restart branches in
        /// this class store it there.
        /// </summary>
        public DataTable GetBufferKeyNew(bool Restart, string BindCondition)
        {
            DataTable dtbufferkey = new DataTable();
            if (Restart)
            {
                string strBindCondition = string.Empty;
                if (NeedRoleRight())
                {
                    strBindCondition += " and a.ChargeID in (select ChargeItemID from System_RoleChargeDepositItem  with (nolock) where roleid in (select roleid from system_roleuser  with (nolock) where userid = " + SystemUsers.UserID + ")) \n";
                }
                // Fills WhereSql, which is concatenated into the key query below.
                SetWhereSql(BindCondition);
                string strAuthority = "";

                Hashtable OCValues = new Hashtable();
                GetStandardWhereSql(BindCondition, out OCValues);

                // With a HouseID filter, the recursive CTE starts from the listed houses and walks
                // ParentID down to every descendant. The leading semicolon ends any previous
                // statement, as a WITH clause requires.
                if (OCValues.ContainsKey("HouseID"))
                {
                    //加载子房产
                    strAuthority = strAuthority + ";with cte as (select ID from CRM_HouseInfo with (nolock) where ID  in (" + ToHouseIdList(OCValues["HouseID"]) + ") union all " +
                        "\t\tselect b.ID from CRM_HouseInfo b  with (nolock) inner join cte c on b.ParentID = c.ID\t ) ";
                }
                else
                {
                    // Without a HouseID filter, the tree starts from the houses assigned to the
                    // current operator in CRM_OperatorHouse.
                    strAuthority = strAuthority + " ;WITH cte AS\t( SELECT h.ID FROM dbo.CRM_HouseInfo h with (nolock) inner join    CRM_OperatorHouse o with (nolock) on h.ID=o.HouseID where OperatorCode =" + SystemUsers.UserID + "\tUNION ALL" +
                        "\tSELECT b.ID FROM dbo.CRM_HouseInfo b with (nolock)  INNER JOIN cte c ON b.ParentID = c.ID\t)    ";
                }

                if (OCValues.ContainsKey("hidDepartmentID"))
                {
                    // An empty department value adds no filter; CNullToInt forces the inserted
                    // value to a number.
                    if (COSystemLib.Base.PublicFuction.CNullToStr(OCValues["hidDepartmentID"])!= "")
                    {
                        strBindCondition = strBindCondition + " and a.DepartmentID=" + COSystemLib.Base.PublicFuction.CNullToInt(OCValues["hidDepartmentID"]);
                    }
                }
               
                // The inner join to cte keeps only deposits whose house is in the tree. Grouping
                // by the key columns collapses the extra rows from the detail and bill joins to
                // one per deposit, and max(c.Remark) picks one remark. The z join matches
                // operator-house rows whose ancestor path contains the house, or whose house
                // appears in the house's own ancestor path, as a "|id|" segment.
                strAuthority = strAuthority + "select a.ID, a.CustomerID, a.ChargeID, max(c.Remark) as Remark \r\n" +
                "from Wygl_Charge_ChargeDeposit a with (nolock) \r\n" +
                "left join Wygl_Tenement_CustomerInfo b  with (nolock) on b.ID = a.CustomerID\r\n" +
                "left join CRM_HouseInfo y  with (nolock) on y.ID = a.HouseID\r\n" +
                "left join CRM_OperatorHouse z  with (nolock) on z.AncestorID like '%|' + convert(varchar(20),y.ID) + '|%' or y.AncestorID + convert(varchar(20),y.ID) + '|' like " +
                "+ '%|' + convert(varchar(20),z.HouseID) + '|%'\r\n" +
                "inner JOIN cte on cte.ID = a.HouseID\r\n" +
                "LEFT JOIN Wygl_Charge_ChargeDepositDetail c  with (nolock) ON c.MainID = a.ID \r\n" +
                "left join Bill_BillDetailBusiness f  with (nolock) on f.TableName = 'Wygl_Charge_ChargeDepositDetail' and f.BusinessID = c.ID\r\n" +
                "left join Bill_BillUsedDetail g  with (nolock) on g.ID = f.BillDetailID\r\n" +
                "left join Bill_BillUsed h  with (nolock) on h.ID = g.BillUsedID\r\n" + WhereSql + strBindCondition + "\r\n" + "group by a.ID, a.CustomerID, a.ChargeID\r\n";
                strAuthority += "order by a.CustomerID, a.ChargeID"; 

                ReturnCode RC = DataSource.Query(strAuthority, null, dtbufferkey);
                if (RC.Code <= 0) { throw new Exception(RC.Summary); }

                // Caches both the key table and the condition text, the latter under BusinessKey
                // plus "_CONDITION".
                DataBuffer.Instance.SetData(BusinessKey, dtbufferkey);
                DataBuffer.Instance.SetData(BusinessKey + "_CONDITION", SelectKeySql + FromAndJoinSql + WhereSql);
            }
            else
            {
                dtbufferkey = DataBuffer.Instance.GetData(BusinessKey) as DataTable;
            }
            return dtbufferkey;
        }

        /// <summary>
        /// Same caching contract as GetBufferKeyNew, but with no house CTE. Deposits are instead
        /// limited by an inner join to the table function of departments the user has rights to.
        /// </summary>
        public DataTable GetBufferKeyNewOdd(bool Restart, string BindCondition)
        {
            DataTable dtbufferkey = new DataTable();
            if (Restart)
            {
                string strBindCondition = string.Empty;
                if (NeedRoleRight())
                {
                    strBindCondition += " and a.ChargeID in (select ChargeItemID from System_RoleChargeDepositItem  with (nolock) where roleid in (select roleid from system_roleuser  with (nolock) where userid = " + SystemUsers.UserID + ")) \n";
                }
                SetWhereSql(BindCondition);

                Hashtable OCValues = new Hashtable();
                GetStandardWhereSql(BindCondition, out OCValues);

                if (OCValues.ContainsKey("hidDepartmentID"))
                {
                    if (COSystemLib.Base.PublicFuction.CNullToStr(OCValues["hidDepartmentID"]) != "")
                    {
                        strBindCondition = strBindCondition + " and a.DepartmentID=" + COSystemLib.Base.PublicFuction.CNullToInt(OCValues["hidDepartmentID"]);
                    }
                }
                string strAuthority = "select a.ID, a.CustomerID, a.ChargeID, max(c.Remark) as Remark \r\n" +
                  "from Wygl_Charge_ChargeDeposit a with (nolock) \r\n" +
                  "left join Wygl_Tenement_CustomerInfo b  with (nolock) on b.ID = a.CustomerID\r\n" +
                  "left join CRM_HouseInfo y  with (nolock) on y.ID = a.HouseID\r\n" +                
                  "LEFT JOIN Wygl_Charge_ChargeDepositDetail c  with (nolock) ON c.MainID = a.ID \r\n" +
                  "inner join Fn_System_UserDepartmentRight_GetDepartmentID(" + SystemUsers.UserID + ") ugd on ugd.DepartmentID=a.DepartmentID\r\n" +
                  "left join Bill_BillDetailBusiness f  with (nolock) on f.TableName = 'Wygl_Charge_ChargeDepositDetail' and f.BusinessID = c.ID\r\n" +
                  "left join Bill_BillUsedDetail g  with (nolock) on g.ID = f.BillDetailID\r\n" +
                  "left join Bill_BillUsed h  with (nolock) on h.ID = g.BillUsedID\r\n" + WhereSql + strBindCondition + "\r\n" + "group by a.ID, a.CustomerID, a.ChargeID\r\n";

                strAuthority += "order by a.CustomerID, a.ChargeID";

                ReturnCode RC = DataSource.Query(strAuthority, null, dtbufferkey);
                if (RC.Code <= 0) { throw new Exception(RC.Summary); }

                DataBuffer.Instance.SetData(BusinessKey, dtbufferkey);
                DataBuffer.Instance.SetData(BusinessKey + "_CONDITION", SelectKeySql + FromAndJoinSql + WhereSql);
            }
            else
            {
                dtbufferkey = DataBuffer.Instance.GetData(BusinessKey) as DataTable;
            }
            return dtbufferkey;
        }

        /// <summary>
        /// Variant that appends caller-supplied ConditionSql directly after WhereSql and applies no
        /// department filter. It also returns AddSum, Balance and SubtractSum, so these columns are
        /// added to the group by.
        /// </summary>
        public DataTable GetBufferKeyNew(bool Restart, string BindCondition, string ConditionSql)
        {
            DataTable dtbufferkey = new DataTable();
            if (Restart)
            {
                string strAuthority = "";
                SetWhereSql(BindCondition);

                Hashtable OCValues = new Hashtable();
                GetStandardWhereSql(BindCondition, out OCValues);

                if (OCValues.ContainsKey("HouseID"))
                {
                    //加载子房产
                    strAuthority = strAuthority + ";with cte as (select ID from CRM_HouseInfo with (nolock) where ID in (" + ToHouseIdList(OCValues["HouseID"]) + ") union all " +
                        "\t\tselect b.ID from CRM_HouseInfo b  with (nolock) inner join cte c on b.ParentID = c.ID\t ) ";
                }
                else
                {
                    strAuthority = strAuthority + " ;WITH cte AS\t( SELECT h.ID FROM dbo.CRM_HouseInfo h with (nolock) inner join    CRM_OperatorHouse o with (nolock) on h.ID=o.HouseID where OperatorCode =" + SystemUsers.UserID + "\tUNION ALL" +
                        "\tSELECT b.ID FROM dbo.CRM_HouseInfo b with (nolock)  INNER JOIN cte c ON b.ParentID = c.ID\t)    ";
                }
                strAuthority = strAuthority + "select a.ID, a.CustomerID, a.ChargeID, max(c.Remark) as Remark ," +
                      "isnull(a.AddSum,0) AddSum, a.Balance, isnull(a.SubtractSum,0) SubtractSum\r\n" +

                    "from Wygl_Charge_ChargeDeposit a with (nolock) \r\n" +
                    "left join Wygl_Tenement_CustomerInfo b  with (nolock) on b.ID = a.CustomerID\r\n" +
                    "left join CRM_HouseInfo y  with (nolock) on y.ID = a.HouseID\r\n" +
                           "inner JOIN cte on cte.ID = a.HouseID\r\n" +
                   "LEFT JOIN Wygl_Charge_ChargeDepositDetail c  with (nolock) ON c.MainID = a.ID\r\n" +
              "left join Bill_BillDetailBusiness f  with (nolock) on f.TableName = 'Wygl_Charge_ChargeDepositDetail' and f.BusinessID = c.ID\r\n" +
              "left join Bill_BillUsedDetail g  with (nolock) on g.ID = f.BillDetailID\r\n" +
              "left join Bill_BillUsed h  with (nolock) on h.ID = g.BillUsedID\r\n" +
                WhereSql + ConditionSql + "\r\n";
                if (NeedRoleRight())
                {
                    // Here the role condition tests c.ChargeID from the detail table and is
                    // appended after ConditionSql, before the group by.
                    strAuthority += "and c.ChargeID in (select ChargeItemID from System_RoleChargeDepositItem  with (nolock) where roleid in (select roleid from system_roleuser  with (nolock) where userid = " + SystemUsers.UserID + ")) \n";
                }
                strAuthority += "group by  a.ID, a.CustomerID,a.AddSum,a.Balance,a.SubtractSum, a.ChargeID  order by a.CustomerID, a.ChargeID";
                ReturnCode RC = DataSource.Query(strAuthority, null, dtbufferkey);
                if (RC.Code <= 0) { throw new Exception(RC.Summary); }

                DataBuffer.Instance.SetData(BusinessKey, dtbufferkey);
                DataBuffer.Instance.SetData(BusinessKey + "_CONDITION", SelectKeySql + FromAndJoinSql + WhereSql);
            }
            else
            {
                dtbufferkey = DataBuffer.Instance.GetData(BusinessKey) as DataTable;
            }
            return dtbufferkey;
        }

        /// <summary>
        /// Unfiltered-extra form of the overload below.
        /// </summary>
        public DataTable BindAllDataNew(string BindCondition)
        {
            return BindAllDataNew(BindCondition, "");
        }

        /// <summary>
        /// Returns all matching rows without paging. The CTE text goes first so that the ID
        /// subquery built by GetBindAllSql can join to cte within the same statement. SelectDataSql
        /// is used as it currently stands.
        /// </summary>
        public DataTable BindAllDataNew(string BindCondition, string ConditionSql)
        {
            DataTable dtResult = new DataTable();
            string strAuthority = "";
            Hashtable OCValues = new Hashtable();
            GetStandardWhereSql(BindCondition, out OCValues);

            if (OCValues.ContainsKey("HouseID"))
            {
                //加载子房产
                strAuthority = strAuthority + ";with cte as (select ID from CRM_HouseInfo with (nolock) where ID in (" + ToHouseIdList(OCValues["HouseID"]) + ") union all " +
                    "\t\tselect b.ID from CRM_HouseInfo b  with (nolock) inner join cte c on b.ParentID = c.ID\t ) ";
            }
            else
            {
                strAuthority = strAuthority + " ;WITH cte AS" +
                "\t( SELECT h.ID FROM dbo.CRM_HouseInfo h with (nolock) inner join    CRM_OperatorHouse o with (nolock) on h.ID=o.HouseID where OperatorCode =" + SystemUsers.UserID + 
                "\tUNION ALL" +
                "\tSELECT b.ID FROM dbo.CRM_HouseInfo b with (nolock)  INNER JOIN cte c ON b.ParentID = c.ID\t)    ";
            }
            // ConditionSql is placed inside the parentheses, so it further narrows the ID subquery
            // after any role condition.
            string SQL = strAuthority + SelectDataSql + FromAndJoinSql + "where a.ID in (\r\n" + GetBindAllSql(BindCondition) + ConditionSql + ")\r\n" + OrderSql;
            ReturnCode Rc = DataSource.Query(SQL, null, dtResult);
            if (Rc.Code <= 0) { throw new Exception(Rc.Summary); }
            return dtResult;
        }

        /// <summary>
        /// Splits on commas, drops empty parts, trims each part and parses it as a long, then
        /// rejoins. For example, "12, 7,,30" becomes "12,7,30". Non-numeric parts make long.Parse
        /// throw.
        /// </summary>
        private static string ToHouseIdList(object value)
        {
            string[] parts = COSystemLib.Base.PublicFuction.CNullToStr(value).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            return string.Join(",", parts.Select(p => long.Parse(p.Trim())));
        }

        /// <summary>
        /// Calls SetWhereSql, which appends to WhereSql again, and returns a distinct-ID select
        /// that depends on the cte defined by its caller.
        /// </summary>
        private string GetBindAllSql(string BindCondition)
        {          

            SetWhereSql(BindCondition);
            string strBindCondition = "select distinct a.ID\r\n" +
                "from Wygl_Charge_ChargeDeposit a with (nolock) \r\n" +
                "inner JOIN cte on cte.ID = a.HouseID\r\n" +
                "left join Wygl_Tenement_CustomerInfo b  with (nolock) on b.ID = a.CustomerID\r\n" +
                "left join CRM_HouseInfo y  with (nolock) on y.ID = a.HouseID\r\n" +                
                "LEFT JOIN Wygl_Charge_ChargeDepositDetail c  with (nolock) ON c.MainID = a.ID \r\n" +
                WhereSql + "\r\n";
            if (NeedRoleRight())
            {
                strBindCondition += " and a.ChargeID in (select ChargeItemID from System_RoleChargeDepositItem  with (nolock) where roleid in (select roleid from system_roleuser with (nolock)  where userid = " + SystemUsers.UserID + ")) \n";
            }
            return strBindCondition;
        }        
    }
}
