/*
 * Reads and changes owner (sales) and tenant records of houses and customers, and relays customer,
 * vehicle, message and repair data between these tables and the nwibms classes. Instance methods
 * build SQL text or a ParameterList and run it through DataSource.Query, Execute or RunProc. Most
 * of them turn a negative ReturnCode.Code into an exception, which their catch block rethrows as a
 * plain Exception carrying only the message. Many queries limit houses to those the logged-on user
 * may see, by matching '|'-separated AncestorID paths against crm_operatorhouse rows for the
 * session's UserID. The private helpers InList and AddParameter add parameters to a caller's list
 * before that list is run, and the static IBMS_ methods that have an on/off switch in
 * System_ParamValue return true without doing anything when it is off.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using COSystemLib;
using COSystemLib.Base;
using COSystemLib.Ado;
using System.Data.SqlClient;

namespace WyglClass.Tenement
{
    /// <summary>
    /// OwnerInfo 的摘要说明
    /// </summary>
    public class OwnerInfo
    {
        public OwnerInfo()
        {
        }

        public DataTable FindTenement(string HouseID, string Condition)
        {
            try
            {
                ParameterList pl = new ParameterList();
                pl.addParameter("@HouseID", SqlDbType.VarChar, 0, HouseID);
                // The temp table is created, filled, read and dropped inside this one batch, so
                // the DROP appended at the end must stay after the select that reads it.
                string sql =" CREATE TABLE #TempHouseID(HouseID BIGINT,ParendID BIGINT) \n"
                            +" INSERT INTO #TempHouseID (HouseID,ParendID) \n"
                            + " SELECT ID,ParentID FROM F_House_GetChildrenID(@HouseID)\n";
                // A missing date comes out as an empty string. Any other date goes through convert
                // style 126 cut to varchar(10), which keeps only the year-month-day part of the
                // ISO 8601 text. TenementStatus '1' is labelled 当前业主 (current owner), '0' is
                // labelled 历史业主 (past owner), and anything else 未知 (unknown). ChargeArea is
                // rounded through decimal(20,2), and a null isDelete counts as not deleted.
                sql +=   " select a.ContractID,a.ContractName, \n"
                       + " case when isnull(a.ContractDate,'') = '' then '' when isnull(a.ContractDate,'') <> '' then convert(varchar(10),a.ContractDate,126) end ContractDate, \n"
                       + " case when isnull(a.FromDate,'') = '' then '' when isnull(a.FromDate,'') <> '' then convert(varchar(10),a.FromDate,126) end FromDate, \n"
                       + " case when isnull(a.ToDate,'') = '' then '' when isnull(a.ToDate,'') <> '' then convert(varchar(10),a.ToDate,126) end ToDate, \n"
                     + " a.UnitPrice,a.Amount,convert(decimal(20,2),c.ChargeArea) ChargeArea ,a.Remark,b.CustomerID CustomerNum,b.CustomerName,isnull(y.HouseName,'') HouseName, \n"
                     + " case when TenementStatus = '1' then '当前业主' when TenementStatus = '0' then '历史业主' else '未知' end TenementStatusName from Wygl_Tenement_Sales a with(nolock) \n"
                        + " left join Wygl_Tenement_CustomerInfo b with(nolock) on a.CustomerID = b.ID \n"
                        + "  left join CRM_RoomInfo c with(nolock) on c.HouseID = a.HouseID \n"
                        +" left join CRM_HouseInfo y with(nolock) on y.ID = a.HouseID \n"
                        + " INNER JOIN #TempHouseID th ON th.HouseID = y.ID  \n"
                        + " where  1=1 and isnull(y.isDelete,0)=0 \n";
                // Condition is pasted as SQL text after the where clause and before the order by,
                // so it must be empty or begin with a connector such as " and ". It can use the
                // aliases a, b, c, y and th declared above.
                sql += Condition;
                sql += " order by a.ID \n";
                sql += "  DROP TABLE #TempHouseID";
                
                DataTable dt = new DataTable();
                // Query fills dt and reports through ReturnCode; a negative Code means the batch
                // failed, and its Message becomes the exception text.
                ReturnCode rc = DataSource.Query(sql, pl, dt);
                if (rc.Code < 0)
                {
                    throw new Exception(rc.Message);
                }

                return dt;
            }
            catch (Exception e)
            {
                // Only the message survives this rethrow: the new Exception drops the original
                // type, inner exception and stack trace, so callers can only catch Exception. Most
                // methods below end with the same pattern.
                throw new Exception(e.Message);
            } 
        }


        /// <summary>
        /// Five-argument form with no name filter. It passes an empty CustomerName, so only the
        /// CustomerID list can narrow customers, and its ResKind argument fills the HouseType slot.
        /// </summary>
        public DataTable FindCustomerTenement(string HouseID, string ResKind, string HouseKind, string Status, string CustomerID)
        {
            return FindCustomerTenement(HouseID, ResKind, HouseKind, Status, CustomerID, "");
        }
        /// <summary>
        /// Returns customer-house rows from two sources merged by UNION: ownership rows from
        /// Wygl_Tenement_Sales and rent rows from Wygl_Tenement_RentMaster, each limited to houses
        /// visible to the session's UserID. Both halves get the same optional filters: HouseID (""
        /// or "0" means none), comma lists of HouseType, HouseKind and CustomerID, Status, and a
        /// CustomerName substring when no CustomerID list is given. UNION also removes identical
        /// rows, such as one house repeated by several matching scope rows.
        /// </summary>
        public DataTable FindCustomerTenement(string HouseID, string HouseType, string HouseKind, string Status, string CustomerID, string CustomerName)
        {
            try
            {
                ParameterList pl = new ParameterList();
                // Each list is turned into parameters once, and the returned placeholder text is
                // pasted into both halves. For HouseType "1,'2'", InList adds @HouseType0 = 1 and
                // @HouseType1 = 2 and returns "@HouseType0,@HouseType1".
                string HouseTypeList = HouseType.Equals("") ? "" : InList(pl, "HouseType", HouseType);
                string HouseKindList = HouseKind.Equals("") ? "" : InList(pl, "HouseKind", HouseKind);
                // A CustomerID of "0" is treated like an empty one: no @CustomerID parameters are
                // made, and the name filter becomes possible.
                string CustomerIDList = (CustomerID.Equals("") || CustomerID.Equals("0")) ? "" : InList(pl, "CustomerID", CustomerID);
                // The scope join matches a house y to the user's rows x through '|'-separated ID
                // paths. x.AncestorID containing |y.id| means x lies below y, and y's path plus
                // its own ID containing |x.HouseID| means y is x or lies below it. With
                // y.AncestorID '|1|5|' and y.id 9, the text '|1|5|9|' matches an x.HouseID of 5.
                // The where on x.operatorcode drops rows with no match, so this left join acts as
                // an inner join.
                string sql = "SELECT * FROM (" +
                    "\tSelect \r\n\t\tA.ID,\r\n\t\tA.CustomerName,\r\n\t\tISNULL(y.HouseName,'') HouseName ,\r\n\t\tISNULL(z.[ChargeArea],0) ChargeArea,\r\n\t\tISNULL(z.[FloorSpace],0) FloorSpace,\r\n\t\tcase s.[TenementStatus] \r\n\t\t\tWHEN 0 THEN '历史业主'\r\n\t\t\tWHEN 1 THEN  '当前业主'\r\n\t\t\telse  '未知'\r\n\tEND Status,\r\n  y.[OrderStr]\r\n\tFrom Wygl_Tenement_CustomerInfo A with(nolock) \r\n\tLeft Join Wygl_Tenement_Sales S with(nolock) On A.ID = S.CustomerID \r\n\tLeft Join Crm_HouseInfo y with(nolock) On s.HouseID = Y.ID \r\n\tLEFT JOIN [CRM_RoomInfo] z with(nolock) ON s.[HouseID] =  z.[HouseID]\r\n\tLeft join crm_operatorhouse x with(nolock) on x.AncestorID like '%|'+convert(varchar(20),y.id)+'|%'  \r\n\tor y.AncestorID + convert(varchar(20),y.id) + '|'  like +'%|'+convert(varchar(20),x.HouseID)+'|%' \r\n where  x.operatorcode = " + HttpContext.Current.Session["UserID"].ToString() + " \n";
                // The house filter keeps houses whose own path plus ID contains |@HouseID|, that
                // is the house itself and every house below it in the path.
                if (!HouseID.Equals("") && !HouseID.Equals("0"))
                {
                    sql += " and S.HouseID IN( \r\n Select ID From Crm_HouseInfo y with(nolock) \r\n Where y.ancestorid + convert(varchar(20),y.id )+ '|'  like  '%|' + @HouseID + '|%'  ) ";
                }
                if (!HouseType.Equals(""))
                {
                    sql += " and z.[HouseType] IN (" + HouseTypeList + ") ";
                }
                if (!HouseKind.Equals(""))
                {
                    sql += " and z.HouseKind in (" + HouseKindList + ") ";
                }
                if (!Status.Equals(""))
                {
                    // @Status, like @HouseID and @CustomerName, is added to pl only in the second
                    // half, at the block that repeats this test. One registration serves both
                    // references because the same condition guards both halves. Removing or moving
                    // a second-half block would leave this reference with no value.
                    sql += " and s.[TenementStatus] = @Status ";
                }
                if (!CustomerID.Equals("") && !CustomerID.Equals("0"))
                {
                    // Here the list is tested against the customer row's ID. Only when no list is
                    // given does the else branch match CustomerName anywhere within the name
                    // through LIKE '%'+@CustomerName+'%'.
                    sql += "  and a.ID in (" + CustomerIDList + ") ";
                }
                else if (CustomerName.Length > 0)
                {
                    sql += " and a.CustomerName like '%' + @CustomerName + '%'";
                }
                // The second half has the same shape but joins RentMaster on RentCustomerID. It
                // labels status from IsCeased: 0 gives 历史租户 (past tenant), 1 gives 当前租户 (current
                // tenant), and anything else 未知. UNION needs both halves to give the same number
                // and order of columns, so a change to one column list must be copied to the
                // other.
                sql += " Union\r\n\tSelect \r\n\t\tA.ID,\r\n\t\tA.CustomerName,\r\n\t\tISNULL(y.HouseName,'') HouseName ,\r\n\t\tISNULL(z.[ChargeArea],0) ChargeArea,\r\n\t\tISNULL(z.[FloorSpace],0) FloorSpace,\r\n\t\tcase s.[IsCeased] \r\n\t\t\tWHEN 0 THEN '历史租户'\r\n\t\t\tWHEN 1 THEN  '当前租户'\r\n\t\t\telse  '未知'\r\n\tEND Status,\r\n  y.[OrderStr]\r\n\tFrom Wygl_Tenement_CustomerInfo A with(nolock) \r\n\tLeft Join Wygl_Tenement_RentMaster S with(nolock) On A.ID = S.RentCustomerID \r\n\tLeft Join Crm_HouseInfo y with(nolock) On s.HouseID = Y.ID \r\n\tLEFT JOIN [CRM_RoomInfo] z with(nolock) ON s.[HouseID] =  z.[HouseID]\r\n\tLeft join crm_operatorhouse x with(nolock) on x.AncestorID like '%|'+convert(varchar(20),y.id)+'|%'  \r\n\tor y.AncestorID + convert(varchar(20),y.id) + '|'  like +'%|'+convert(varchar(20),x.HouseID)+'|%' \r\n where  x.operatorcode = " + HttpContext.Current.Session["UserID"].ToString() + " \n";
                if (!HouseID.Equals("") && !HouseID.Equals("0"))
                {
                    sql += " and S.HouseID IN( \r\n Select ID From Crm_HouseInfo y with(nolock) \r\n Where y.ancestorid + convert(varchar(20),y.id )+ '|'  like  '%|' + @HouseID + '|%'  ) ";
                    pl.addParameter("@HouseID", SqlDbType.VarChar, 0, HouseID);
                }
                if (!HouseType.Equals(""))
                {
                    sql += " and z.[HouseType] IN (" + HouseTypeList + ") ";
                }
                if (!HouseKind.Equals(""))
                {
                    sql += " and z.HouseKind in (" + HouseKindList + ") ";
                }
                if (!Status.Equals(""))
                {
                    // In this half Status is compared with IsCeased instead of TenementStatus. One
                    // Status value therefore filters owners by ownership state and tenants by rent
                    // state; "1" keeps current owners and current tenants.
                    sql += "  and s.[IsCeased] = @Status";
                    pl.addParameter("@Status", SqlDbType.VarChar, 0, Status);
                }
                if (!CustomerID.Equals("") && !CustomerID.Equals("0"))
                {
                    // s.RentCustomerID equals A.ID through the join, so this picks the same
                    // customers that a.ID picked in the first half.
                    sql += " and s.RentCustomerID in (" + CustomerIDList + ") ";
                }
                else if (CustomerName.Length > 0)
                {
                    sql += " and a.CustomerName like '%' + @CustomerName + '%'";
                    pl.addParameter("@CustomerName", SqlDbType.VarChar, 0, CustomerName);
                }
                // Closes the derived table m. Sorting by OrderStr, then customer ID, then house
                // name interleaves the merged owner and tenant rows.
                sql += ") m ORDER BY OrderStr, m.ID,[HouseName]";
                DataTable dt = new DataTable();
                ReturnCode rc = DataSource.Query(sql, pl, dt);
                if (rc.Code < 0)
                {
                    throw new Exception(rc.Message);
                }

                return dt;
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// Returns every column of the sales rows of one house that have the given TenementStatus,
        /// plus customer number and name. A null Status is sent as an empty string, so it is
        /// compared as '' rather than being left out.
        /// </summary>
        public DataTable FindOwner(string HouseID, string Status)
        {
            try
            {
                ParameterList pl = new ParameterList();
                pl.addParameter("@HouseID", SqlDbType.VarChar, 0, HouseID);
                pl.addParameter("@Status", SqlDbType.VarChar, 0, Status ?? "");
                // CRM_HouseInfo is joined twice: c gives the name of the house in BelongHouseID,
                // and d gives the IsOutStore flag of the contract's own house, shown as 0 when
                // missing.
                string sql = " select a.*,b.CustomerID CustomerNum,b.CustomerName,isnull(c.HouseName,'') BelongHouseName,Isnull(d.IsOutStore,0) IsOutStore  from Wygl_Tenement_Sales a with(nolock) \n"
                           + " left join Wygl_Tenement_CustomerInfo b with(nolock) on a.CustomerID = b.ID \n"
                           + " left join CRM_HouseInfo c with(nolock) on c.ID = a.BelongHouseID \n"
                           + " left join CRM_HouseInfo d with(nolock) on d.ID = a.HouseID \n"
                           + " where a.HouseID = @HouseID and a.TenementStatus=@Status";

                DataTable dt = new DataTable();
                ReturnCode rc = DataSource.Query(sql, pl, dt);
                if (rc.Code < 0)
                {
                    throw new Exception(rc.Message);
                }

                return dt;
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }


        /// <summary>
        /// Same rows and filter as FindOwner(HouseID, Status), but with a fixed column list instead
        /// of a.*. The sales row's own ID, HouseID and TenementStatus are therefore not returned; a
        /// caller that needs them must use FindOwner.
        /// </summary>
        public DataTable FindOwnerNew(string HouseID, string Status)
        {
            try
            {
                ParameterList pl = new ParameterList();
                pl.addParameter("@HouseID", SqlDbType.VarChar, 0, HouseID);
                pl.addParameter("@Status", SqlDbType.VarChar, 0, Status ?? "");
                string sql = " select a.CustomerID,a.ContractID,a.BookDate,a.ContractDate,a.FromDate,a.ToDate,a.UnitPrice,\n"
                          +"  a.PayKind,a.Remark,a.ContractText,a.BelongHouseID,a.ContractName,a.SalesTeam,a.NewContractDate,\n"
                          +"  a.LicenseID,a.ReceiveDate,a.MortgageFundDate,a.Amount,a.IsMainHouse,a.FileID,\n"              
                          +"  b.CustomerID CustomerNum,b.CustomerName,isnull(c.HouseName,'') BelongHouseName,Isnull(d.IsOutStore,0) IsOutStore from Wygl_Tenement_Sales a with(nolock) \n"
                           + " left join Wygl_Tenement_CustomerInfo b with(nolock) on a.CustomerID = b.ID \n"
                           + " left join CRM_HouseInfo c with(nolock) on c.ID = a.BelongHouseID \n"
                           + " left join CRM_HouseInfo d with(nolock) on d.ID = a.HouseID \n"
                           + " where a.HouseID = @HouseID and a.TenementStatus=@Status";

                DataTable dt = new DataTable();
                ReturnCode rc = DataSource.Query(sql, pl, dt);
                if (rc.Code < 0)
                {
                    throw new Exception(rc.Message);
                }

                return dt;
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// Fetches the sales row with this ID, plus customer number, name and BelongHouseName.
        /// Unlike the two-argument overload it has no IsOutStore column.
        /// </summary>
        public DataTable FindOwner(string ID)
        {
            try
            {
                ParameterList pl = new ParameterList();
                pl.addParameter("@ID", SqlDbType.VarChar, 0, ID);
                string sql = " select a.*,b.CustomerID CustomerNum,b.CustomerName,isnull(c.HouseName,'') BelongHouseName from Wygl_Tenement_Sales a with(nolock) \n"
                           + " left join Wygl_Tenement_CustomerInfo b with(nolock) on a.CustomerID = b.ID left join CRM_HouseInfo c with(nolock) on c.ID = a.BelongHouseID \n"
                           + " where a.ID = @ID";

                DataTable dt = new DataTable();
                ReturnCode rc = DataSource.Query(sql, pl, dt);
                if (rc.Code < 0)
                {
                    throw new Exception(rc.Message);
                }

                return dt;
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// Counterpart of FindOwnerNew that selects by the sales row's ID: same fixed column list,
        /// no IsOutStore.
        /// </summary>
        public DataTable FindOwnerNew(string ID)
        {
            try
            {
                ParameterList pl = new ParameterList();
                pl.addParameter("@ID", SqlDbType.VarChar, 0, ID);
                string sql = " select a.CustomerID,a.ContractID,a.BookDate,a.ContractDate,a.FromDate,a.ToDate,a.UnitPrice,\n"
                          + "  a.PayKind,a.Remark,a.ContractText,a.BelongHouseID,a.ContractName,a.SalesTeam,a.NewContractDate,\n"
                          + " a.LicenseID,a.ReceiveDate,a.MortgageFundDate,a.Amount,a.IsMainHouse,a.FileID,\n"
                          +"  b.CustomerID CustomerNum,b.CustomerName,isnull(c.HouseName,'') BelongHouseName from Wygl_Tenement_Sales a with(nolock) \n"
                           + " left join Wygl_Tenement_CustomerInfo b with(nolock) on a.CustomerID = b.ID left join CRM_HouseInfo c with(nolock) on c.ID = a.BelongHouseID \n"
                           + " where a.ID = @ID";
               
                DataTable dt = new DataTable();
                ReturnCode rc = DataSource.Query(sql, pl, dt);
                if (rc.Code < 0)
                {
                    throw new Exception(rc.Message);
                }

                return dt;
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }


        /// <summary>
        /// Returns the customer columns (b.*) of each current owner ('1') of the house, one row per
        /// current sales row. Because the join is a left join, a sales row whose customer is
        /// missing still yields a row with every column null.
        /// </summary>
        public DataTable FindCurrOwnerByHouseID(string HouseID)
        {
            try
            {
                ParameterList pl = new ParameterList();
                pl.addParameter("@HouseID", SqlDbType.VarChar, 0, HouseID);
                string sql = " select b.* from Wygl_Tenement_Sales a with(nolock) \n"
                       + " left join Wygl_Tenement_CustomerInfo b with(nolock) on a.CustomerID = b.ID \n"
                       + " where a.HouseID = @HouseID and a.TenementStatus='1'";

                DataTable dt = new DataTable();
                ReturnCode rc = DataSource.Query(sql, pl, dt);
                if (rc.Code < 0)
                {
                    throw new Exception(rc.Message);
                }

                return dt;
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }
        /// <summary>
        /// 根据客户ＩＤ和用户ＩＤ　查询出可修改的房间
        /// </summary>
        public DataTable GetHouse(string CustomerID,string UserID)
        {
            // Unlike most methods here the ReturnCode is not checked, so a failed query returns
            // the table as Query left it instead of throwing. A house can appear more than once if
            // several of the user's scope rows cover it.
            ParameterList pl = new ParameterList();
            pl.addParameter("@CustomerID", SqlDbType.VarChar, 0, CustomerID);
            pl.addParameter("@UserID", SqlDbType.VarChar, 0, UserID);
            string sql = "select a.HouseID, b.HouseName\r\n"
            +"from Wygl_Tenement_Sales a with(nolock)\r\n"
            + "left join CRM_HouseInfo b with(nolock) on b.ID = a.HouseID\r\n"
            + "left join CRM_OperatorHouse x with(nolock) on x.AncestorID like '%|' + convert(varchar(20),b.ID) + '|%' or b.AncestorID + convert(varchar(20),b.ID) + '|'  like + '%|' + convert(varchar(20),x.HouseID) + '|%'\r\n"
            + "where a.CustomerID = @CustomerID and a.TenementStatus = 1 and x.OperatorCode = @UserID";
            DataTable dt = new DataTable();
            DataSource.Query(sql, pl, dt);
            return dt;
        }
        /// <summary>
        /// 根据客户ＩＤ和房间ＩＤ和用户ＩＤ　查询出可修改的房间
        /// </summary>
        public DataTable GetHouseAll(string CustomerID, string HouseID, string UserID)
        {           
            // Collects houses through four selects merged by UNION, which drops repeats. They are
            // the houses the customer currently owns (TenementStatus 1) and the houses the
            // customer currently rents (IsCeased 1). They also include houses currently rented by
            // any customer with a RentMaster row on @HouseID, whatever that row's IsCeased, and
            // houses currently owned by customers who currently rent @HouseID. Every part is
            // limited to @UserID's scope, and the ReturnCode is not checked.
            ParameterList pl = new ParameterList();
            pl.addParameter("@CustomerID", SqlDbType.VarChar, 0, CustomerID);
            pl.addParameter("@HouseID", SqlDbType.VarChar, 0, HouseID);
            pl.addParameter("@UserID", SqlDbType.VarChar, 0, UserID);
            string sql = "select a.HouseID, b.HouseName\r\n"
+ "from Wygl_Tenement_Sales a WITH(NOLOCK)\r\n"
+ "left join CRM_HouseInfo b WITH(NOLOCK) on b.ID = a.HouseID\r\n"
+ "left join CRM_OperatorHouse x WITH(NOLOCK) on x.AncestorID like '%|' + convert(varchar(20),b.ID) + '|%' or b.AncestorID + convert(varchar(20),b.ID) + '|'  like + '%|' + convert(varchar(20),x.HouseID) + '|%'\r\n"
+ "where a.CustomerID = @CustomerID and a.TenementStatus = 1 and x.OperatorCode = @UserID \r\n"
+ "union \r\n"
+ "select a.HouseID,b.HouseName\r\n"
+ "from wygl_Tenement_RentMaster a WITH(NOLOCK)\r\n"
+ "left join CRM_HouseInfo b WITH(NOLOCK) on b.ID = a.HouseID\r\n"
+ "left join CRM_OperatorHouse x WITH(NOLOCK) on x.AncestorID like '%|' + convert(varchar(20),b.ID) + '|%' or b.AncestorID + convert(varchar(20),b.ID) + '|'  like + '%|' + convert(varchar(20),x.HouseID) + '|%'\r\n"
+ "where a.RentCustomerID = @CustomerID\r\n"
+ "and a.IsCeased = 1 and x.OperatorCode = @UserID\r\n"
+"union \r\n"
+ "select a.HouseID,b.HouseName\r\n"
+ "from wygl_Tenement_RentMaster a WITH(NOLOCK)\r\n"
+ "left join CRM_HouseInfo b WITH(NOLOCK) on b.ID = a.HouseID\r\n"
+ "left join CRM_OperatorHouse x WITH(NOLOCK) on x.AncestorID like '%|' + convert(varchar(20),b.ID) + '|%' or b.AncestorID + convert(varchar(20),b.ID) + '|'  like + '%|' + convert(varchar(20),x.HouseID) + '|%'\r\n"
+ "where a.Rentcustomerid in (select Rentcustomerid from wygl_Tenement_RentMaster WITH(NOLOCK) where houseid =@HouseID)\r\n"
+ "and a.IsCeased = 1 and x.OperatorCode = @UserID\r\n"
+ "union\r\n"
+"select a.HouseID, b.HouseName\r\n"
+ "from Wygl_Tenement_Sales a WITH(NOLOCK)\r\n"
+ "left join CRM_HouseInfo b WITH(NOLOCK) on b.ID = a.HouseID\r\n"
+ "left join CRM_OperatorHouse x WITH(NOLOCK) on x.AncestorID like '%|' + convert(varchar(20),b.ID) + '|%' or b.AncestorID + convert(varchar(20),b.ID) + '|'  like + '%|' + convert(varchar(20),x.HouseID) + '|%'\r\n"
+ "where a.customerid in (select Rentcustomerid from wygl_Tenement_RentMaster WITH(NOLOCK) where houseid = @HouseID and IsCeased = 1)\r\n"
+ "and a.TenementStatus = 1 and x.OperatorCode = @UserID\r\n";
            DataTable dt = new DataTable();
            DataSource.Query(sql, pl, dt);
            return dt;
        }

        /// <summary>
        /// Lists the past owners (TenementStatus '0') of a house, newest sales row first by ID. It
        /// adds the customer's number and name, the customer row ID as CID, and the UserName of the
        /// system user stored in OpUserID.
        /// </summary>
        public DataTable BindOwner(string HouseID)
        {
            try
            {
                ParameterList pl = new ParameterList();
                pl.addParameter("@HouseID", SqlDbType.VarChar, 0, HouseID);
                string sql = " select a.*,b.CustomerID CustomerNum,b.CustomerName,b.ID CID,C.UserName  from Wygl_Tenement_Sales a with(nolock) \n"
                           + " left join Wygl_Tenement_CustomerInfo b with(nolock) on a.CustomerID = b.ID left join system_users c with(nolock) on a.OpUserID = c.UserID where a.HouseID = "
                           + "@HouseID and a.TenementStatus='0' order by a.ID desc ";

                DataTable dt = new DataTable();
                ReturnCode rc = DataSource.Query(sql, pl, dt);
                if (rc.Code < 0)
                {
                    throw new Exception(rc.Message);
                }

                return dt;
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }


        /// <summary>
        /// True when SalesID is the highest sales-row ID among the house's past owners. For past
        /// rows 12 and 15, MAX gives 15, so "15" returns true and "12" false; the test is a string
        /// compare, so "015" is false. MAX always yields one row, and with no past owners its NULL
        /// reads as an empty string, so any non-empty SalesID gives false.
        /// </summary>
        public bool IsPreOwnerOfCurrOwner(string HouseID, string SalesID)
        {
            try
            {
                ParameterList pl = new ParameterList();
                pl.addParameter("@HouseID", SqlDbType.VarChar, 0, HouseID);
                string sql = " select max(ID) as ID from Wygl_Tenement_Sales a with(nolock) \n"
                           + " where a.HouseID = @HouseID and a.TenementStatus='0'";

                DataTable dt = new DataTable();
                ReturnCode rc = DataSource.Query(sql, pl, dt);
                if (rc.Code < 0)
                {
                    throw new Exception(rc.Message);
                }

                if (dt.Rows.Count > 0)
                {
                    return SalesID.Equals(dt.Rows[0]["ID"].ToString());
                }
                else
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// 增加新业主
        /// </summary>
        /// <param name="CustomerID">客户ID</param>
        /// <param name="HouseID">房间ID</param>
        /// <param name="IsMainHouse">是否主业主</param>
        /// <param name="ContractID">合同编号</param>
        /// <param name="ContractName">合同名称</param>
        /// <param name="ContractDate">签约日期</param>
        /// <param name="LicenseID">买卖合约编号</param>
        /// <param name="FromDate">合同起始日期</param>
        /// <param name="ToDate">合同截至日期</param>
        /// <param name="ReceiveDate">收楼日期</param>
        /// <param name="MoveInDate">迁入日期</param>
        /// <param name="MortgageFundDate">按揭日期</param>
        /// <param name="UnitPrice">单价</param>
        /// <param name="Amount">楼款金额</param>
        /// <param name="CurrencyID">币别</param>
        /// <param name="Remark">备注</param>
        /// <param name="ContractText">合同描述</param>
        /// <param name="FileID">合同范本</param>
        /// <param name="DealUserID">操作人</param>
        public void AddOwner(string CustomerID, string HouseID, string IsMainHouse, string ContractID, string ContractName, string ContractDate,
            string LicenseID, string FromDate, string ToDate, string ReceiveDate, string MoveInDate, string MortgageFundDate,
            decimal UnitPrice, decimal Amount, string CurrencyID, string Remark, string ContractText, int FileID, int DealUserID
            , string BelongHouseID, int IsChangeHouseChargeStandardCustomer, string BookDate, int PayKind, string SalesTeam, int IsTransfer, string OldContractDate,int IsOutStore)
        {
            // rc starts as an empty ReturnCode and is replaced by the procedure's result. The
            // insert itself and its rules live in Tenement_Owner_Add.
            ReturnCode rc = new ReturnCode();
            try
            {
                ParameterList pl = new ParameterList();
                pl.addParameter("@CustomerID", SqlDbType.BigInt, 0, CustomerID);
                pl.addParameter("@HouseID", SqlDbType.BigInt, 0, HouseID);
                // A null or empty IsMainHouse is sent as "0".
                pl.addParameter("@IsMainHouse", SqlDbType.VarChar, 20, string.IsNullOrEmpty(IsMainHouse) ? "0" : IsMainHouse);
                pl.addParameter("@ContractID", SqlDbType.VarChar, 20, ContractID);
                pl.addParameter("@ContractName", SqlDbType.VarChar, 60, ContractName);
                // Date strings go through AddParameter: a blank string becomes a null DateTime,
                // and anything else is parsed by PublicFuction.CStrToDate. None of these strings
                // may be null, because AddParameter calls Trim on them.
                AddParameter(pl, "ContractDate", ContractDate);
                pl.addParameter("@LicenseID", SqlDbType.VarChar, 20, LicenseID);
                AddParameter(pl, "FromDate", FromDate);
                AddParameter(pl, "ToDate", ToDate);
                AddParameter(pl, "ReceiveDate", ReceiveDate);
                AddParameter(pl, "MoveInDate", MoveInDate);
                AddParameter(pl, "MortgageFundDate", MortgageFundDate);
                pl.addParameter("@UnitPrice", SqlDbType.Decimal, 0, UnitPrice);
                pl.addParameter("@Amount", SqlDbType.Decimal, 0, Amount);
                // An empty CurrencyID is sent as "0". CurrencyID must not be null, since its
                // Length is read.
                pl.addParameter("@CurrencyID", SqlDbType.Int, 0, CurrencyID.Length == 0 ? "0" : CurrencyID);
                pl.addParameter("@Remark", SqlDbType.VarChar, 250, Remark);
                pl.addParameter("@ContractText", SqlDbType.Text, 0, ContractText);
                pl.addParameter("@FileID", SqlDbType.Int, 250, FileID);
                pl.addParameter("@DealUserID", SqlDbType.Int, 0, DealUserID);
                pl.addParameter("@BelongHouseID", SqlDbType.BigInt, 0, BelongHouseID);
                pl.addParameter("@IsChangeHouseChargeStandardCustomer", SqlDbType.Int, 4, IsChangeHouseChargeStandardCustomer);
                AddParameter(pl, "BookDate", BookDate);
                pl.addParameter("@PayKind", SqlDbType.TinyInt, 0, PayKind);
                pl.addParameter("@SalesTeam", SqlDbType.NVarChar, 100, SalesTeam);
                pl.addParameter("@IsTransfer", SqlDbType.Int, 4, IsTransfer);
                AddParameter(pl, "OldContractDate", OldContractDate);
                pl.addParameter("@IsOutStore", SqlDbType.Int, 4, IsOutStore);
                rc = DataSource.RunProc("Tenement_Owner_Add", pl);
                // The list is cleared after the call; rc already holds the result, so the check
                // below is unaffected.
                pl.clareParameters();
                if (rc.Code < 0)
                {
                    // This throw carries no message. After the catch rethrows it, the caller sees
                    // the generic Exception text, not rc.Message.
                    throw new Exception();
                }
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// Overload without IsTransfer; it passes 0 for it.
        /// </summary>
        public void AddOwner(string CustomerID, string HouseID, string IsMainHouse, string ContractID, string ContractName, string ContractDate,
            string LicenseID, string FromDate, string ToDate, string ReceiveDate, string MoveInDate, string MortgageFundDate,
            decimal UnitPrice, decimal Amount, string CurrencyID, string Remark, string ContractText, int FileID, int DealUserID
            , string BelongHouseID, int IsChangeHouseChargeStandardCustomer, string BookDate, int PayKind, string SalesTeam, string OldContractDate,int IsOutStore)
        {
            AddOwner(CustomerID, HouseID, IsMainHouse, ContractID, ContractName, ContractDate, LicenseID, FromDate, ToDate, ReceiveDate, MoveInDate, MortgageFundDate,
                UnitPrice, Amount, CurrencyID, Remark, ContractText, FileID, DealUserID, BelongHouseID, IsChangeHouseChargeStandardCustomer, BookDate, PayKind, SalesTeam, 0, OldContractDate, IsOutStore);
        }

        /// <summary>
        /// Overload without BookDate, PayKind and SalesTeam. BookDate "" becomes a null date
        /// through AddParameter, PayKind is 0 and SalesTeam is "".
        /// </summary>
        public void AddOwner(string CustomerID, string HouseID, string IsMainHouse, string ContractID, string ContractName, string ContractDate,
           string LicenseID, string FromDate, string ToDate, string ReceiveDate, string MoveInDate, string MortgageFundDate,
           decimal UnitPrice, decimal Amount, string CurrencyID, string Remark, string ContractText, int FileID, int DealUserID
           , string BelongHouseID, int IsChangeHouseChargeStandardCustomer, int IsTransfer, string OldContractDate,int IsOutStore)
        {
            AddOwner(CustomerID, HouseID, IsMainHouse, ContractID, ContractName, ContractDate, LicenseID, FromDate, ToDate, ReceiveDate, MoveInDate, MortgageFundDate,
                UnitPrice, Amount, CurrencyID, Remark, ContractText, FileID, DealUserID, BelongHouseID, IsChangeHouseChargeStandardCustomer, "", 0, "", IsTransfer, OldContractDate, IsOutStore);
        }

        /// <summary>
        /// Shortest overload: besides the defaults of the one above, IsTransfer is 0,
        /// OldContractDate repeats ContractDate, and IsOutStore is 2.
        /// </summary>
        public void AddOwner(string CustomerID, string HouseID, string IsMainHouse, string ContractID, string ContractName, string ContractDate,
           string LicenseID, string FromDate, string ToDate, string ReceiveDate, string MoveInDate, string MortgageFundDate,
           decimal UnitPrice, decimal Amount, string CurrencyID, string Remark, string ContractText, int FileID, int DealUserID
           , string BelongHouseID, int IsChangeHouseChargeStandardCustomer)
        {
            AddOwner(CustomerID, HouseID, IsMainHouse, ContractID, ContractName, ContractDate, LicenseID, FromDate, ToDate, ReceiveDate, MoveInDate, MortgageFundDate,
                UnitPrice, Amount, CurrencyID, Remark, ContractText, FileID, DealUserID, BelongHouseID, IsChangeHouseChargeStandardCustomer, "", 0, "", 0, ContractDate, 2);
        }

        /// <summary>
        /// 修改现有业主
        /// </summary>
        /// <param name="ID">合同ID</param>
        /// <param name="IsMainHouse">是否主业主</param>
        /// <param name="ContractID">合同编号</param>
        /// <param name="ContractName">合同名称</param>
        /// <param name="ContractDate">签约日期</param>
        /// <param name="LicenseID">买卖合约编号</param>
        /// <param name="FromDate">合同起始日期</param>
        /// <param name="ToDate">合同截至日期</param>
        /// <param name="ReceiveDate">收楼日期</param>
        /// <param name="MoveInDate">迁入日期</param>
        /// <param name="UnitPrice">单价</param>
        /// <param name="Amount">楼款金额</param>
        /// <param name="CurrencyID">币别</param>
        /// <param name="Remark">备注</param>
        /// <param name="ContractText">合同描述</param>
        /// <param name="FileID">合同范本</param>
        public void EditOwner(string ID, int PayKind, string IsMainHouse, string ContractID, string ContractName, string ContractDate,
            string LicenseID, string FromDate, string ToDate, string ReceiveDate, string MoveInDate, 
            decimal UnitPrice, decimal Amount, string CurrencyID, string Remark, string ContractText, int FileID)
        {
            // The fields this overload does not take go as null, so the update keeps their stored values.
            EditOwner(ID, PayKind, IsMainHouse, ContractID, ContractName, ContractDate, LicenseID, FromDate, ToDate, ReceiveDate, MoveInDate,
                UnitPrice, Amount, CurrencyID, Remark, ContractText, FileID, null, null, null, null, null, null, null, null, 2);        
        }

        /// <summary>
        /// Updates one sales row in a begin/commit batch, and in the same batch the house's
        /// IsOutStore flag and the type of the contract's customer. ContractDate is stored in
        /// NewContractDate, while the ContractDate column is written only from OldContractDate.
        /// Fields passed through ?? "" are always overwritten, even with an empty string. Fields
        /// wrapped in COALESCE keep their stored value when the argument is null.
        /// </summary>
        public void EditOwner(string ID, int PayKind, string IsMainHouse, string ContractID, string ContractName, string ContractDate, 
            string LicenseID, string FromDate, string ToDate, string ReceiveDate, string MoveInDate, 
            decimal UnitPrice, decimal Amount, string CurrencyID, string Remark, string ContractText, int FileID
            , string NewAddress,string NewContactInfo,string MoveHouseCard,string MoveHouseDate,string TransferDate,string BelongHouseID,string MortgageFundDate,string OldContractDate,int IsOutStore)
        {
            try
            {
                ParameterList pl = new ParameterList();
                // PayKind, UnitPrice, Amount and FileID are written into the SQL text in their
                // string form rather than as parameters. OpUserID takes SystemUsers.UserID, and
                // UpdateDate comes from the server's getdate().
                string sql = " begin transaction \n update Wygl_Tenement_Sales set ContractID=@ContractID,PayKind='" + PayKind + "',ContractName=@ContractName, \n "
                    + " NewContractDate=@ContractDate,LicenseID=@LicenseID,FromDate=@FromDate"
                    + ",ToDate=@ToDate,MortgageFundDate=COALESCE(@MortgageFundDate,MortgageFundDate),\n "
                    + " ReceiveDate=@ReceiveDate,MoveInDate=@MoveInDate"
                    + ",UnitPrice=" + UnitPrice + ",Amount=" + Amount
                    + ",CurrencyID=@CurrencyID, \n "
                    + " NewAddress=COALESCE(@NewAddress,NewAddress),NewContactInfo=COALESCE(@NewContactInfo,NewContactInfo)"
                    +",MoveHouseCard=COALESCE(@MoveHouseCard,MoveHouseCard),MoveHouseDate=COALESCE(@MoveHouseDate,MoveHouseDate),TransferDate=COALESCE(@TransferDate,TransferDate), \n "
                    + " Remark=@Remark,ContractText=@ContractText"
                    + ",FileID=" + FileID + ", BelongHouseID=COALESCE(@BelongHouseID,BelongHouseID)"
                    + ",UpdateDate=getdate(),OpUserID='" + SystemUsers.UserID + "'";
                pl.addParameter("@ContractID", SqlDbType.VarChar, 0, ContractID ?? "");
                pl.addParameter("@ContractName", SqlDbType.VarChar, 0, ContractName ?? "");
                pl.addParameter("@ContractDate", SqlDbType.VarChar, 0, ContractDate ?? "");
                pl.addParameter("@LicenseID", SqlDbType.VarChar, 0, LicenseID ?? "");
                pl.addParameter("@FromDate", SqlDbType.VarChar, 0, FromDate ?? "");
                pl.addParameter("@ToDate", SqlDbType.VarChar, 0, ToDate ?? "");
                // MortgageFundDate, like the address, card, move, transfer and BelongHouseID
                // values below, is passed without ?? "". A null therefore reaches COALESCE and
                // leaves the column as it is.
                pl.addParameter("@MortgageFundDate", SqlDbType.VarChar, 0, MortgageFundDate);
                pl.addParameter("@ReceiveDate", SqlDbType.VarChar, 0, ReceiveDate ?? "");
                pl.addParameter("@MoveInDate", SqlDbType.VarChar, 0, MoveInDate ?? "");
                pl.addParameter("@CurrencyID", SqlDbType.VarChar, 0, CurrencyID ?? "");
                pl.addParameter("@NewAddress", SqlDbType.VarChar, 0, NewAddress);
                pl.addParameter("@NewContactInfo", SqlDbType.VarChar, 0, NewContactInfo);
                pl.addParameter("@MoveHouseCard", SqlDbType.VarChar, 0, MoveHouseCard);
                pl.addParameter("@MoveHouseDate", SqlDbType.VarChar, 0, MoveHouseDate);
                pl.addParameter("@TransferDate", SqlDbType.VarChar, 0, TransferDate);
                pl.addParameter("@Remark", SqlDbType.VarChar, 0, Remark ?? "");
                pl.addParameter("@ContractText", SqlDbType.Text, 0, ContractText ?? "");
                pl.addParameter("@BelongHouseID", SqlDbType.VarChar, 0, BelongHouseID);
                // @ID selects the row to update, and the later statements also use it to find the
                // house and the customer through that row.
                pl.addParameter("@ID", SqlDbType.VarChar, 0, ID);
                // The ContractDate assignment is appended before the where clause, so this block
                // must stay ahead of the line that adds it. An empty or null OldContractDate
                // leaves ContractDate unchanged.
                if (!string.IsNullOrEmpty(OldContractDate))
                {
                    sql += ",ContractDate=@OldContractDate";
                    pl.addParameter("@OldContractDate", SqlDbType.VarChar, 0, OldContractDate);
                }
                sql += " where ID = @ID \n";
               

                // 2 means leave the house flag alone, and the first EditOwner overload passes 2.
                // Any other value is written to IsOutStore of the house found through the sales
                // row; for example 1 sets that flag to 1.
                if (IsOutStore !=2)
                {
                    sql += " UPDATE dbo.CRM_HouseInfo SET IsOutStore = " + IsOutStore + " where ID=(SELECT HouseID FROM Wygl_Tenement_Sales WITH(nolock) WHERE ID = @ID) \n";

                }

                // The customer update replaces the first character of CustomerType with '1' and
                // keeps the next seven, so '00101000' becomes '10101000'. Each @@Error test reads
                // only the statement just before it, so each check must follow the update it
                // guards. UpdateUserID comes from the session's UserID, written into the text.
                sql +=  " if @@Error<>0 \n"+
                        " begin \n"+
                        "  rollback transaction \n"+
                        " end \n"+
                        " update Wygl_Tenement_CustomerInfo set CustomerType = '1'+substring(CustomerType,2,7),UpdateUserID=" + System.Web.HttpContext.Current.Session["UserID"].ToString() + ",UpdateDate=GETDATE()  where ID=(select CustomerID "+
                        " from Wygl_Tenement_Sales with(nolock) where ID=@ID ) \n" +
                        " if @@Error<>0 \n"+
                        " begin \n"+
                        "  rollback transaction \n" +
                        " end \n" +
                        " commit transaction";

                
                // Execute runs the whole batch in one call, and a negative Code raises its
                // Message.
                ReturnCode rc = DataSource.Execute(sql, pl);
                if (rc.Code < 0)
                {
                    throw new Exception(rc.Message);
                }
            }
            catch (Exception e)
            {
                throw new Exception(e.Message); 
            }        
        }



        /// <summary>
        /// 修改合同时删除合同业主绑定的房间的底数记录，以便重新生成记录
        /// </summary>
        public void DelMeterDegreesOnUpdate(string SalesID)
        {
            // Removes a sales record's meter-degree rows that are not closed (IsClosing = 0),
            // together with the charge-detail rows they point to. The charge details go first
            // because their delete finds IDs through the meter-degree rows that the next statement
            // removes. Swapping the two deletes would leave those details behind.
            ParameterList pl = new ParameterList();
            pl.addParameter("@SalesID", SqlDbType.VarChar, 0, SalesID);
            string sql = "begin transaction\r\n" +
                   " declare @CustomerChargeDetailID bigint \r\n"+
                   "select  @CustomerChargeDetailID =  CustomerChargeDetailID from Wygl_Charge_HouseMeterDegrees with(nolock) \r\n"+
                   " where  SalesRecordID =@SalesID and IsClosing=0\r\n"+
                    "delete from [Wygl_Charge_CustomerChargeDetail] where ID in (select CustomerChargeDetailID from Wygl_Charge_HouseMeterDegrees where SalesRecordID = @SalesID and IsClosing=0)\r\n"+
                    "delete from Wygl_Charge_HouseMeterDegrees  where SalesRecordID = @SalesID and IsClosing=0\r\n"+
                    " if @@Error<>0 \n" +
                    " begin \n" +
                    "  rollback transaction \n" +
                    " end \n" +
                    " commit transaction";
            try
            {
                
                ReturnCode rc = DataSource.Execute(sql, pl);
                if (rc.Code < 0)
                {
                    throw new Exception(rc.Message);
                }
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }        
        }

        /// <summary>
        /// 判断业主的合同有没有使用过
        /// </summary>
        public DataTable IsExistsNotClosingMeterDegreesOnHouse(string HouseID)
        {
            // Returns a house's meter-degree rows with IsClosing = 0 and flag = 0; an empty table
            // means none exist.
            ParameterList pl = new ParameterList();
            pl.addParameter("@HouseID", SqlDbType.VarChar, 0, HouseID);
            string sql = " select * from Wygl_Charge_HouseMeterDegrees with(nolock)  " +
                     "  where IsClosing=0 " +
                     "  and flag=0 " +
                     " and HouseID=@HouseID";
            try
            {
                DataTable dt = new DataTable();
                ReturnCode rc = DataSource.Query(sql, pl, dt);
                if (rc.Code < 0)
                {
                    throw new Exception(rc.Message);
                }
                return dt;
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }        
        }
        /// <summary>
        /// 停止业主资格
        /// </summary>
        /// <param name="CustomerID">客户ID</param>
        /// <param name="HouseID">房间ID</param>
        /// <param name="Remark"></param>
        /// <param name="DealUserID">操作人</param>
        public void StopOwner(string CustomerID, string HouseID, string Remark, int DealUserID)
        {
            // Shortest form: the address, contact, card and date arguments are empty strings,
            // which AddParameter turns into null dates for the two date fields, and IsStopTransfer
            // is 0.
            StopOwner(CustomerID, HouseID, Remark, DealUserID, "", "", "", "", "", 0);
        }

        /// <summary>
        /// 停止业主资格
        /// </summary>
        /// <param name="CustomerID">客户ID</param>
        /// <param name="HouseID">房间ID</param>
        /// <param name="DealUserID">操作人</param>
        public void StopOwner(string CustomerID, string HouseID, string Remark, int DealUserID, int IsStopTransfer)
        {
            // Same defaults as above, but passes the caller's IsStopTransfer.
            StopOwner(CustomerID, HouseID, Remark, DealUserID, "", "", "", "", "", IsStopTransfer);
        }

        /// <summary>
        /// 停止业主资格
        /// </summary>
        /// <param name="CustomerID">客户ID</param>
        /// <param name="HouseID">房间ID</param>
        /// <param name="DealUserID">操作人</param>
        /// <param name="NewAddress">新地址</param>
        /// <param name="NewContactInfo">新联系方式</param>
        /// <param name="MoveHouseCard">迁入证</param>
        /// <param name="MoveHouseDate">迁入日期</param>
        /// <param name="TransferDate">过户日期</param>
        /// <param name="IsStopTransfer">是否停止过户</param>

        public void StopOwner(string CustomerID, string HouseID, string Remark, int DealUserID,
                             string NewAddress, string NewContactInfo, string MoveHouseCard, string MoveHouseDate, string TransferDate,int IsStopTransfer)
        {
            // Sends the stop request to Tenement_Owner_Stop. This form omits
            // @IsChangeHouseChargeStandardCustomer, which only the eleven-argument overload sends.
            // MoveHouseDate and TransferDate must not be null, because AddParameter trims them.
            ReturnCode rc = new ReturnCode();
            try
            {
                ParameterList pl = new ParameterList();
                pl.addParameter("@CustomerID", SqlDbType.BigInt, 0, CustomerID);
                pl.addParameter("@HouseID", SqlDbType.BigInt, 0, HouseID);
                pl.addParameter("@NewAddress", SqlDbType.VarChar, 100, NewAddress);
                pl.addParameter("@NewContactInfo", SqlDbType.VarChar, 100, NewContactInfo);
                pl.addParameter("@MoveHouseCard", SqlDbType.VarChar, 50, MoveHouseCard);
                AddParameter(pl, "MoveHouseDate", MoveHouseDate);
                AddParameter(pl, "TransferDate", TransferDate);
                pl.addParameter("@Remark", SqlDbType.VarChar, 250, Remark);
                pl.addParameter("@DealUserID", SqlDbType.Int, 0, DealUserID);
                pl.addParameter("@IsStopTransfer", SqlDbType.Int, 0,IsStopTransfer);
                rc = DataSource.RunProc("Tenement_Owner_Stop", pl);
                pl.clareParameters();
                if (rc.Code < 0)
                {
                    throw new Exception();
                }
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// 停止业主资格
        /// </summary>
        /// <param name="CustomerID">客户ID</param>
        /// <param name="HouseID">房间ID</param>
        /// <param name="DealUserID">操作人</param>
        /// <param name="NewAddress">新地址</param>
        /// <param name="NewContactInfo">新联系方式</param>
        /// <param name="MoveHouseCard">迁入证</param>
        /// <param name="MoveHouseDate">迁入日期</param>
        /// <param name="TransferDate">过户日期</param>
        /// <param name="IsStopTransfer">是否停止过户</param>

        public void StopOwner(string CustomerID, string HouseID, string Remark, int DealUserID,
                             string NewAddress, string NewContactInfo, string MoveHouseCard, string MoveHouseDate, string TransferDate, int IsStopTransfer,int IsChangeHouseChargeStandardCustomer)
        {
            // Same call as the ten-argument form, plus @IsChangeHouseChargeStandardCustomer. The
            // shorter StopOwner overloads route to the ten-argument form, not to this one.
            ReturnCode rc = new ReturnCode();
            try
            {
                ParameterList pl = new ParameterList();
                pl.addParameter("@CustomerID", SqlDbType.BigInt, 0, CustomerID);
                pl.addParameter("@HouseID", SqlDbType.BigInt, 0, HouseID);
                pl.addParameter("@NewAddress", SqlDbType.VarChar, 100, NewAddress);
                pl.addParameter("@NewContactInfo", SqlDbType.VarChar, 100, NewContactInfo);
                pl.addParameter("@MoveHouseCard", SqlDbType.VarChar, 50, MoveHouseCard);
                AddParameter(pl, "MoveHouseDate", MoveHouseDate);
                AddParameter(pl, "TransferDate", TransferDate);
                pl.addParameter("@Remark", SqlDbType.VarChar, 250, Remark);
                pl.addParameter("@DealUserID", SqlDbType.Int, 0, DealUserID);
                pl.addParameter("@IsStopTransfer", SqlDbType.Int, 0, IsStopTransfer);
                pl.addParameter("@IsChangeHouseChargeStandardCustomer", SqlDbType.Int, 4, IsChangeHouseChargeStandardCustomer);
                rc = DataSource.RunProc("Tenement_Owner_Stop", pl);
                pl.clareParameters();
                if (rc.Code < 0)
                {
                    throw new Exception();
                }
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// 更新业主资料
        /// </summary>
        /// <param name="OldSalesID">OldSalesID</param>
        /// <param name="NewSalesID">NewSalesID</param>
        public void UpdateOwner(string OldSalesID, string NewSalesID, string ContractID, string ContractName, string ContractDate, string NewAddress,
            string NewContactInfo, string MoveHouseCard, string MoveHouseDate, string TransferDate)
        {
            // Writes move and contact details to the old sales row. When NewSalesID is non-empty,
            // it also writes contract number, name and date to the new row, all in one transaction
            // batch. Null text arguments become empty strings and so overwrite stored values.
            // NewSalesID itself must not be null, since its Length is read.
            try
            {
                ParameterList pl = new ParameterList();
                pl.addParameter("@NewAddress", SqlDbType.VarChar, 0, NewAddress ?? "");
                pl.addParameter("@NewContactInfo", SqlDbType.VarChar, 0, NewContactInfo ?? "");
                pl.addParameter("@MoveHouseCard", SqlDbType.VarChar, 0, MoveHouseCard ?? "");
                pl.addParameter("@MoveHouseDate", SqlDbType.VarChar, 0, MoveHouseDate ?? "");
                pl.addParameter("@TransferDate", SqlDbType.VarChar, 0, TransferDate ?? "");
                pl.addParameter("@OldSalesID", SqlDbType.VarChar, 0, OldSalesID);
                string sql = " begin transaction \n" +
                    " update Wygl_Tenement_Sales set  NewAddress=@NewAddress,NewContactInfo=@NewContactInfo" +
                    ",MoveHouseCard=@MoveHouseCard,MoveHouseDate=@MoveHouseDate,TransferDate=@TransferDate" +
                    ",UpdateDate=getdate(),OpUserID='" + SystemUsers.UserID + "' \n" +
                    " where ID = @OldSalesID \n" +
                    " if @@Error<>0 \n" +
                    " begin \n" +
                    "  rollback transaction \n" +
                    " end \n";

                // The contract parameters are added only together with their statement, so the
                // batch never refers to them when no new row is given.
                if (NewSalesID.Length > 0)
                {
                    sql += " update Wygl_Tenement_Sales set ContractID=@ContractID,ContractName=@ContractName, \n" +
                    " ContractDate=@ContractDate,UpdateDate=getdate(),OpUserID='" + SystemUsers.UserID + "' where ID=@NewSalesID if @@Error<>0 \n" +
                    " begin \n" +
                    "  rollback transaction \n" +
                    " end \n";
                    pl.addParameter("@ContractID", SqlDbType.VarChar, 0, ContractID ?? "");
                    pl.addParameter("@ContractName", SqlDbType.VarChar, 0, ContractName ?? "");
                    pl.addParameter("@ContractDate", SqlDbType.VarChar, 0, ContractDate ?? "");
                    pl.addParameter("@NewSalesID", SqlDbType.VarChar, 0, NewSalesID);
                }

                // The commit closes the transaction opened at the start, whether or not the second
                // update was added.
                sql += " commit transaction";

                
                ReturnCode rc = DataSource.Execute(sql, pl);
                if (rc.Code < 0)
                {
                    throw new Exception(rc.Message);
                }
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        private string InList(ParameterList pl, string Name, string Values)
        {
            string[] items = Values.Split(',');
            string list = "";
            for (int i = 0; i < items.Length; i++)
            {
                string p = "@" + Name + i;
                pl.addParameter(p, SqlDbType.VarChar, 0, items[i].Trim().Trim('\''));
                list += (i > 0 ? "," : "") + p;
            }
            return list;
        }

        /// <summary>
        /// Adds "@" + Parameter as a DateTime: blank or whitespace becomes DBNull, and anything
        /// else goes through PublicFuction.CStrToDate. A null value throws at Trim.
        /// </summary>
        private void AddParameter(ParameterList pl, string Parameter, string ParameterValue)
        {
            if (ParameterValue.Trim().Equals(""))
            {
                pl.addParameter("@" + Parameter, SqlDbType.DateTime, 0, DBNull.Value);
            }
            else
            {
                pl.addParameter("@" + Parameter, SqlDbType.DateTime, 0, PublicFuction.CStrToDate(ParameterValue));
            }
        }

        /// <summary>
        /// Lists customers who currently own a house (TenementStatus '1'), with the house ID,
        /// ordered by customerid. A negative HouseID becomes 0, and 0 turns the house filter off; a
        /// positive one keeps that house and the houses below it. Session user "1" skips the scope
        /// join and sees all houses, while other users see only their scope. strWhere is pasted
        /// before the order by and must begin with a connector such as " and ".
        /// </summary>
        public DataTable OwnerQuery(string strWhere, int HouseID)
        {
            string sql = string.Empty;

            if (HouseID < 0)
            {
              HouseID  = 0;
            }
            // @HouseID and @UserID are declared inside the batch from literal values, so Query
            // gets no parameter list. @HouseID is declared varchar so that it can be concatenated
            // into the LIKE pattern.
            sql += " Declare @HouseID varchar(200) \n" +
                                      " Set @HouseID='" + HouseID + "' \n" +
                                      " Declare @UserID BigInt \n" +
                                      " Set @UserID=" + System.Web.HttpContext.Current.Session["UserID"].ToString() + " \n" +
                                      " select a.ID CustomerID,a.customername ,b.houseid from  wygl_tenement_customerinfo a with(nolock) \r\n" +
                "inner join wygl_tenement_sales b with(nolock) on a.id = b.customerid and b.TenementStatus = '1' \r\n" +
                "left join CRM_HouseInfo y with(nolock) on b.HouseID = y.ID \r\n";
          
                                 if (!HttpContext.Current.Session["UserID"].ToString().Equals("1"))
                                {
             sql += " Left join crm_operatorhouse x with(nolock) on x.AncestorID like '%|'+convert(varchar(20),y.id)+'|%'  \n " +
                 " or y.AncestorID + convert(varchar(20),y.id) + '|'  like +'%|'+convert(varchar(20),x.HouseID)+'|%' \n" +
                " where  x.operatorcode = @UserID \n";
                                }
                                else {
                                sql += " Where 1=1 ";
                                }
                                if (HouseID > 0)
                                {
                                    sql += " And (y.ancestorid + convert(varchar(20),y.id ) + '|'  like  '%|'+@HouseID+'|%' ) \n";
                                }

            if (strWhere != null && !strWhere.Equals(""))
            {
                sql += strWhere;
            }

            sql += " Order By a.customerid  ";

            DataTable dt = new DataTable();
            // The ReturnCode is ignored, so a failed query returns the table as Query left it,
            // without an exception.
            DataSource.Query(sql, null, dt);
            return dt;

        }

        /// <summary>
        /// 查询合同编号是否存在
        /// </summary>
        public string TestContractID(string ContractID)
        {
            // Returns "1" when any sales row already has this ContractID, else "0"; a null
            // ContractID is checked as an empty string. Any exception, including reading row 0 of
            // a table left empty by a failed query, also yields "0".
            DataTable dt = new DataTable();
            ParameterList pl = new ParameterList();
            pl.addParameter("@ContractID", SqlDbType.VarChar, 0, ContractID ?? "");
            string sql = " if exists(select 1 from Wygl_Tenement_Sales with(nolock) where ContractID=@ContractID) \n" +
                " begin \n" +
                " select 1 as returnvalues \n" +
                " end \n" +
                " else \n" +
                " begin \n" +
                " select 0 as returnvalues \n" +
                " end";
            try
            {
                DataSource.Query(sql, pl, dt);
                return dt.Rows[0]["returnvalues"].ToString();
            }
            catch
            {
                return "0";
            }
        }


        /// <summary>
        /// 撤消销售信息
        /// </summary>
        public void CancelSale(string HouseID,string CustomerID,string UserID)
        {
            // Runs Tenement_CancelSale for the house, customer and user; the cancelling rules are
            // in that procedure. A negative code is raised as an exception with no message.
            ReturnCode rc = new ReturnCode();
            try
            {
                ParameterList pl = new ParameterList();
                pl.addParameter("@HouseID", SqlDbType.BigInt, 0, HouseID);
                pl.addParameter("@CustomerID", SqlDbType.BigInt, 0, CustomerID);
                pl.addParameter("@UserID", SqlDbType.BigInt, 0, UserID);
                rc = DataSource.RunProc("Tenement_CancelSale", pl);
                pl.clareParameters();
                if (rc.Code < 0)
                {
                    throw new Exception();
                }
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        #region IBMS接口

        /// <summary>
        /// 增加客户信息
        /// </summary>
        public static bool IBMS_AddCustomer(string HouseID, string CustomerID)
        {
            // Pushes one customer and a house's room code to nwibms.CustomerSync. When customer
            // sync is off it returns true at once, so true means either synced or not needed. The
            // room code comes from the room's HelpInput through
            // nwibms.PublicFuns.TransformRoomCode. The customer code, name, gender label and
            // birthday come from the customer row.
            string CustomerCode = "";
            string Name = "";
            string HouseCode = "";
            string HelpInput = "";
            string Gender = "";
            string Birthday = "";
            bool IsReturn = false;
            if (!IBMS_Enable_SyncCustomer())
            {
                return true;
            }
            ParameterList pl = new ParameterList();
            pl.addParameter("@HouseID", SqlDbType.VarChar, 0, HouseID);
            string sql = "SELECT HelpInput FROM CRM_RoomInfo with(nolock) WHERE HouseID=@HouseID";
            DataTable dt = new DataTable();
            DataSource.Query(sql, pl, dt);
            if (dt != null && dt.Rows.Count > 0)
            {
                HelpInput = dt.Rows[0]["HelpInput"].ToString();
            }
            // TransformRoomCode runs even when no room row was found, on an empty HelpInput; the
            // Length test below then decides whether anything is sent.
            HouseCode = nwibms.PublicFuns.TransformRoomCode(HelpInput);

            pl = new ParameterList();
            pl.addParameter("@CustomerID", SqlDbType.VarChar, 0, CustomerID);
            // Gender 1 becomes 男 (male), and any other value becomes 女 (female), including null,
            // since IndividualInfo is left-joined. The customer is found by its row ID, while the
            // code sent is its CustomerID column.
            sql = " SELECT a.CustomerID,a.CustomerName,case when b.Gender=1 then '男' else '女' end as gender,b.birthday FROM Wygl_Tenement_CustomerInfo a with(nolock) " +
                "LEFT JOIN Wygl_Tenement_IndividualInfo b with(nolock) on a.ID=b.CustomerID " +
                "WHERE a.ID=@CustomerID";
            dt = new DataTable();
            DataSource.Query(sql, pl, dt);
            if (dt != null && dt.Rows.Count > 0)
            {
                CustomerCode = dt.Rows[0]["CustomerID"].ToString();
                Name = dt.Rows[0]["CustomerName"].ToString();
                Gender = dt.Rows[0]["gender"].ToString();
                Birthday = dt.Rows[0]["Birthday"].ToString();
            }
            // Sync is tried only with a room code, a customer code and a name; otherwise the
            // result is false. A result Code of 0 also counts as failure, since only a positive
            // code gives true.
            if (HouseCode.Length > 0 && CustomerCode.Length > 0 && Name.Length > 0)
            {
                ReturnCode rc = new nwibms.CustomerSync().SyncCustomer(HouseCode, CustomerCode, Name, Gender, Birthday, "");
                IsReturn = rc.Code > 0 ? true : false;
            }
            else
            {
                IsReturn = false;
            }
            return IsReturn;
        }

        /// <summary>
        /// Rebuilds a customer's related persons in nwibms. After the switch check it deletes all
        /// relations of CustomerCode, then adds one per entry. RelationInfos holds entries
        /// separated by '/', each split on '§' into the related customer's CustomerID and a
        /// relation-set ID. For "A§3/B§7" it syncs A with relation 3 and B with relation 7, using
        /// the RelationName from CRM_CustomerRelationSet when one exists. An empty or null list
        /// leaves the customer with no relations and returns true.
        /// </summary>
        public static bool IBMS_AddRelationCustomer(string CustomerCode, string RelationInfos)
        {
            string RelationCustomerCode = "";
            string RelationName = "";
            bool IsReturn = false;
            string Gender = "";
            string Birthday = "";

            //判断是否允许同步数据
            if (!IBMS_Enable_SyncCustomer())
            {
                return true;
            }

            //先删除关系人
            new nwibms.CustomerSync().DelRelationCustomer(CustomerCode);

            //再初始化关系人
            if (RelationInfos == null || RelationInfos.Length == 0)
            {
                return true;
            }
            // Each entry must contain a '§', because index 1 is read without a check.
            string[] RelationInfo = (string[])RelationInfos.Split('/');
            string[] SubRelationInfo;
            string sql = "";
            DataTable dt = new DataTable();
            ParameterList pl;
            for (int r = 0; r < RelationInfo.Length; r++)
            {
                SubRelationInfo = (string[])RelationInfo[r].Split('§');
                pl = new ParameterList();
                pl.addParameter("@CustomerID", SqlDbType.VarChar, 0, SubRelationInfo[0]);
                sql = "SELECT a.CustomerName,case when b.Gender=1 then '男' else '女' end as gender,b.birthday FROM Wygl_Tenement_CustomerInfo a with(nolock) " +
                    "LEFT JOIN Wygl_Tenement_IndividualInfo b with(nolock) on a.ID=b.CustomerID " +
                    "WHERE a.CustomerID=@CustomerID";
                dt = new DataTable();
                DataSource.Query(sql, pl, dt);
                if (dt != null && dt.Rows.Count > 0)
                {
                    // RelationCustomerCode receives the related customer's CustomerName, and that
                    // name is what SyncRelationCustomer is given.
                    RelationCustomerCode = dt.Rows[0]["CustomerName"].ToString();
                    Gender = dt.Rows[0]["gender"].ToString();
                    Birthday = dt.Rows[0]["Birthday"].ToString();
                }
                RelationName = SubRelationInfo[1];
                pl = new ParameterList();
                pl.addParameter("@RelationID", SqlDbType.VarChar, 0, RelationName);
                sql = "SELECT RelationName FROM [CRM_CustomerRelationSet] with(nolock) WHERE id =@RelationID";
                dt = new DataTable();
                DataSource.Query(sql, pl, dt);
                if (dt != null && dt.Rows.Count > 0)
                {
                    RelationName = dt.Rows[0]["RelationName"].ToString();
                }
                if (CustomerCode.Length > 0 && RelationCustomerCode.Length > 0)
                {
                    ReturnCode rc = new nwibms.CustomerSync().SyncRelationCustomer(CustomerCode, RelationName, RelationCustomerCode, Gender, Birthday);
                    // IsReturn is overwritten on each pass, so the result reports only the last
                    // entry.
                    IsReturn = rc.Code > 0 ? true : false;
                }
                else
                {
                    IsReturn = false;
                }
            }
            return IsReturn;
        }

        /// <summary>
        /// Registers a vehicle for a house's room with nwibms.AutoInfoSync, and returns true at
        /// once when vehicle sync is off. The brand ID is turned into its ParamValueName, and an
        /// unknown brand is sent as an empty string. Nothing is sent without a room code, and any
        /// exception here yields false.
        /// </summary>
        public static bool IBMS_AddAutoInfo(string HouseID, string AutoDescription, string AutoNo, string AutoBrandID,string ReservationTime)
        {
            string RoomCode = "";
            string HelpInput = "";
            bool IsReturn = false;
            string AutoBrand = "";
            if (!IBMS_Enable_SyncAuto())
            {
                return true;
            }
            
            try
            {
                ParameterList pl = new ParameterList();
                pl.addParameter("@HouseID", SqlDbType.VarChar, 0, HouseID);
                string sql = "SELECT HelpInput FROM CRM_RoomInfo with(nolock) WHERE HouseID=@HouseID";
                DataTable dt = new DataTable();
                DataSource.Query(sql, pl, dt);
                if (dt != null && dt.Rows.Count > 0)
                {
                    HelpInput = dt.Rows[0]["HelpInput"].ToString();
                }
                RoomCode = nwibms.PublicFuns.TransformRoomCode(HelpInput);
                pl = new ParameterList();
                pl.addParameter("@AutoBrandID", SqlDbType.VarChar, 0, AutoBrandID);
                // The same fixed ParamTypeID is used in IBMS_AddOuterAutoInfo and
                // IBMS_UpdateAutoInfo, so all three take brand names from one list.
                sql = "SELECT ParamValueName FROM System_ParamValue with(nolock) WHERE ParamTypeID='30250005' AND ParamValueID=@AutoBrandID";
                dt = new DataTable();
                DataSource.Query(sql, pl, dt);
                if (dt != null && dt.Rows.Count > 0)
                {
                    AutoBrand = dt.Rows[0]["ParamValueName"].ToString();
                }
                if (RoomCode.Length > 0)
                {
                    ReturnCode rc = new nwibms.AutoInfoSync().AddAutoInfo(RoomCode, AutoDescription, AutoNo, AutoBrand, ReservationTime);
                    IsReturn = rc.Code > 0 ? true : false;
                }
                else
                {
                    IsReturn = false;
                }
                return IsReturn;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Same lookups as IBMS_AddAutoInfo but calls AddOuterAutoInfo. It has no try/catch, so
        /// database or sync errors reach the caller instead of becoming false.
        /// </summary>
        public static bool IBMS_AddOuterAutoInfo(string HouseID, string AutoDescription, string AutoNo, string AutoBrandID, string ReservationTime)
        {
            string RoomCode = "";
            string HelpInput = "";
            bool IsReturn = false;
            string AutoBrand = "";
            if (!IBMS_Enable_SyncAuto())
            {
                return true;
            }

            ParameterList pl = new ParameterList();
            pl.addParameter("@HouseID", SqlDbType.VarChar, 0, HouseID);
            string sql = "SELECT HelpInput FROM CRM_RoomInfo with(nolock) WHERE HouseID=@HouseID";
            DataTable dt = new DataTable();
            DataSource.Query(sql, pl, dt);
            if (dt != null && dt.Rows.Count > 0)
            {
                HelpInput = dt.Rows[0]["HelpInput"].ToString();
            }
            RoomCode = nwibms.PublicFuns.TransformRoomCode(HelpInput);
            pl = new ParameterList();
            pl.addParameter("@AutoBrandID", SqlDbType.VarChar, 0, AutoBrandID);
            sql = "SELECT ParamValueName FROM System_ParamValue with(nolock) WHERE ParamTypeID='30250005' AND ParamValueID=@AutoBrandID";
            dt = new DataTable();
            DataSource.Query(sql, pl, dt);
            if (dt != null && dt.Rows.Count > 0)
            {
                AutoBrand = dt.Rows[0]["ParamValueName"].ToString();
            }
            if (RoomCode.Length > 0)
            {
                ReturnCode rc = new nwibms.AutoInfoSync().AddOuterAutoInfo(RoomCode, AutoDescription, AutoNo, AutoBrand, ReservationTime);
                IsReturn = rc.Code > 0 ? true : false;
            }
            else
            {
                IsReturn = false;
            }
            return IsReturn;
        }
        
        /// <summary>
        /// Removes a vehicle from nwibms using the AutoID stored on the local
        /// Wygl_Tenement_AutoRecord row with this ID, so it must run while that row still exists.
        /// Without an AutoID it returns false, and exceptions also yield false.
        /// </summary>
        public static bool IBMS_DelAutoInfo(string ID)
        {

               bool IsReturn = false;
            string AutoID = "";
            if (!IBMS_Enable_SyncAuto())
            {
                return true;
            }
            try
            {
                ParameterList pl = new ParameterList();
                pl.addParameter("@ID", SqlDbType.VarChar, 0, ID);
                string sql = "SELECT AutoID FROM [Wygl_Tenement_AutoRecord] with(nolock) WHERE ID=@ID";
                DataTable dt = new DataTable();
                DataSource.Query(sql, pl, dt);
                if (dt != null && dt.Rows.Count > 0)
                {
                    AutoID = dt.Rows[0]["AutoID"].ToString();
                }
                if (AutoID.Length > 0)
                {
                    ReturnCode rc = new nwibms.AutoInfoSync().DelAutoInfo(AutoID);
                    IsReturn = rc.Code > 0 ? true : false;
                }
                else
                {
                    IsReturn = false;
                }
                return IsReturn;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Sends a new number, description and brand name for the vehicle whose AutoID is stored on
        /// the local record. The brand lookup runs even when no AutoID is found, but only a found
        /// AutoID leads to the update call.
        /// </summary>
        public static bool IBMS_UpdateAutoInfo(string ID, string NewAutoNo, string AutoDescription,string AutoBrandID)
        {
            bool IsReturn = false;

            string AutoID = "",AutoBrand="";
            if (!IBMS_Enable_SyncAuto())
            {
                return true;
            }
            try
            {
                ParameterList pl = new ParameterList();
                pl.addParameter("@ID", SqlDbType.VarChar, 0, ID);
                string sql = "SELECT AutoID FROM [Wygl_Tenement_AutoRecord] with(nolock) WHERE ID=@ID";
                DataTable dt = new DataTable();
                DataSource.Query(sql, pl, dt);
                if (dt != null && dt.Rows.Count > 0)
                {
                    AutoID = dt.Rows[0]["AutoID"].ToString();
                }

                //获取车辆品牌的名称
                pl = new ParameterList();
                pl.addParameter("@AutoBrandID", SqlDbType.VarChar, 0, AutoBrandID);
                sql = "SELECT ParamValueName FROM System_ParamValue with(nolock) WHERE ParamTypeID='30250005' AND ParamValueID=@AutoBrandID";
                dt = new DataTable();
                DataSource.Query(sql, pl, dt);
                if (dt != null && dt.Rows.Count > 0)
                {
                    AutoBrand = dt.Rows[0]["ParamValueName"].ToString();
                }
                if (AutoID.Length > 0)
                {
                    ReturnCode rc = new nwibms.AutoInfoSync().UpdateAutoInfo(AutoID, NewAutoNo, AutoDescription, AutoBrand);
                    IsReturn = rc.Code > 0 ? true : false;
                }
                else
                {
                    IsReturn = false;
                }
                return IsReturn;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Looks up the house's room code and passes it, with the other filters unchanged, to
        /// QueryAutoInOutRecord. No sync switch is read, and an unknown house gives whatever
        /// TransformRoomCode makes of an empty HelpInput.
        /// </summary>
        public static DataTable IBMS_QueryAutoInOutRecord(string CustomerName,string HouseID,string AutoNo,string InOut,string StartTime,string EndTime)
        {
            string RoomCode = "";
            string HelpInput = "";
            ParameterList pl = new ParameterList();
            pl.addParameter("@HouseID", SqlDbType.VarChar, 0, HouseID);
            string sql = "SELECT HelpInput FROM CRM_RoomInfo with(nolock) WHERE HouseID=@HouseID";
            DataTable dt = new DataTable();
            DataSource.Query(sql, pl, dt);
            if (dt != null && dt.Rows.Count > 0)
            {
                HelpInput = dt.Rows[0]["HelpInput"].ToString();
            }
            RoomCode = nwibms.PublicFuns.TransformRoomCode(HelpInput);

            return new nwibms.AutoInfoSync().QueryAutoInOutRecord(CustomerName, RoomCode, AutoNo, InOut, StartTime, EndTime);
            
        }

        /// <summary>
        /// Maps the customer row ID to its CustomerID code and queries card data for it; an unknown
        /// ID sends an empty string.
        /// </summary>
        public static DataTable IBMS_QueryCardInfo(string ID)
        {
            string Customer = "";
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", SqlDbType.VarChar, 0, ID);
            string sql = "SELECT CustomerID FROM Wygl_Tenement_CustomerInfo with(nolock) WHERE ID=@ID";
            DataTable dt = new DataTable();
            DataSource.Query(sql, pl, dt);
            if (dt != null && dt.Rows.Count > 0)
            {
                Customer = dt.Rows[0]["CustomerID"].ToString();
            }
            return new nwibms.CardInfo().QueryCardInfo(Customer);
        }

        /// <summary>
        /// Splits RoomCode on '-' into floor, unit, house and sub-index for nwibms.SendMessage.
        /// With two parts the unit is 1: "3-1502" gives floor 3, unit 1, house 15, index 2. With
        /// three parts, as in "3-2-1502", the middle one is the unit. The last part's final two
        /// digits are the index and the rest is the house, so it needs at least two characters, and
        /// int.Parse throws on non-digits. Any other part count sends all zeros.
        /// </summary>
        public static bool IBMS_SendMessage(string RoomCode, string Message,ref string ReturnInfo)
        {
            int FloorCode = 0;
            int UnitCode = 0;
            int HouseCode = 0;
            int toSubKYIndex = 0;

            if (RoomCode.Split('-').Length == 2)
            {
                FloorCode = int.Parse(RoomCode.Split('-')[0]);
                UnitCode = 1;
                HouseCode = int.Parse(RoomCode.Split('-')[1].Substring(0, RoomCode.Split('-')[1].Length - 2));
                toSubKYIndex = int.Parse(RoomCode.Split('-')[1].Substring(RoomCode.Split('-')[1].Length - 2, 2));
            }
            else if (RoomCode.Split('-').Length == 3)
            {
                FloorCode = int.Parse(RoomCode.Split('-')[0]);
                UnitCode = int.Parse(RoomCode.Split('-')[1]);
                HouseCode = int.Parse(RoomCode.Split('-')[2].Substring(0, RoomCode.Split('-')[2].Length - 2));
                toSubKYIndex = int.Parse(RoomCode.Split('-')[2].Substring(RoomCode.Split('-')[2].Length - 2, 2));
            }
            
            return new nwibms.SendMessage().Send(FloorCode, UnitCode, HouseCode, toSubKYIndex, Message,ref ReturnInfo);
        }

        /// <summary>
        /// Queries repair data for the two times and the title given; the floor, unit and room
        /// codes are always sent empty.
        /// </summary>
        public static DataTable IBMS_QueryFixInfo(string StartTime, string EndTime, string title, string HouseID)
        {
            string FloorCode = "";
            string UnitCode = "";
            string HouseCode = "";
            return new nwibms.FixInfo().Query( StartTime,  EndTime,  title, FloorCode,  UnitCode,  HouseCode);
        }

        /// <summary>
        ///设备上行中间表同步到服务表
        /// </summary>
        public static bool IBMS_FixInfoToService()
        {
            // Copies every repair report ("报修") from nwibms.FixInfo into IBMS_WarningLog, skipping
            // reports whose 报警ID is already logged. It then runs Services_IBMSFixToServices once,
            // but only when at least one report came back. No switch is read, Execute results are
            // not checked, and the method always returns true.
            DataTable dtFixReportList = new nwibms.FixInfo().Query("", "", "报修", "", "", "");
            int i = 0;
            string sql = "";
            if (dtFixReportList != null && dtFixReportList.Rows.Count > 0)
            {
                for (i = 0; i <= dtFixReportList.Rows.Count - 1; i++)
                {
                    // Columns are read by the Chinese names that FixInfo.Query returns, and stored
                    // as text under the same names in IBMS_WarningLog.
                    string CodeID = dtFixReportList.Rows[i]["报警ID"].ToString();
                    string HappenedTime = dtFixReportList.Rows[i]["报警时间"].ToString();
                    string MsgTitle = dtFixReportList.Rows[i]["报警主题"].ToString();
                    string MsgContent = dtFixReportList.Rows[i]["报警内容"].ToString();
                    string MsgDealContent = dtFixReportList.Rows[i]["报警处理意见"].ToString();
                    string DealTime = dtFixReportList.Rows[i]["报警处理时间"].ToString();
                    string Operation = dtFixReportList.Rows[i]["报警处理人"].ToString();
                    string Principal = dtFixReportList.Rows[i]["报警责任人"].ToString();
                    string PickUpFlag = dtFixReportList.Rows[i]["报警处理结果"].ToString();
                    string RespondTime = dtFixReportList.Rows[i]["报警回馈时间"].ToString();
                    string DealFlag = dtFixReportList.Rows[i]["报警状态"].ToString();
                    string FloorCode = dtFixReportList.Rows[i]["楼"].ToString();
                    string UnitCode = dtFixReportList.Rows[i]["单元"].ToString();
                    string HouseCode = dtFixReportList.Rows[i]["房间"].ToString();
                    ParameterList pl = new ParameterList();
                    pl.addParameter("@CodeID", SqlDbType.VarChar, 0, CodeID);
                    pl.addParameter("@HappenedTime", SqlDbType.VarChar, 0, HappenedTime);
                    pl.addParameter("@MsgTitle", SqlDbType.VarChar, 0, MsgTitle);
                    pl.addParameter("@MsgContent", SqlDbType.VarChar, 0, MsgContent);
                    pl.addParameter("@MsgDealContent", SqlDbType.VarChar, 0, MsgDealContent);
                    pl.addParameter("@DealTime", SqlDbType.VarChar, 0, DealTime);
                    pl.addParameter("@Operation", SqlDbType.VarChar, 0, Operation);
                    pl.addParameter("@Principal", SqlDbType.VarChar, 0, Principal);
                    pl.addParameter("@PickUpFlag", SqlDbType.VarChar, 0, PickUpFlag);
                    pl.addParameter("@RespondTime", SqlDbType.VarChar, 0, RespondTime);
                    pl.addParameter("@DealFlag", SqlDbType.VarChar, 0, DealFlag);
                    pl.addParameter("@FloorCode", SqlDbType.VarChar, 0, FloorCode);
                    pl.addParameter("@UnitCode", SqlDbType.VarChar, 0, UnitCode);
                    pl.addParameter("@HouseCode", SqlDbType.VarChar, 0, HouseCode);
                    // The IF NOT EXISTS test keyed on 报警ID means a rerun over the same reports
                    // adds nothing new.
                    sql = "IF NOT EXISTS(SELECT 1 FROM IBMS_WarningLog with(nolock) WHERE 报警ID=@CodeID) \r\n"
                        + "INSERT INTO IBMS_WarningLog(报警ID,报警时间,报警主题,报警内容,报警处理意见,报警处理时间,报警处理人,报警责任人,报警处理结果,报警回馈时间,报警状态,楼,单元,房间) \r\n"
                        + "VALUES(@CodeID,@HappenedTime,@MsgTitle,@MsgContent,@MsgDealContent,@DealTime,@Operation,@Principal,@PickUpFlag,@RespondTime,@DealFlag,@FloorCode,@UnitCode,@HouseCode)";
                    DataSource.Execute(sql, pl);
                }

                ReturnCode rc = DataSource.RunProc("Services_IBMSFixToServices", null);
            }
            
            return true;
        }

        public static DataTable IBMS_GetBAControl(string BAControlName,string StartTime,string EndTime,string BAStatus)
        {
            DataTable dt = new nwibms.BAControl().GetBAControlData(BAControlName, StartTime, EndTime, BAStatus);
            return dt;
        }

        /// <summary>
        /// When time messages are on, copies BA device states from nwibms.BAControl into
        /// IBMS_BAControlStatus and raises a reminder for each new one. Rows whose state is 未知
        /// (unknown), 运行 (running) or 正常 (normal) are skipped. It returns true in every path,
        /// including when the switch is off and nothing is done.
        /// </summary>
        public static bool IBMS_BAToReminder()
        {
            if (!IBMS_Enable_TimeMessage())
            {
                return true;
            }
            DataTable dtBAControlData = new nwibms.BAControl().GetBAControlData("","","","");
            int i = 0;
            string sql = "";
            if (dtBAControlData != null && dtBAControlData.Rows.Count > 0)
            {
                for (i = 0; i <= dtBAControlData.Rows.Count - 1; i++)
                {
                    string WbDescribe = dtBAControlData.Rows[i]["设备描述"].ToString();
                    string WbType = dtBAControlData.Rows[i]["设备型号"].ToString();
                    string WbIP = dtBAControlData.Rows[i]["IP地址"].ToString();
                    string WbFloor = dtBAControlData.Rows[i]["楼名称"].ToString();
                    string WbUnit = dtBAControlData.Rows[i]["单元名称"].ToString();
                    string WbPort = dtBAControlData.Rows[i]["端口号"].ToString();
                    string WbPortName = dtBAControlData.Rows[i]["端口描述"].ToString();
                    string WbStatus = dtBAControlData.Rows[i]["状态"].ToString();
                    string BATime = dtBAControlData.Rows[i]["时间"].ToString();
                    if (WbStatus == "未知" || WbStatus == "运行" || WbStatus=="正常")
                    {
                        continue;
                    }
                    ParameterList pl = new ParameterList();
                    pl.addParameter("@WbDescribe", SqlDbType.VarChar, 0, WbDescribe);
                    pl.addParameter("@WbType", SqlDbType.VarChar, 0, WbType);
                    pl.addParameter("@WbIP", SqlDbType.VarChar, 0, WbIP);
                    pl.addParameter("@WbFloor", SqlDbType.VarChar, 0, WbFloor);
                    pl.addParameter("@WbUnit", SqlDbType.VarChar, 0, WbUnit);
                    pl.addParameter("@WbPort", SqlDbType.VarChar, 0, WbPort);
                    pl.addParameter("@WbPortName", SqlDbType.VarChar, 0, WbPortName);
                    pl.addParameter("@WbStatus", SqlDbType.VarChar, 0, WbStatus);
                    pl.addParameter("@BATime", SqlDbType.VarChar, 0, BATime);
                    // The status row and the reminder to user 1 are inserted in the same IF block,
                    // so a device, port and time already stored adds neither. The reminder opens
                    // BAControlIndex.aspx in ResultFrame.
                    sql = "IF NOT EXISTS(SELECT 1 FROM IBMS_BAControlStatus with(nolock) WHERE 设备描述=@WbDescribe AND 端口号=@WbPort AND 时间=@BATime) \r\n"
                        + "BEGIN \r\n"
                        + "INSERT INTO IBMS_BAControlStatus(设备描述,设备型号,IP地址,楼名称,单元名称,端口号,端口描述,状态,时间) \r\n"
                        + "VALUES(@WbDescribe,@WbType,@WbIP,@WbFloor,@WbUnit,@WbPort,@WbPortName,@WbStatus,@BATime) \r\n"
                        + "INSERT INTO System_TimeMessage(touserid,senduserid,content,location) VALUES(1,1,'BA设备状态提醒','javascript:top.ResultFrame.location=''../PropertyManagement/Equip/Equip/BAControlIndex.aspx'';') \r\n"
                        + "END \r\n";
                    DataSource.Execute(sql, pl);
                }
            }
            return true;
        }

        /// <summary>
        /// When time messages are on, fetches repair reports using the highest 报警ID already in
        /// IBMS_WarningLog as the last one seen, logs each report, and adds a 报修提醒 (repair
        /// reminder) message for user 1. Unlike IBMS_FixInfoToService it inserts without an
        /// existence check. Rows logged by IBMS_FixInfoToService therefore also move the point this
        /// method reads from.
        /// </summary>
        public static bool IBMS_FixInfoToReminder()
        {
            if (!IBMS_Enable_TimeMessage())
            {
                return true;
            }
            int i = 0;
            string sql = "";
            //获取维修记录的报警单ID
            sql = "select max(报警ID) as 报警ID_MAX FROM IBMS_WarningLog with(nolock) ";
            DataTable dtMax = new DataTable();
            DataSource.Query(sql, null, dtMax);
            // MAX over an empty log gives NULL, which reads as an empty string and is reset to
            // "0", so the first call passes "0".
            string lastID = "0";
            if (dtMax != null && dtMax.Rows.Count >= 0)
            {
                lastID = dtMax.Rows[0][0].ToString();
                if (lastID.Length == 0)
                {
                    lastID = "0";
                }
            }
            //取上次维修记录之后的最新维修记录
            DataTable dtFixReportList = new nwibms.FixInfo().Query("", "", "报修", "", "", "", lastID);
            string HappenedTime;
            string MsgTitle;
            string MsgContent;
            string MsgDealContent;
            string DealTime;
            string Operation;
            string Principal;
            string PickUpFlag;
            string RespondTime;
            string DealFlag;
            string FloorCode;
            string UnitCode;
            string HouseCode;
            // Each report gives one log row and one reminder in the same batch; the variables
            // declared above are overwritten on every row.
            if (dtFixReportList != null && dtFixReportList.Rows.Count > 0)
            {
                for (i = 0; i <= dtFixReportList.Rows.Count - 1; i++)
                {
                    string CodeID = dtFixReportList.Rows[i]["报警ID"].ToString();
                    HappenedTime = dtFixReportList.Rows[i]["报警时间"].ToString();
                    MsgTitle = dtFixReportList.Rows[i]["报警主题"].ToString();
                    MsgContent = dtFixReportList.Rows[i]["报警内容"].ToString();
                    MsgDealContent = dtFixReportList.Rows[i]["报警处理意见"].ToString();
                    DealTime = dtFixReportList.Rows[i]["报警处理时间"].ToString();
                    Operation = dtFixReportList.Rows[i]["报警处理人"].ToString();
                    Principal = dtFixReportList.Rows[i]["报警责任人"].ToString();
                    PickUpFlag = dtFixReportList.Rows[i]["报警处理结果"].ToString();
                    RespondTime = dtFixReportList.Rows[i]["报警回馈时间"].ToString();
                    DealFlag = dtFixReportList.Rows[i]["报警状态"].ToString();
                    FloorCode = dtFixReportList.Rows[i]["楼"].ToString();
                    UnitCode = dtFixReportList.Rows[i]["单元"].ToString();
                    HouseCode = dtFixReportList.Rows[i]["房间"].ToString();
                    ParameterList pl = new ParameterList();
                    pl.addParameter("@CodeID", SqlDbType.VarChar, 0, CodeID);
                    pl.addParameter("@HappenedTime", SqlDbType.VarChar, 0, HappenedTime);
                    pl.addParameter("@MsgTitle", SqlDbType.VarChar, 0, MsgTitle);
                    pl.addParameter("@MsgContent", SqlDbType.VarChar, 0, MsgContent);
                    pl.addParameter("@MsgDealContent", SqlDbType.VarChar, 0, MsgDealContent);
                    pl.addParameter("@DealTime", SqlDbType.VarChar, 0, DealTime);
                    pl.addParameter("@Operation", SqlDbType.VarChar, 0, Operation);
                    pl.addParameter("@Principal", SqlDbType.VarChar, 0, Principal);
                    pl.addParameter("@PickUpFlag", SqlDbType.VarChar, 0, PickUpFlag);
                    pl.addParameter("@RespondTime", SqlDbType.VarChar, 0, RespondTime);
                    pl.addParameter("@DealFlag", SqlDbType.VarChar, 0, DealFlag);
                    pl.addParameter("@FloorCode", SqlDbType.VarChar, 0, FloorCode);
                    pl.addParameter("@UnitCode", SqlDbType.VarChar, 0, UnitCode);
                    pl.addParameter("@HouseCode", SqlDbType.VarChar, 0, HouseCode);
                    sql = "INSERT INTO IBMS_WarningLog(报警ID,报警时间,报警主题,报警内容,报警处理意见,报警处理时间,报警处理人,报警责任人,报警处理结果,报警回馈时间,报警状态,楼,单元,房间) \r\n"
                        + "VALUES(@CodeID,@HappenedTime,@MsgTitle,@MsgContent,@MsgDealContent,@DealTime,@Operation,@Principal,@PickUpFlag,@RespondTime,@DealFlag,@FloorCode,@UnitCode,@HouseCode) \r\n"
                        + "INSERT INTO System_TimeMessage(touserid,senduserid,content,location) VALUES(1,1,'报修提醒','javascript:top.ResultFrame.location=''../CrmManagement/ServiceManagement/FixReportIndex.aspx'';') \r\n";
                    DataSource.Execute(sql, pl);
                }
            }
            return true;
        }

        /// <summary>
        /// 设备自动抄表开关
        /// </summary>
        public static bool IBMS_Enable_AutoMeterRead()
        {
            // Each IBMS_Enable_ switch reads ParamValue from the first System_ParamValue row with
            // its own fixed ParamTypeID. Only the exact text "1" turns a switch on; a missing row
            // or any other value, such as "true" or " 1", means off.
            string ParamValue = "";
            string sql = "SELECT ParamValue FROM [System_ParamValue] with(nolock) WHERE [ParamTypeID]='90100600'";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            if (dt != null && dt.Rows.Count > 0)
            {
                ParamValue = dt.Rows[0]["ParamValue"].ToString();
                if (ParamValue == "1")
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 客户信息同步开关
        /// </summary>
        public static bool IBMS_Enable_SyncCustomer()
        {
            // Same rule with its own ParamTypeID. IBMS_AddCustomer and IBMS_AddRelationCustomer
            // return true without syncing when it is off.
            string ParamValue = "";
            string sql = "SELECT ParamValue FROM [System_ParamValue] with(nolock) WHERE [ParamTypeID]='90100605'";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            if (dt != null && dt.Rows.Count > 0)
            {
                ParamValue = dt.Rows[0]["ParamValue"].ToString();
                if (ParamValue == "1")
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 车辆信息同步开关
        /// </summary>
        public static bool IBMS_Enable_SyncAuto()
        {
            // Same rule; IBMS_AddAutoInfo, IBMS_AddOuterAutoInfo, IBMS_DelAutoInfo and
            // IBMS_UpdateAutoInfo return true without syncing when it is off.
            string ParamValue = "";
            string sql = "SELECT ParamValue FROM [System_ParamValue] with(nolock) WHERE [ParamTypeID]='90100610'";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            if (dt != null && dt.Rows.Count > 0)
            {
                ParamValue = dt.Rows[0]["ParamValue"].ToString();
                if (ParamValue == "1")
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        ///一卡通信息同步开关
        /// </summary>
        public static bool IBMS_Enable_CardInfo()
        {
            // Same rule with its own ParamTypeID; IBMS_QueryCardInfo does not read it.
            string ParamValue = "";
            string sql = "SELECT ParamValue FROM [System_ParamValue] with(nolock) WHERE [ParamTypeID]='90100615'";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            if (dt != null && dt.Rows.Count > 0)
            {
                ParamValue = dt.Rows[0]["ParamValue"].ToString();
                if (ParamValue == "1")
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 信息发布同步开关
        /// </summary>
        public static bool IBMS_Enable_SendMessage()
        {
            // Same rule with its own ParamTypeID; IBMS_SendMessage does not read it.
            string ParamValue = "";
            string sql = "SELECT ParamValue FROM [System_ParamValue] with(nolock) WHERE [ParamTypeID]='90100620'";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            if (dt != null && dt.Rows.Count > 0)
            {
                ParamValue = dt.Rows[0]["ParamValue"].ToString();
                if (ParamValue == "1")
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 消息提醒同步开关
        /// </summary>
        public static bool IBMS_Enable_TimeMessage()
        {
            // Same rule; IBMS_BAToReminder and IBMS_FixInfoToReminder skip all work when it is
            // off.
            string ParamValue = "";
            string sql = "SELECT ParamValue FROM [System_ParamValue] with(nolock) WHERE [ParamTypeID]='90100625'";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            if (dt != null && dt.Rows.Count > 0)
            {
                ParamValue = dt.Rows[0]["ParamValue"].ToString();
                if (ParamValue == "1")
                {
                    return true;
                }
            }
            return false;
        }

        #endregion

    }
}
