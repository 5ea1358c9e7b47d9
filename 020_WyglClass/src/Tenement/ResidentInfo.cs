/*
 * Reads and changes who lives in each house, using Wygl_Tenement_ResidentMaster together with the
 * customer, house and room tables. Every method builds one SQL text by concatenation and runs it
 * through COSystemLib.DataSource. Reads go through Query and writes through Execute, and a
 * negative ReturnCode becomes an exception. A resident record's IsMoveOut holds its state: the
 * lookups treat '0' as current, StopResident sets '1' (listed by BindResident) and CancleResident
 * sets '2'. AddResident, StopResident and CancleResident keep flag characters in CustomerType and
 * RoomStatus in step and clear the house cache after a successful commit. All four writers log to
 * CRM_RoomStatusDetail.
 */
using System;
using System.Web;
using System.Data;
using COSystemLib.Base;
using COSystemLib.Ado;

namespace WyglClass.Tenement
{
    public class ResidentInfo
    {
        public ResidentInfo() { }

        /// <summary>
        /// 查询寓所号关联的有效合同客户
        /// </summary>
        public DataTable FindResident(int HouseID)
        {
            try
            {
                // The batch picks one of three result shapes on the server. If the house has no
                // sale row with TenementStatus '1', only the house ID and name come back. If it
                // has such a sale but no resident record with IsMoveOut '0', the sale's customer
                // is returned as both resident and master customer, with null dates and remark.
                // Otherwise the current resident records are returned with customer and
                // master-customer names. Callers therefore see different column sets depending on
                // the data.
                string strSql = " if not exists(select * from Wygl_Tenement_Sales with(nolock) where HouseID=" + HouseID + " and TenementStatus='1') " + "\n";
                strSql += " begin " + "\n";
                strSql += "      select ID as houseID,HouseName  from CRM_HouseInfo with(nolock) where ID= " + HouseID + " " + "\n";
                strSql += " end" + "\n";
                strSql += "else " + "\n";
                strSql += " begin " + "\n";
                strSql += "  if not exists(select * from Wygl_Tenement_ResidentMaster with(nolock) where HouseID=" + HouseID + " and IsMoveOut='0') " + "\n";
                strSql += "  begin " + "\n";
                strSql += "      select a.CustomerID,a.HouseID,b.CustomerID CustomerNum,b.CustomerName,null MoveInDate,null MoveOutDate,null Remark,a.CustomerID MasterCustomerID," + "\n";
                strSql += "          b.CustomerID MasterCustomerNum,b.CustomerName MasterCustomerName,d.ID as  HouseID,d.HouseName" + "\n";
                strSql += "      from Wygl_Tenement_Sales a with(nolock)" + "\n";
                strSql += "          left join Wygl_Tenement_CustomerInfo b on a.CustomerID = b.ID" + "\n";
                // This join is not linked to the sales row; it pins house d to the requested ID,
                // so every result row carries that house's ID and name, or nulls if no such house
                // exists.
                strSql += "          left join CRM_HouseInfo d on d.ID=" + HouseID + " " + "\n";
                strSql += "      where a.HouseID=" + HouseID + " and a.TenementStatus='1' end" + "\n";
                strSql += " else " + "\n";
                strSql += " begin " + "\n";
                strSql += "      select a.*,b.CustomerID CustomerNum,b.CustomerName,c.CustomerID MasterCustomerNum," + "\n";
                strSql += "c.CustomerName MasterCustomerName,d.ID as  HouseID,d.HouseName from Wygl_Tenement_ResidentMaster a with(nolock)" + "\n";
                strSql += "          left join Wygl_Tenement_CustomerInfo b on a.CustomerID = b.ID" + "\n";
                strSql += "          left join Wygl_Tenement_CustomerInfo c on a.MasterCustomerID = c.ID" + "\n";
                strSql += "          left join CRM_HouseInfo d on d.ID=" + HouseID + " " + "\n";
                strSql += " where a.HouseID = " + HouseID + " and a.IsMoveOut='0' " + "\n";
                strSql += " end " + "\n";
                strSql += " end " + "\n";

                DataTable dt = new DataTable();
                ReturnCode CheckReturn = COSystemLib.DataSource.Query(strSql, null, dt);
                // Query fills dt, and a negative Code signals failure, which is raised with the
                // library's message.
                if (CheckReturn.Code < 0)
                { throw new Exception(CheckReturn.Message); }

                return dt;
            }
            catch (Exception ex)
            { throw new Exception(ex.Message); }
        }

        /// <summary>
        /// 绑定在住列表
        /// </summary>
        public DataTable FindResident(string HouseID,string Condition) {
            try {
                // The operator-house join matches in both directions along pipe-delimited ancestor
                // paths. If x.AncestorID contains this house's ID, the house is an ancestor of the
                // operator's entry. If this house's full path (AncestorID plus its own ID and '|')
                // contains x.HouseID, the house is that entry or lies under it. For example,
                // AncestorID '|1|5|' and id 12 give '|1|5|12|', which matches an operator row with
                // HouseID 5. Testing x.operatorcode in WHERE drops unmatched rows, so only houses
                // linked to the session user remain.
                string strSql = @" select a.*,convert(varchar(10),a.MoveInDate,126) MoveInDate_Short, b.CustomerName,isnull(y.HouseName,'') HouseName  from Wygl_Tenement_ResidentMaster a with(nolock) 
 left join Wygl_Tenement_CustomerInfo b with(nolock) on a.CustomerID = b.ID 
 left join CRM_RoomInfo c with(nolock) on c.HouseID = a.HouseID 
 left join CRM_HouseInfo y with(nolock) on y.ID = a.HouseID 
 Left join crm_operatorhouse x with(nolock) on x.AncestorID like '%|'+convert(varchar(20),y.id)+'|%'  
  or y.AncestorID + convert(varchar(20),y.id) + '|'  like +'%|'+convert(varchar(20),x.HouseID)+'|%'
 where  x.operatorcode = " + HttpContext.Current.Session["UserID"].ToString() + @" and  isnull(y.isDelete,0)=0 
";
                // An empty string or "0" skips the house filter. Any other value keeps only houses
                // whose full path contains that ID, meaning the house itself and those under it.
                if (HouseID != "" && HouseID != "0") {
                    strSql += @" And (y.ancestorid + convert(varchar(20),y.id ) + '|'  like  '%|"+ (HouseID ?? "").Replace("'", "''") + "|%' ) \n";
                }
                // Condition is appended verbatim after the WHERE clause, so it has to continue
                // valid SQL, such as ' and ...' or an ORDER BY; an empty string adds nothing.
                strSql += Condition;
                DataTable dt = new DataTable();
                ReturnCode CheckReturn = COSystemLib.DataSource.Query(strSql, null, dt);
                if(CheckReturn.Code < 0) { throw new Exception(CheckReturn.Message); }
                return dt;
            }
            catch (Exception ex) {
                // Rethrowing as a new Exception keeps only the message; the original type, inner
                // exception and stack trace are lost, and every method in this class does the
                // same.
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// 绑定在住列表
        /// </summary>
        public DataTable FindResident(string projectID, string HouseID,string Condition)
        {
            try
            {
                // Uses the same visibility join as the two-argument overload. DISTINCT collapses
                // repeated rows that the RoomInfo and operator-house joins yield when a house has
                // several room rows or several matching operator entries.
                string strSql = @" select DISTINCT a.*,convert(varchar(10),a.MoveInDate,126) MoveInDate_Short, b.CustomerName,isnull(y.HouseName,'') HouseName  from Wygl_Tenement_ResidentMaster a with(nolock) 
 left join Wygl_Tenement_CustomerInfo b with(nolock) on a.CustomerID = b.ID 
 left join CRM_RoomInfo c with(nolock) on c.HouseID = a.HouseID 
 left join CRM_HouseInfo y with(nolock) on y.ID = a.HouseID 
 Left join crm_operatorhouse x with(nolock) on x.AncestorID like '%|'+convert(varchar(20),y.id)+'|%'  
  or y.AncestorID + convert(varchar(20),y.id) + '|'  like +'%|'+convert(varchar(20),x.HouseID)+'|%'
 where  x.operatorcode = " + HttpContext.Current.Session["UserID"].ToString() + @" 
";
                // projectID is a comma-separated list. Each item becomes one path test, and the
                // tests are ORed inside a single parenthesised group, so a house under any listed
                // project qualifies. A null projectID throws at Split.
                var projectIDs = projectID.Split(',');
                strSql += "And (";
                for (int i = 0; i < projectIDs.Length; i++)
                {
                    if (i == 0)
                        strSql += string.Format("(y.ancestorid + convert(varchar(20),y.id ) + '|'  like  '%|{0}|%' ) ", projectIDs[i].Replace("'", "''"));
                    else
                        strSql += string.Format("OR (y.ancestorid + convert(varchar(20),y.id ) + '|'  like  '%|{0}|%' ) ", projectIDs[i].Replace("'", "''"));

                }
                // HouseID widens the group rather than narrowing it, because it is ORed in as one
                // more path test. Example: projectID "3,7" with HouseID "9" yields tests for 3, 7
                // and 9.
                if (HouseID != "" && HouseID != "0")
                {
                    // Exact string comparison avoids repeating a test: with projectID "3,7" and
                    // HouseID "7", only the tests for 3 and 7 are emitted.
                    if (!Array.Exists(projectIDs, element => element.Equals(HouseID)))
                    {
                        strSql += string.Format("OR (y.ancestorid + convert(varchar(20),y.id ) + '|'  like  '%|{0}|%' ) ", (HouseID ?? "").Replace("'", "''"));
                    }
                }
                // Closes the group opened after the WHERE clause, before Condition is appended.
                strSql += " )";
                strSql += Condition;
                DataTable dt = new DataTable();
                ReturnCode CheckReturn = COSystemLib.DataSource.Query(strSql, null, dt);
                if (CheckReturn.Code < 0)
                { throw new Exception(CheckReturn.Message); }

                return dt;
            }
            catch (Exception ex)
            { throw new Exception(ex.Message); }
        }

        /// <summary>
        /// 根据记录ID绑定详细
        /// </summary>
        public DataTable FindResident(int ResidentID,string Status)
        {
            try
            {
                // The record is returned only while its IsMoveOut equals Status, so "0" fetches a
                // current record and a mismatched status gives an empty table. Names come from
                // left joins and are null when the linked customer or house row is missing.
                string strSql = @" select a.*,b.CustomerID CustomerNum,b.CustomerName,c.CustomerID MasterCustomerNum,c.CustomerName MasterCustomerName ,d.HouseName 
 from Wygl_Tenement_ResidentMaster a with(nolock) 
 left join Wygl_Tenement_CustomerInfo b with(nolock) on a.CustomerID = b.ID left join Wygl_Tenement_CustomerInfo c with(nolock) on a.MasterCustomerID = c.ID 
 left join Crm_houseInfo d with(nolock) on a.HouseID =d.ID 
 where a.ID = " + ResidentID + " and IsMoveOut='" + (Status ?? "").Replace("'", "''") + "'";

                DataTable dt = new DataTable();
                ReturnCode CheckReturn = COSystemLib.DataSource.Query(strSql, null, dt);
                if (CheckReturn.Code < 0)
                { throw new Exception(CheckReturn.Message); }

                return dt;
            }
            catch (Exception ex)
            { throw new Exception(ex.Message); }
        }

        /// <summary>
        /// 根据寓所ID绑定搬出历史列表
        /// </summary>
        public DataTable BindResident(int HouseID)
        {
            try
            {
                // Lists a house's move-out history: only IsMoveOut '1' records, so current ones
                // and those cancelled to '2' are excluded. OpUserID is resolved to the operator's
                // UserName through system_users.
                string strSql = @" select a.*,b.CustomerID CustomerNum,b.CustomerName,c.CustomerID MasterCustomerNum,c.CustomerName MasterCustomerName,D.UserName from Wygl_Tenement_ResidentMaster a with(nolock) 
 left join Wygl_Tenement_CustomerInfo b with(nolock) on a.CustomerID = b.ID left join Wygl_Tenement_CustomerInfo c with(nolock) on a.MasterCustomerID = c.ID 
 left join system_users D with(nolock) on a.OpUserID = D.UserID  where a.HouseID = " + HouseID + @" and a.IsMoveOut='1'";

                DataTable dt = new DataTable();
                ReturnCode CheckReturn = COSystemLib.DataSource.Query(strSql, null, dt);
                if (CheckReturn.Code < 0)
                { throw new Exception(CheckReturn.Message); }

                return dt;
            }
            catch (Exception ex)
            { throw new Exception(ex.Message); }
        }

        /// <summary>
        /// 增加住户记录
        /// </summary>
        public void AddResident(Int64 CustomerID, Int64 HouseID, Int64 MasterCustomerID, string MoveInDate, string MoveOutDate,
                                string Remark, Int64 FileID, int DealUserID)
        {
            try
            {
                // Quotes are doubled because these strings go inside SQL literals, and null
                // becomes an empty string; the other writers prepare their text the same way.
                MoveInDate = (MoveInDate ?? "").Replace("'", "''");
                MoveOutDate = (MoveOutDate ?? "").Replace("'", "''");
                Remark = (Remark ?? "").Replace("'", "''");
                // XACT_ABORT ON makes SQL Server roll back the whole transaction and stop the
                // batch on a run-time error, so the statements below commit together.
                string strSql = " set xact_abort on " + "\n";
                strSql += " begin transaction " + "\n";
                // Branches on whether this customer already has a current record in this house. If
                // not, a new stay is started; if so, the else block refreshes the existing record
                // in place.
                strSql += " if not exists (select * from Wygl_Tenement_ResidentMaster with(nolock) where CustomerID=" + CustomerID + " and HouseID=" + HouseID + " and IsMoveOut='0') " + "\n";
                strSql += " begin " + "\n";
                // Any other current residents of the house are set to '1' before the insert, so
                // the new record becomes the house's only '0' record. Their MoveOutDate is left as
                // it was.
                strSql += " update Wygl_Tenement_ResidentMaster set IsMoveOut='1' where HouseID=" + HouseID + " and IsMoveOut='0' " + "\n";
                strSql += " if @@Error<>0 " + "\n";
                strSql += " begin " + "\n";
                strSql += "  rollback transaction " + "\n";
                strSql += " end " + "\n";
                strSql += " insert into Wygl_Tenement_ResidentMaster(CustomerID,HouseID,MasterCustomerID,MoveInDate,Remark,IsMoveOut,FileID,OpUserID) " + "\n";
                // A new record stores no MoveOutDate. OpUserID comes from SystemUsers.UserID,
                // while the log and house stamp below use the DealUserID argument.
                strSql += " values(" + CustomerID + "," + HouseID + "," + MasterCustomerID + ",'" + MoveInDate + "','" + Remark + "','0'," + FileID + "," + SystemUsers.UserID + ") " + "\n";
                strSql += " if @@Error<>0 " + "\n";
                strSql += " begin " + "\n";
                strSql += "  rollback transaction " + "\n";
                strSql += " end " + "\n";
                // Sets the third character of the master customer's CustomerType to '1' and keeps
                // the rest: 'AB0CD' becomes 'AB' + '1' + 'CD' = 'AB1CD'. substring(...,4,5) keeps
                // at most five trailing characters, so only types up to eight characters survive
                // whole.
                strSql += " update Wygl_Tenement_CustomerInfo set CustomerType = substring(CustomerType,1,2)+'1'+substring(CustomerType,4,5),UpdateUserID=" + HttpContext.Current.Session["UserID"].ToString() + ",UpdateDate=GETDATE(),LastUpdateDateTime=GETDATE() where ID=" + MasterCustomerID + " " + "\n";
                strSql += " if @@Error<>0 " + "\n";
                strSql += " begin " + "\n";
                strSql += "  rollback transaction " + "\n";
                strSql += " end " + "\n";
                // Forces the fourth character of RoomStatus to '1' on every room row of the house:
                // 'ABC0EF' becomes 'ABC1EF'. At most six characters after position four are kept.
                strSql += " update CRM_RoomInfo set RoomStatus = substring(RoomStatus,1,3)+'1'+substring(RoomStatus,5,6) where HouseID = " + HouseID + " " + "\n";
                strSql += " if @@Error<>0 " + "\n";
                strSql += " begin " + "\n";
                strSql += "  rollback transaction " + "\n";
                strSql += " end " + "\n";
                strSql += " insert into CRM_RoomStatusDetail(HouseID,SubjectCode,OrgRoomStatus,NowRoomStatus,OpDate,DealUserID,SubjectDate) " + "\n";
                // The select reads the room rows after the update. NowRoomStatus is therefore the
                // new value, and OrgRoomStatus is rebuilt by putting '0' back in position four
                // rather than read before the change. One log row is written per room row.
                strSql += " select HouseID,'入住新增',substring(RoomStatus,1,3)+'0'+substring(RoomStatus,5,6),RoomStatus,getdate()," + DealUserID + ",'" + MoveInDate + "' from CRM_RoomInfo with(nolock) where HouseID=" + HouseID + " " + "\n";
                strSql += " if @@Error<>0 " + "\n";
                strSql += " begin " + "\n";
                strSql += "  rollback transaction " + "\n";
                strSql += " end " + "\n";
                strSql += " end " + "\n";
                strSql += " else " + "\n";
                strSql += " begin " + "\n";

                // In the existing-stay branch, dates, remark and file are overwritten on the
                // current record, while IsMoveOut and CustomerType stay as they are.
                strSql += " update Wygl_Tenement_ResidentMaster set MoveInDate='" + MoveInDate + "',MoveOutDate='" + MoveOutDate + "',Remark='" + Remark + "',FileID=" + FileID + " " + "\n";
                strSql += " where CustomerID=" + CustomerID + " and HouseID=" + HouseID + " and IsMoveOut='0' " + "\n";
                strSql += " if @@Error<>0 " + "\n";
                strSql += " begin " + "\n";
                strSql += "  rollback transaction " + "\n";
                strSql += " end " + "\n";
                strSql += " update CRM_RoomInfo set RoomStatus = substring(RoomStatus,1,3)+'1'+substring(RoomStatus,5,6) where HouseID = " + HouseID + " " + "\n";
                strSql += " if @@Error<>0 " + "\n";
                strSql += " begin " + "\n";
                strSql += "  rollback transaction " + "\n";
                strSql += " end " + "\n";
                strSql += " insert into CRM_RoomStatusDetail(HouseID,SubjectCode,OrgRoomStatus,NowRoomStatus,OpDate,DealUserID,SubjectDate) " + "\n";
                // Both status columns take the same value, logging an update with no flag change.
                strSql += " select HouseID,'入住更新',RoomStatus,RoomStatus,getdate()," + DealUserID + ",'" + MoveInDate + "' from CRM_RoomInfo with(nolock) where HouseID=" + HouseID + " " + "\n";
                strSql += " if @@Error<>0 " + "\n";
                strSql += " begin " + "\n";
                strSql += "  rollback transaction " + "\n";
                strSql += " end " + "\n";
                strSql += " end " + "\n";
                // These stamps run on both branches: the house gets DealUserID, and every room row
                // of the house gets the current time.
                strSql += " update CRM_HouseInfo set LastUpdateUserID=" + DealUserID + " where ID=" + HouseID + " " + "\n";
                strSql += " if @@Error<>0 " + "\n";
                strSql += " begin " + "\n";
                strSql += "  rollback transaction " + "\n";
                strSql += " end " + "\n";
                strSql += " update CRM_RoomInfo set LastUpdateDateTime=GETDATE() where HouseID=" + HouseID + " " + "\n";
                strSql += " if @@Error<>0 " + "\n";
                strSql += " begin " + "\n";
                strSql += "  rollback transaction " + "\n";
                strSql += " end " + "\n";

                strSql += " commit transaction";
                // The whole batch goes to the server in one Execute call, and only a non-negative
                // Code reaches the cache call below.
                ReturnCode Return = COSystemLib.DataSource.Execute(strSql);
                if (Return.Code < 0)
                { throw new Exception(Return.Message); }
                // Because it follows the Code check, a failed batch leaves the cache untouched.
                new WyglClass.House.HouseInfo().ClearHouseCache(2, 0);
            }
            catch (Exception ex)
            { throw new Exception(ex.Message); }
        }

        /// <summary>
        /// 修改住户记录
        /// </summary>
        public void EditResident(Int64 ResidentID, string MoveInDate, string MoveOutDate, string Remark, Int64 FileID)
        {
            try
            {
                MoveInDate = (MoveInDate ?? "").Replace("'", "''");
                MoveOutDate = (MoveOutDate ?? "").Replace("'", "''");
                Remark = (Remark ?? "").Replace("'", "''");
                string strSql = " set xact_abort on " + "\n";
                strSql += " begin transaction " + "\n";
                // Updates by record ID alone, whatever its IsMoveOut, so moved-out and cancelled
                // records can be edited too. CustomerType and the RoomStatus flag are not changed.
                strSql += " update Wygl_Tenement_ResidentMaster set MoveInDate='" + MoveInDate + "',MoveOutDate='" + MoveOutDate + "',Remark='" + Remark + "',FileID=" + FileID + " " + "\n";
                strSql += " where ID=" + ResidentID + " " + "\n";
                strSql += " if @@Error<>0 " + "\n";
                strSql += " begin " + "\n";
                strSql += "  rollback transaction " + "\n";
                strSql += " end " + "\n";
                strSql += " insert into CRM_RoomStatusDetail(HouseID,SubjectCode,OrgRoomStatus,NowRoomStatus,OpDate,DealUserID,SubjectDate) " + "\n";
                // The house is taken from the resident record. The WHERE test on b.ID makes the
                // left join behave as an inner join, so an unknown ResidentID writes no log row.
                // The session UserID is recorded as DealUserID.
                strSql += " select a.HouseID,'入住更新',a.RoomStatus,a.RoomStatus,getdate()," + HttpContext.Current.Session["UserID"].ToString() + ",'" + MoveInDate + "' from CRM_RoomInfo a with(nolock) left join Wygl_Tenement_ResidentMaster b with(nolock) on a.HouseID=b.HouseID where b.ID=" + ResidentID + " " + "\n";
                strSql += " if @@Error<>0 " + "\n";
                strSql += " begin " + "\n";
                strSql += "  rollback transaction " + "\n";
                strSql += " end " + "\n";
                strSql += " update CRM_HouseInfo set LastUpdateUserID=" + HttpContext.Current.Session["UserID"].ToString() + " " + "\n";
                // This statement and the room stamp below find the house by subquery on the record
                // ID. If the record does not exist, the subquery yields NULL and no row is
                // updated.
                strSql += " where id =(select HouseID  from  Wygl_Tenement_ResidentMaster where ID =" + ResidentID + ") " + "\n";
                strSql += " if @@Error<>0 " + "\n";
                strSql += " begin " + "\n";
                strSql += "  rollback transaction " + "\n";
                strSql += " end " + "\n";
                strSql += " update CRM_RoomInfo set LastUpdateDateTime=GETDATE() where HouseId =(select HouseID  from  Wygl_Tenement_ResidentMaster where ID =" + ResidentID + ") " + "\n";
                strSql += " if @@Error<>0 " + "\n";
                strSql += " begin " + "\n";
                strSql += "  rollback transaction " + "\n";
                strSql += " end " + "\n";
                strSql += " commit transaction";
                ReturnCode Return = COSystemLib.DataSource.Execute(strSql);
                if (Return.Code < 0)
                { throw new Exception(Return.Message); }
            }
            catch (Exception ex)
            { throw new Exception(ex.Message); }
        }

        /// <summary>
        /// 搬出、变更状态
        /// </summary>
        public void StopResident(Int64 CustomerID, Int64 HouseID, Int64 MasterCustomerID, string MoveOutDate, string Remark, Int64 FileID, int DealUserID)
        {
            try
            {
                MoveOutDate = (MoveOutDate ?? "").Replace("'", "''");
                Remark = (Remark ?? "").Replace("'", "''");
                string strSql = " set xact_abort on " + "\n";
                strSql += " begin transaction " + "\n";
                // Closes this customer's current record in the house with state '1' and the given
                // date, remark and file. It must run before the check below, so that this record
                // no longer counts as current.
                strSql += " update Wygl_Tenement_ResidentMaster set Remark='" + Remark + "',FileID=" + FileID + ",IsMoveOut='1',MoveOutDate='" + MoveOutDate + "' " + "\n";
                strSql += " where CustomerID=" + CustomerID + " and HouseID=" + HouseID + " and IsMoveOut='0' " + "\n";
                strSql += " if @@Error<>0 " + "\n";
                strSql += " begin " + "\n";
                strSql += "  rollback transaction " + "\n";
                strSql += " end " + "\n";
                // Clears the third CustomerType character to '0' only when the master customer has
                // no current record left in any house: 'AB1CD' becomes 'AB0CD'.
                strSql += " if not exists(select * from Wygl_Tenement_ResidentMaster with(nolock) where MasterCustomerID=" + MasterCustomerID + " and IsMoveOut='0') " + "\n";
                strSql += " begin " + "\n";
                strSql += " update Wygl_Tenement_CustomerInfo set CustomerType = substring(CustomerType,1,2)+'0'+substring(CustomerType,4,5),UpdateUserID=" + HttpContext.Current.Session["UserID"].ToString() + ",UpdateDate=GETDATE(),LastUpdateDateTime=GETDATE() where ID=" + MasterCustomerID + " " + "\n";
                strSql += " end " + "\n";
                strSql += " if @@Error<>0 " + "\n";
                strSql += " begin " + "\n";
                strSql += "  rollback transaction " + "\n";
                strSql += " end " + "\n";
                // Clears the fourth RoomStatus character on every room row of the house: 'ABC1EF'
                // becomes 'ABC0EF'.
                strSql += " update CRM_RoomInfo set RoomStatus = substring(RoomStatus,1,3)+'0'+substring(RoomStatus,5,6) where HouseID = " + HouseID + " " + "\n";
                strSql += " if @@Error<>0 " + "\n";
                strSql += " begin " + "\n";
                strSql += "  rollback transaction " + "\n";
                strSql += " end " + "\n";
                strSql += "declare @MoveOutDate datetime" + "\n";
                // @MoveOutDate is used only as the log's SubjectDate. An empty MoveOutDate falls
                // back to the current time here, while the resident record above stores the value
                // as passed.
                strSql += "set @MoveOutDate= case when '" + MoveOutDate + "'='' then GETDATE() else '" + MoveOutDate + "' end";
                strSql += " insert into CRM_RoomStatusDetail(HouseID,SubjectCode,OrgRoomStatus,NowRoomStatus,OpDate,DealUserID,SubjectDate) " + "\n";
                // OrgRoomStatus is rebuilt with '1' in position four from the status that has
                // already been cleared.
                strSql += " select HouseID,'入住搬出',substring(RoomStatus,1,3)+'1'+substring(RoomStatus,5,6),RoomStatus,getdate()," + DealUserID + " , @MoveOutDate from CRM_RoomInfo with(nolock) where HouseID=" + HouseID + " " + "\n";
                strSql += " if @@Error<>0 " + "\n";
                strSql += " begin " + "\n";
                strSql += "  rollback transaction " + "\n";
                strSql += " end " + "\n";
                // Applies the same house and room stamping as AddResident, with DealUserID on the
                // house.
                strSql += " update CRM_HouseInfo set LastUpdateUserID=" + DealUserID + " where ID=" + HouseID + " " + "\n";
                strSql += " if @@Error<>0 " + "\n";
                strSql += " begin " + "\n";
                strSql += "  rollback transaction " + "\n";
                strSql += " end " + "\n";
                strSql += " update CRM_RoomInfo set LastUpdateDateTime=GETDATE() where HouseID=" + HouseID + " " + "\n";
                strSql += " if @@Error<>0 " + "\n";
                strSql += " begin " + "\n";
                strSql += "  rollback transaction " + "\n";
                strSql += " end " + "\n";
                strSql += " commit transaction";
                ReturnCode Return = COSystemLib.DataSource.Execute(strSql);
                if (Return.Code < 0)
                { throw new Exception(Return.Message); }
                new WyglClass.House.HouseInfo().ClearHouseCache(2, 0);
            }
            catch (Exception ex)
            { throw new Exception(ex.Message); }
        }

        /// <summary>
        /// 撤销入住
        /// </summary>
        public void CancleResident(Int64 CustomerID, Int64 HouseID, Int64 MasterCustomerID, string MoveOutDate, string Remark, Int64 FileID, int DealUserID)
        {
            try
            {
                MoveOutDate = (MoveOutDate ?? "").Replace("'", "''");
                Remark = (Remark ?? "").Replace("'", "''");
                string strSql = " set xact_abort on " + "\n";
                strSql += " begin transaction " + "\n";
                // Mirrors StopResident, except that the record's state becomes '2', which keeps it
                // out of both the '0' lookups and BindResident's '1' history. The log also uses
                // its own SubjectCode.
                strSql += " update Wygl_Tenement_ResidentMaster set Remark='" + Remark + "',FileID=" + FileID + ",IsMoveOut='2',MoveOutDate='" + MoveOutDate + "' " + "\n";
                strSql += " where CustomerID=" + CustomerID + " and HouseID=" + HouseID + " and IsMoveOut='0' " + "\n";
                strSql += " if @@Error<>0 " + "\n";
                strSql += " begin " + "\n";
                strSql += "  rollback transaction " + "\n";
                strSql += " end " + "\n";
                strSql += " if not exists(select * from Wygl_Tenement_ResidentMaster with(nolock) where MasterCustomerID=" + MasterCustomerID + " and IsMoveOut='0') " + "\n";
                strSql += " begin " + "\n";
                // Unlike StopResident, UpdateDate is not set; only CustomerType, UpdateUserID and
                // LastUpdateDateTime change.
                strSql += " update Wygl_Tenement_CustomerInfo set CustomerType = substring(CustomerType,1,2)+'0'+substring(CustomerType,4,5),UpdateUserID=" + HttpContext.Current.Session["UserID"].ToString() + ",LastUpdateDateTime=GETDATE() where ID=" + MasterCustomerID + " " + "\n";
                strSql += " end " + "\n";
                strSql += " if @@Error<>0 " + "\n";
                strSql += " begin " + "\n";
                strSql += "  rollback transaction " + "\n";
                strSql += " end " + "\n";
                strSql += " update CRM_RoomInfo set RoomStatus = substring(RoomStatus,1,3)+'0'+substring(RoomStatus,5,6) where HouseID = " + HouseID + " " + "\n";
                strSql += " if @@Error<>0 " + "\n";
                strSql += " begin " + "\n";
                strSql += "  rollback transaction " + "\n";
                strSql += " end " + "\n";
                strSql += "declare @MoveOutDate datetime" + "\n";
                // As in StopResident, an empty MoveOutDate becomes GETDATE() only for the log
                // date.
                strSql += "set @MoveOutDate= case when '" + MoveOutDate + "'='' then GETDATE() else '" + MoveOutDate + "' end";
                strSql += " insert into CRM_RoomStatusDetail(HouseID,SubjectCode,OrgRoomStatus,NowRoomStatus,OpDate,DealUserID,SubjectDate) " + "\n";
                strSql += " select HouseID,'撤销入住',substring(RoomStatus,1,3)+'1'+substring(RoomStatus,5,6),RoomStatus,getdate()," + DealUserID + " , @MoveOutDate from CRM_RoomInfo with(nolock) where HouseID=" + HouseID + " " + "\n";
                strSql += " if @@Error<>0 " + "\n";
                strSql += " begin " + "\n";
                strSql += "  rollback transaction " + "\n";
                strSql += " end " + "\n";
                strSql += " update CRM_HouseInfo set LastUpdateUserID=" + DealUserID + " where ID=" + HouseID + " " + "\n";
                strSql += " if @@Error<>0 " + "\n";
                strSql += " begin " + "\n";
                strSql += "  rollback transaction " + "\n";
                strSql += " end " + "\n";
                strSql += " update CRM_RoomInfo set LastUpdateDateTime=GETDATE() where HouseID=" + HouseID + " " + "\n";
                strSql += " if @@Error<>0 " + "\n";
                strSql += " begin " + "\n";
                strSql += "  rollback transaction " + "\n";
                strSql += " end " + "\n";
                strSql += " commit transaction";
                ReturnCode Return = COSystemLib.DataSource.Execute(strSql);
                if (Return.Code < 0)
                { throw new Exception(Return.Message); }
                new WyglClass.House.HouseInfo().ClearHouseCache(2, 0);
            }
            catch (Exception ex)
            { throw new Exception(ex.Message); }
        }
    }
}
