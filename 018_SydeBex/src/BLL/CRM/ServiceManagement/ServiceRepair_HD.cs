/*
 * Exposes the business logic behind an external repair-reporting interface, plus related lookups,
 * all run against SQL Server through DataSource calls or direct SqlConnection objects. Incoming
 * MaintainGuarantee batches are either logged raw through Save and SavePostData, or turned into
 * repair records by CreateService_HD. That method creates one repair header per entry, inserts
 * each MGProblem under it, removes the header when no problem was stored and otherwise may set the
 * house's first repair date. UpdateBackDate writes move-in dates back per house, PackageCSBillData
 * returns settlement bills in batches of twenty problem IDs, and OAServiceAdd splits one complaint
 * into a service record and a repair record. GetMYID fans out over the configured zone databases,
 * and the private InsertDataToTemp family copies a source table into a "_Temp" table on a target
 * database inside one transaction; the class holds no state between calls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using COSystemLib;
using COSystemLib.Base;
using System.Data;
using System.Data.SqlClient;
using SydeBex.Entity.CRM.ServiceManagement;
using ServiceLib.RepairManagement;

namespace SydeBex.BLL.CRM.ServiceManagement
{
    public class ServiceRepair_HD
    {
        /// <summary>
        /// Stores each entry of the batch as raw JSON and XML through SavePostData, and does not
        /// create repair records. It reports per-problem success or failure: every MGProblem in an
        /// entry shares that entry's outcome.
        /// </summary>
        public ResponseDataHD Save(List<MaintainGuarantee> lst)
        {
            // State "0" means no failure so far. Any failing entry sets it to "1", and nothing
            // resets it, so one failure anywhere marks the whole response.
            ResponseDataHD r = new ResponseDataHD() { state = "0", errmsg = "" };

            //1.成功的记录数
            int successNumber = 0;
            //保存失败的问题ID
            List<string[]> failID = new List<string[]>();
            //保存成功的问题ID
            List<string> successID = new List<string>();
            // One GUID is shared by all entries of this call and is sent with each one, together
            // with its one-based position, so the stored rows of one batch can be grouped and
            // ordered.
            string parentGUID = Guid.NewGuid().ToString();
            for (int i = 0; i < lst.Count; i++)
            {
                try
                {
                    // The same entry is serialized twice, once to JSON and once to XML, because
                    // SavePostData stores both forms.
                    string json = Newtonsoft.Json.JsonConvert.SerializeObject(lst[i]);
                    string xml = XmlHelper<MaintainGuarantee>.EntityToXml(lst[i]);

                    //保存接受数据记录，判断是否重复提交的接口数据（父guid、houseid、movingfloorid做唯一性判断）
                    ReturnCode rcode = SavePostData(i + 1, parentGUID, json, xml);
                    // Only a positive code counts as success; zero or a negative code takes the
                    // failure branch.
                    if (rcode.Code > 0)
                    {
                        if (lst[i].lists != null)
                        {
                            // The success count is per problem, not per entry: entries with 3 and
                            // 2 problems that both save give "5". An entry with a null problem
                            // list counts as a success but adds nothing.
                            successNumber += lst[i].lists.Count;

                            foreach (MGProblem p in lst[i].lists)
                            {
                                successID.Add(p.movingfloorid);
                            }
                        }
                    }
                    else
                    {
                        r.state = "1";
                        // Summaries are joined with " | ". Two failing entries with summaries A
                        // and B give " | A | B".
                        r.errmsg = r.errmsg + " | " + rcode.Summary;

                        // A failed entry with a null problem list changes the state and the
                        // message but adds no fail rows.
                        if (lst[i].lists != null)
                        {
                            foreach (MGProblem p in lst[i].lists)
                            {
                                failID.Add(new string[] { lst[i].fullname, p.movingfloorid });
                            }
                        }
                    }

                }
                catch (Exception ex)
                {
                    r.state = "1";
                    r.errmsg = r.errmsg + ex.Message;

                    // The null guard lets an entry without a problem list still be handled here.
                    // Exception messages are appended with no separator, unlike the summaries
                    // above.
                    foreach (MGProblem p in lst[i].lists ?? Enumerable.Empty<MGProblem>())
                    {
                        failID.Add(new string[] { lst[i].fullname, p.movingfloorid });
                    }
                }
            }
            // The count is stored as a string because the response carries it that way.
            r.successNumber = successNumber.ToString();
            r.listSuccessProblemId = successID.ToArray();
            r.listFaildProblemDetail = failID;

            return r;
        }

        public ReturnCode SavePostData(int orderID, string parentGuid, string json, string xml)
        {
            ParameterList plist = new ParameterList();

            // @ErrMsg has to stay the first parameter added, because the error branch below reads
            // it back by index 0.
            plist.addParameter("@ErrMsg", SqlDbType.NVarChar, 100);
            plist.addParameter("@PostJson", SqlDbType.NVarChar, -1, (object)json);
            plist.addParameter("@PostXml", SqlDbType.Xml, -1, (object)xml);
            // The order ID is the one-based position of the entry in the batch that Save passes
            // in.
            plist.addParameter("@OrderID", SqlDbType.Int, 8, (object)orderID);
            plist.addParameter("@ParentGuid", SqlDbType.NVarChar, 100, (object)parentGuid);

            ReturnCode rcode = DataSource.RunProc("SR_RepairApiPostData_Add", plist);
            // Only negative codes get the @ErrMsg text. A zero code keeps its own summary, and
            // Save still treats zero as a failure.
            if (rcode.Code < 0)
            {
                rcode.Summary = plist.getParameter(0).Value.ToString();
            }

            return rcode;
        }


        /// <summary>
        /// Creates a repair header per MaintainGuarantee and one problem row per MGProblem, and
        /// collects per-problem results. Unlike Save, errmsg stays empty here, and failures are
        /// reported only through the state and the fail list.
        /// </summary>
        public ResponseDataHD CreateService_HD(List<MaintainGuarantee> o)
        {
            string strState = "0";
            int successNumber = 0;
            // This counter runs across all entries of the call and is not reset per entry. Entry A
            // with two problems uses orders 1 and 2, and entry B's first problem gets 3.
            int dOrders = 0;
            List<string> successID = new List<string>();
            List<string[]> failID = new List<string[]>();

            for (int i = 0, j = o.Count; i < j; i++)
            {
                int numberRepair = 0;
                MaintainGuarantee data = o[i];

                Int64 RepairID = 0;
                Int64 LogID = 0;
                // If the procedure returns no row, RepairID and LogID stay 0, and the problems are
                // then inserted against 0.
                DataTable dt = InsertService_HD(data);
                if (dt.Rows.Count > 0)
                {
                    // The procedure must return the repair ID in column 0 and the log ID in column
                    // 1 of its first row.
                    RepairID = PublicFuction.CNullToInt64(dt.Rows[0][0]);
                    LogID = PublicFuction.CNullToInt64((dt.Rows[0][1]));
                }

                //操作人员ID
                Int64 OperatorUserID = GetUserIDByAccount(data.reportpsnid);
                // A null problem list is treated as empty, so no problem is inserted and the
                // header is deleted below.
                foreach (MGProblem m in data.lists ?? Enumerable.Empty<MGProblem>())
                {
                    try
                    {
                        dOrders++;
                        // The operator ID comes from the reporting account and is 0 when that
                        // account is not found.
                        int falg = InsertRepairProblem(m, RepairID, OperatorUserID, dOrders, LogID);
                        // -100 marks a problem already stored. It is listed with a "repeat check
                        // problem:" prefix and does not count towards numberRepair.
                        if (falg == -100)
                        {
                            strState = "1";
                            failID.Add(new string[] { "repeat check problem:" + data.fullname, m.movingfloorid });
                            continue;
                        }
                        else if (falg == 1)
                        {
                            successNumber++;
                            numberRepair++;
                            successID.Add(m.movingfloorid);
                        }
                        else
                        {
                            // Any code other than 1 or -100 is turned into an exception, so the
                            // catch below records it as a plain failure.
                            throw new Exception();
                        }
                    }

                    catch (Exception)
                    {
                        strState = "1";
                        failID.Add(new string[] { data.fullname, m.movingfloorid });
                    }
                }
                // The header is deleted when none of its problems were stored, including the null
                // or empty list case. RefuseDate is reached only when at least one problem was
                // stored, so e.lists is non-null there.
                if (numberRepair == 0)
                    DeleteRepair(RepairID);
                else
                    RefuseDate(data);
            }

            // The state is "1" if any problem failed or was a repeat.
            ResponseDataHD r = new ResponseDataHD() { errmsg = "", state = strState, successNumber = successNumber.ToString(), listSuccessProblemId = successID.ToArray(), listFaildProblemDetail = failID };
            return r;
        }

        /// <summary>
        /// 修改维保修日期为首次修日期
        /// </summary>
        /// <param name="e"></param>
        public void RefuseDate(MaintainGuarantee e)
        {
            // This counts every problem in the entry, stored or not: three submitted problems of
            // which one failed still give 3.
            int count = e.lists.Count();
            // The date is set only when keystatus is "0" and the entry holds at least two
            // problems. createdate must hold at least 10 characters, since its first ten are taken
            // as the yyyy-MM-dd part, and Substring throws on a shorter string.
            if (e.keystatus == "0" && count > 1)
                UpdateRefuseDate(e.houseid, e.createdate.Substring(0, 10));
        }

        /// <summary>
        /// 写入SR_Repair表
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        public DataTable InsertService_HD(MaintainGuarantee e)
        {
            // Sends the entry's header fields to SR_Repair_AddForHDApp, and the result table is
            // filled by that procedure. CreateService_HD reads the new repair ID and log ID from
            // this table.
            ParameterList plist = new ParameterList();
            DataTable dt = new DataTable();
            plist.addParameter("@project", SqlDbType.VarChar, 100, e.project);
            plist.addParameter("@building", SqlDbType.VarChar, 100, e.building);
            plist.addParameter("@vhcell", SqlDbType.VarChar, 100, e.vhcell);
            plist.addParameter("@BriviDexID", SqlDbType.VarChar, 500, e.houseid.ToString());
            plist.addParameter("@recordingtime", SqlDbType.VarChar, 100, e.recordingtime);
            plist.addParameter("@uploadtime", SqlDbType.VarChar, 100, e.uploadtime);
            plist.addParameter("@fullname", SqlDbType.VarChar, 100, e.fullname);
            plist.addParameter("@keystatus", SqlDbType.VarChar, 100, e.keystatus);
            plist.addParameter("@OperatorAccount", SqlDbType.VarChar, 100, e.reportpsnid);
            plist.addParameter("@ContactName", SqlDbType.VarChar, 100, e.cstname);
            plist.addParameter("@ContactPhone", SqlDbType.VarChar, 100, e.cstphone);
            plist.addParameter("@ReceptionDate", SqlDbType.VarChar, 100, e.createdate);
            // The whole entry, including its problem list, is also stored as JSON in @PostContent.
            plist.addParameter("@PostContent", SqlDbType.VarChar, 0, Newtonsoft.Json.JsonConvert.SerializeObject(e));

            // The ReturnCode of the procedure is not checked here. The caller judges the outcome
            // only by whether the table has rows.
            DataSource.RunProc("SR_Repair_AddForHDApp", plist, dt);
            return dt;
        }

        /// <summary>
        ///  插入维保数据
        /// </summary>
        /// <param name="m"></param>
        /// <param name="RepairID"></param>
        /// <param name="OperatorUserID"></param>
        /// <param name="OrderID"></param>
        /// <param name="LogID"></param>
        /// <returns></returns>
        public int InsertRepairProblem(MGProblem m, Int64 RepairID, Int64 OperatorUserID, int OrderID, Int64 LogID)
        {
            // Inserts one problem under a repair header and returns the procedure's code
            // unchanged. CreateService_HD reads 1 as stored, -100 as a repeat, and anything else
            // as a failure.
            ParameterList plist = new ParameterList();
            //数据接口对接:修改@Content赋值
            plist.addParameter("@RepairID", SqlDbType.BigInt, 0, RepairID);
            // The problem text comes from vreportcontent, and the remark goes in separately.
            plist.addParameter("@Content", SqlDbType.VarChar, 500, m.vreportcontent);
            plist.addParameter("@AdditionalRemark", SqlDbType.VarChar, 500, m.remark);
            plist.addParameter("@CreateUserID", SqlDbType.BigInt, 0, OperatorUserID);
            plist.addParameter("@HDAppProblemID", SqlDbType.VarChar, 500, m.movingfloorid);
            plist.addParameter("@OrderID", SqlDbType.Int, 8, (object)OrderID);
            // LogID ties the problem to the log row that InsertService_HD returned.
            plist.addParameter("@LogID", SqlDbType.BigInt, 8, (object)LogID);

            DataTable dt = new DataTable();
            ReturnCode rcode = DataSource.RunProc("SR_Repair_ProblemAddForHDApp", plist, dt);

            return rcode.Code;

        }

        /// <summary>
        /// 删除维保信息
        /// </summary>
        /// <param name="ID"></param>
        public void DeleteRepair(Int64 ID)
        {
            // Child rows are removed before the SR_Repair row. ServiceID is read into a variable
            // before that row is deleted, because it cannot be looked up afterwards, and only then
            // is the linked SR_Services row removed.
            string strsql = @"delete from SR_RepairDetail where RepairID=@ID 
delete from SR_RepairProblem where RepairID=@ID 
declare @ServiceID BIGINT 
SELECT @ServiceID=ServiceID FROM SR_Repair WHERE ID=@ID 
delete from SR_Repair where ID=@ID 
delete from SR_Services where ID=@ServiceID 
";
            ParameterList plist = new ParameterList();
            plist.addParameter("@ID", SqlDbType.BigInt, 0, ID);
            DataTable dt = new DataTable();
            // The statements run as one batch with @ID bound once.
            DataSource.Execute(strsql, plist);
        }

        /// <summary>
        /// 通过BriviDexID（酒店CRM保存的MYID）查询物业项目ID
        /// </summary>
        /// <param name="MYID"></param>
        /// <returns></returns>
        public DataTable GetPrecinctIDByMYID(Guid MYID)
        {
            // Looks a house up by its BriviDexID GUID. Each matching row holds the function's
            // result over the house's AncestorID in column 0 and the house's own ID in column 1.
            string strSql = @"SELECT [dbo].F_GetCheckItemIDLayer1ByAncestorID(a.AncestorID),ID FROM dbo.CRM_HouseInfo a WHERE a.BriviDexID=@BriviDexID";

            ParameterList plist = new ParameterList();
            // The value is bound as a uniqueidentifier, while other lookups in this class match
            // houses on the Ming_Yuan_HouseID string instead.
            plist.addParameter("@BriviDexID", SqlDbType.UniqueIdentifier, 0, MYID);
            DataTable dt = new DataTable();
            DataSource.Query(strSql, plist, dt);
            return dt;
        }

        /// <summary>
        /// 通过Account查询UserID
        /// </summary>
        /// <param name="Account"></param>
        /// <returns></returns>
        public Int64 GetUserIDByAccount(string Account)
        {
            // Maps a login account to its user ID, using the first matching row.
            string strSql = @"SELECT UserID FROM dbo.System_Users WHERE Account=@Account";
            ParameterList plist = new ParameterList();
            // A null account is sent as an empty string, so the query runs and simply finds no
            // match.
            plist.addParameter("@Account", SqlDbType.NVarChar, 100, (object)(Account ?? ""));
            DataTable dt = new DataTable();
            DataSource.Query(strSql, plist, dt);
            // No match yields 0, which CreateService_HD then passes on as the creating user ID.
            if (dt.Rows.Count == 0)
                return 0;
            else
                return PublicFuction.CNullToInt64(dt.Rows[0][0]);
        }

        /// <summary>
        /// 维修首日预约日期
        /// </summary>
        /// <param name="BriviDexID"></param>
        /// <param name="RefuseDate"></param>
        public void UpdateRefuseDate(string BriviDexID, string RefuseDate)
        {
            // Writes the first repair date only while the house's stored RefuseHouseDate,
            // formatted with style 121, equals the literal compared in the SQL. If the house
            // already has another date, or no row matches and the variable stays empty, nothing is
            // updated.
            string strsql = @"declare @RefuseHouseDate varchar(100)='' 
select @RefuseHouseDate=convert(varchar(100),RefuseHouseDate,121) from CRM_HouseInfo where Ming_Yuan_HouseID=@BriviDex 
if(@RefuseHouseDate='1900-01-01 00:00:00.000') 
begin 
      UPDATE dbo.CRM_HouseInfo SET RefuseHouseDate=@RefuseDate,RefuseDate=@RefuseDate,DeliverDate='' WHERE Ming_Yuan_HouseID=@BriviDex 
end";
            ParameterList plist = new ParameterList();
            // The parameter is sized to ten characters, which is the length of the yyyy-MM-dd part
            // passed in by RefuseDate.
            plist.addParameter("@RefuseDate", SqlDbType.VarChar, 10, RefuseDate);
            plist.addParameter("@BriviDex", SqlDbType.VarChar, 100, BriviDexID);
            DataTable dt = new DataTable();
            DataSource.Execute(strsql, plist);
        }

        /// <summary>
        /// 数据接口对接:回写预约日期接口方法(返回多条数据修改）
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public WriteDataResponseDataHD UpdateBackDate(List<BackDate> o)
        {
            // Applies UpdateAction to each item and merges the returned success and fail lists.
            // errmsg is always empty, so callers must read the lists.
            WriteDataResponseDataHD r = new WriteDataResponseDataHD();
            List<string> successID = new List<string>();
            List<string[]> failID = new List<string[]>();

            for (int i = 0, j = o.Count; i < j; i++)
            {
                WriteDataResponseDataHD rr = new WriteDataResponseDataHD();
                // UpdateAction catches its own exceptions, so each item contributes exactly one
                // entry: either to the success list or to the fail list.
                rr = UpdateAction(o[i]);
                foreach (string str in rr.successID)
                    successID.Add(str);
                foreach (string[] strs in rr.failID)
                    failID.Add(strs);
            }
            r.successID = successID.ToArray();
            r.failID = failID;
            r.errmsg = "";
            return r;
        }
        /// <summary>
        /// 回写预约日期
        /// </summary>
        /// <param name="b"></param>
        /// <returns></returns>
        public WriteDataResponseDataHD UpdateAction(BackDate b)
        {
            // Writes one move-in date back to a house and logs it. A return with a fail entry
            // names the house and the roomdeliveryid.
            try
            {
                DataTable dt = GetRefuseDateDT(b.houseid);
                // An unknown house ID gives a fail entry prefixed "no house:" and touches nothing.
                if (dt.Rows.Count == 0)
                {
                    List<string[]> failID = new List<string[]>();
                    string[] one = new string[2] { "no house:" + b.fullname, b.roomdeliveryid };
                    failID.Add(one);
                    return new WriteDataResponseDataHD() { errmsg = "", successID = new string[0], failID = failID };
                }

                // The house's internal ID is used from here on, and the external ID is not used
                // again.
                Int64 HouseID = PublicFuction.CNullToInt64(dt.Rows[0]["ID"]);
                DateTime RefuseHouseDate = PublicFuction.CNullToDate(dt.Rows[0]["RefuseHouseDate"]);
                // Formatting to yyyy-MM-dd and converting back drops the time of day, so the
                // comparison below is date against date.
                string time = b.createdate.ToString("yyyy-MM-dd").Substring(0, 10);
                b.createdate = PublicFuction.CNullToDate(time);
                // A stored first-repair date on or after the incoming date is cleared. A stored
                // date one day later is cleared, while a stored date one day earlier is kept.
                if (RefuseHouseDate >= b.createdate)
                    EmptyRefuseDate(HouseID);

                // The steps run as separate statements with no shared transaction. If the move-in
                // update fails after the clear above, the clear stays applied.
                ReturnCode rcode = UpdateMoveInDate(HouseID, b.createdate);
                // A negative code is raised as an exception, which the catch turns into a "system
                // err:" fail entry.
                if (rcode.Code < 0)
                    throw new Exception(rcode.Message);
                //插入日志表
                string strSql = @" insert into Crm_HouseInfoLog(HouseID,Remark,CreateUserID,CreateDateTime) select @HouseID,'维保修交楼APP接口：新增收楼日期'+@MoveInDate,1,GETDATE() 
";
                // The log line records the date as a ten-character yyyy-MM-dd string appended to
                // the fixed remark.
                ParameterList plist = new ParameterList();
                plist.addParameter("@MoveInDate", SqlDbType.VarChar, 10, b.createdate.ToString("yyyy-MM-dd").Substring(0, 10));
                plist.addParameter("@HouseID", SqlDbType.BigInt, 0, HouseID);
                DataSource.Execute(strSql, plist);
            }
            catch (Exception)
            {
                List<string[]> failID = new List<string[]>();
                string[] one = new string[2] { "system err:" + b.fullname, b.roomdeliveryid };
                failID.Add(one);
                return new WriteDataResponseDataHD() { errmsg = "", successID = new string[0], failID = failID };
            }
            // Success is reported only after the clear, the move-in update and the log insert have
            // all run without throwing.
            string[] succ = new string[1] { b.roomdeliveryid };
            return new WriteDataResponseDataHD() { errmsg = "", successID = succ, failID = new List<string[]>() };

        }

        /// <summary>
        /// 通过MYID获取首日收楼日期
        /// </summary>
        /// <param name="MYID"></param>
        /// <returns></returns>
        public DataTable GetRefuseDateDT(string MYID)
        {
            //数据接口对接:屏蔽BriviDexNO的查询
            string strSql = @"SELECT  a.ID,convert(varchar(10),a.RefuseHouseDate,120) RefuseHouseDate FROM dbo.CRM_HouseInfo a 
WHERE a.Ming_Yuan_HouseID=@BriviDexID";
            // The house is matched on Ming_Yuan_HouseID. RefuseHouseDate comes back as a
            // yyyy-mm-dd string (style 120 cut to 10 characters), which UpdateAction converts back
            // to a DateTime.
            ParameterList plist = new ParameterList();
            plist.addParameter("@BriviDexID", SqlDbType.VarChar, 100, MYID);
            DataTable dt = new DataTable();
            DataSource.Query(strSql, plist, dt);
            return dt;
        }

        /// <summary>
        ///  清空维保首日日期
        /// </summary>
        /// <param name="HouseID"></param>
        public void EmptyRefuseDate(Int64 HouseID)
        {
            // Clears both date columns of one house, selected by its internal ID.
            string strSql = @"UPDATE dbo.CRM_HouseInfo SET RefuseDate='',RefuseHouseDate='' WHERE ID=@HouseID";
            ParameterList plist = new ParameterList();
            plist.addParameter("@HouseID", SqlDbType.BigInt, 0, HouseID);
            DataSource.Execute(strSql, plist);
        }

        /// <summary>
        /// 修改收楼日期
        /// </summary>
        /// <param name="HouseID"></param>
        /// <param name="MoveInDate"></param>
        /// <returns></returns>
        public ReturnCode UpdateMoveInDate(Int64 HouseID, DateTime MoveInDate)
        {
            // Updates the house's pending move-in row, where MoveInFlag is 0, or inserts one if
            // none exists. The inserted row takes its customer from the house's sale with
            // TenementStatus '1'; if there is no such sale, CustomerID falls back to 0 through
            // ISNULL and the name keeps its empty default.
            string strSql = @"if exists(select 1 from Wygl_Tenement_MoveInMaster where HouseID=@HouseID and MoveInFlag=0) 
begin 
  update Wygl_Tenement_MoveInMaster set MoveInDate=@MoveInDate where HouseID=@HouseID and MoveInFlag=0 
end 
else 
begin 
declare @CustomerID BIGINT,@CustomerName varchar(100)='' 
select @CustomerID=a.CustomerID,@CustomerName=b.CustomerName 
from Wygl_Tenement_Sales a  
left join Wygl_Tenement_CustomerInfo b on b.ID=a.CustomerID 
WHERE a.HouseID=@HouseID AND a.TenementStatus='1' 
insert into Wygl_Tenement_MoveInMaster (CustomerID,HouseID,NotifyID,OwnerHandle,CompanyHandleName,SaleHandleName,MoveInDate,Remark,MoveInFlag,FileID,AccessCardNO,GetHouseDate) 
values(ISNULL(@CustomerID,0),@HouseID,'',@CustomerName,'','',@MoveInDate,'',0,0,'','1900-01-01') 
end 
";
            ParameterList plist = new ParameterList();
            // The date goes to SQL as a ten-character yyyy-MM-dd string.
            plist.addParameter("@MoveInDate", SqlDbType.VarChar, 10, MoveInDate.ToString("yyyy-MM-dd").Substring(0, 10));
            plist.addParameter("@HouseID", SqlDbType.BigInt, 0, HouseID);
            // The Execute code is returned so that UpdateAction can treat a negative value as a
            // failure.
            return DataSource.Execute(strSql, plist);
        }

        /// <summary>
        /// 获取物管项目
        /// </summary>
        /// <returns></returns>
        public DataTable GetManageBuilding(Int64 Begin, Int64 End)
        {
            // Returns the rows between the begin and end indexes that the procedure uses for
            // paging.
            DataTable dt = new DataTable();
            try
            {
                ParameterList plist = new ParameterList();
                plist.addParameter("@BeginIndex", SqlDbType.BigInt, 0, Begin);
                plist.addParameter("@EndIndex", SqlDbType.BigInt, 0, End);
                // The procedure fills the table passed to it.
                DataSource.RunProc("House_FindReport_GetManageBuilding_HD", plist, dt);
                return dt;
            }
            catch
            {
                // Any exception is swallowed, and the table is returned as it stands, usually
                // empty, so callers cannot tell a failure from no data.
                return dt;
            }
        }

        /// <summary>
        /// 根据身份证查询客户名称
        /// </summary>
        /// <param name="IDNum"></param>
        /// <returns></returns>
        public DataTable GetCustomerNameByIDNum(string IDNum)
        {
            // Finds customers by ID number. Because the WHERE clause also filters on
            // b.CustomerStatus, individual rows without a matching customer record drop out even
            // though the join is a left join.
            string strSql = @"select b.ID,b.CustomerName,b.NCID,a.IDNumber,dbo.Get_StrArrayStrOfIndex(a.MobilePhone,'|',1) MobilePhone from Wygl_Tenement_IndividualInfo a 
left join Wygl_Tenement_CustomerInfo b on b.ID=a.CustomerID 
where a.IDNumber=@IDNum and b.CustomerStatus=1";
            ParameterList plist = new ParameterList();
            plist.addParameter("@IDNum", SqlDbType.VarChar, 50, IDNum);
            DataTable dt = new DataTable();
            DataSource.Query(strSql, plist, dt);
            return dt;
        }

        /// <summary>
        /// 根据电话查询客户名称
        /// </summary>
        /// <param name="PhoneNum"></param>
        /// <returns></returns>
        public DataTable GetCustomerNameByPhone(string PhoneNum)
        {
            // Matches the phone against the segment that Get_StrArrayStrOfIndex returns for index
            // 1 of the '|'-separated MobilePhone field, so other segments of that field never
            // match.
            string strSql = @"select b.ID,b.CustomerName,b.NCID,a.IDNumber,dbo.Get_StrArrayStrOfIndex(a.MobilePhone,'|',1) MobilePhone from Wygl_Tenement_IndividualInfo a 
left join Wygl_Tenement_CustomerInfo b on b.ID=a.CustomerID 
where dbo.Get_StrArrayStrOfIndex(a.MobilePhone,'|',1)=@PhoneNum and b.CustomerStatus=1";
            ParameterList plist = new ParameterList();
            plist.addParameter("@PhoneNum", SqlDbType.VarChar, 50, PhoneNum);
            DataTable dt = new DataTable();
            DataSource.Query(strSql, plist, dt);
            return dt;
        }

        /// <summary>
        /// 根据同时通过身份证和电话检索客户
        /// </summary>
        /// <param name="IDNum"></param>
        /// <param name="PhoneNum"></param>
        /// <returns></returns>
        public DataTable GetCustomer(string IDNum, string PhoneNum)
        {
            // Both the ID number and that phone segment must match, and only customers with
            // CustomerStatus 1 are returned.
            string strSql = @"select b.ID,b.CustomerName,b.NCID,a.IDNumber,dbo.Get_StrArrayStrOfIndex(a.MobilePhone,'|',1) MobilePhone from Wygl_Tenement_IndividualInfo a 
left join Wygl_Tenement_CustomerInfo b on b.ID=a.CustomerID 
where a.IDNumber=@IDNum and dbo.Get_StrArrayStrOfIndex(a.MobilePhone,'|',1)=@PhoneNum and b.CustomerStatus=1";
            ParameterList plist = new ParameterList();
            plist.addParameter("@IDNum", SqlDbType.VarChar, 50, IDNum);
            plist.addParameter("@PhoneNum", SqlDbType.VarChar, 50, PhoneNum);
            DataTable dt = new DataTable();
            DataSource.Query(strSql, plist, dt);
            return dt;
        }

        /// <summary>
        /// 通过客户ID查询客户所有非退户的房间信息
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public DataTable GetCustomerHouseByID(Int64 ID)
        {
            // Each active sale of the customer (TenementStatus=1) gives one row. Room, building
            // and the next level up are found through ParentID links, and the b3 level and its
            // department through the AncestorID function.
            string strSql = @"select b.HD_NCHouseID RoomID,b.ResName RoomName,b1.HD_NCHouseID BuildID,b1.ResName BuildName,b2.HD_NCHouseID PrecinctID,b2.ResName PrecinctName,b3.HD_NCHouseID TmpPrecinctID,b3.ResName TmpPrecinctName, c.HD_NCDepartmentID,c.DepartmentName 
from Wygl_Tenement_Sales a
left join CRM_HouseInfo b on b.ID=a.HouseID
left join CRM_HouseInfo b1 on b1.ID=b.ParentID
left join CRM_HouseInfo b2 on b2.ID=b1.ParentID
left join crm_houseinfo b3 on b3.ID=dbo.F_GetCheckItemIDLayer1ByAncestorID(b.AncestorID)    --正式环境 项目-楼栋-房间号 ，目前系统有五级，为调试数据添加 
left join System_Department c on c.ID=b3.DepartmentID        --测试代码，正式代码应为c.ID=b2.DepartmentID   
where  TenementStatus=1 and CustomerID=@ID 
";

            ParameterList plist = new ParameterList();
            // The size given here has no effect on a bigint parameter.
            plist.addParameter("@ID", SqlDbType.BigInt, 50, ID);
            DataTable dt = new DataTable();
            DataSource.Query(strSql, plist, dt);
            return dt;
        }

        /// <summary>
        /// 数据接口对接：获取结算单数据并包装（返回多条结算单）
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        public List<CSBillDataE> PackageCSBillData(QueryCSBillE e)
        {
            //返回专卡实体
            List<CSBillDataE> li = new List<CSBillDataE>();
            //接收DataSet数据
            DataSet dataSet = new DataSet();
            // These tables are replaced by each batch's result below.
            DataTable dt = new DataTable();
            DataTable dtdetail = new DataTable();
            string strRepairID = "";
            List<string> ls = new List<string>();
            //查询数据库获取所有数据
            if (e.lists.Length == 0) return li;
            // IDs are sent twenty per call. With 45 IDs, 45/20 gives 2 with a remainder of 5, so
            // there are 3 batches of 20, 20 and 5. With 20 or fewer IDs there is a single batch;
            // an empty list returns at once, and e.lists must not be null.
            int count1 = 1;
            if (e.lists.Length > 20)
            {
                count1 = e.lists.Length / 20;
                int count2 = e.lists.Length % 20;
                if (count2 > 0) { count1 += 1; }
            }
            for (int i1 = 0; i1 < count1; i1++)
            {
                strRepairID = "";
                // Each pass takes the slice for its batch index, for example IDs 20 to 39 on the
                // second pass.
                foreach (string repairDevelopID in e.lists.AsEnumerable().Skip(i1 * 20).Take(20).ToList())
                {
                    string strRepairDevelopID = repairDevelopID;
                    // Each ID is wrapped in single quotes, with inner quotes doubled, and a null
                    // ID becomes an empty quoted string. Two IDs a and b give 'a','b' once the
                    // trailing comma is trimmed.
                    strRepairID += "'" + (strRepairDevelopID ?? "").Replace("'", "''") + "',";
                }
                // Each element of ls is one batch's quoted, comma-separated list, ready to pass as
                // a single string parameter.
                ls.Add(strRepairID.TrimEnd(','));
            }
            foreach (string strRepairDevelopID in ls)
            {
                string strLRepairDevelopID = strRepairDevelopID;

                // Start and end times are passed unchanged with each batch.
                dataSet = GetBillData(e.startTime, e.endTime, strLRepairDevelopID);
                // A batch whose result has fewer than two tables is skipped without any error
                // reported.
                if (null != dataSet && dataSet.Tables.Count > 1)
                {
                    dt = dataSet.Tables[0];
                    //返回结算单明子表
                    dtdetail = dataSet.Tables[1];

                    //遍历数据，拼装成结算单
                    foreach (DataRow dr in dt.Rows)
                    {
                        CSBillDataE element = new CSBillDataE();
                        element.passtime = PublicFuction.CNullToStr(dr["LastTime"]);
                        element.closeinfo = PublicFuction.CNullToStr(dr["CloseReason"]);
                        element.movingfloorid = PublicFuction.CNullToStr(dr["HDAppProblemID"]);
                        element.closetime = PublicFuction.CNullToStr(dr["CloseDate"]);
                        element.modifytime = PublicFuction.CNullToStr(dr["UpdateDate"]);
                        List<SGDWDetailE> ldetail = new List<SGDWDetailE>();
                        // Detail rows are linked to a bill by their ID column, matching the bill
                        // row's ID through a DataTable.Select filter.
                        foreach (DataRow drdetail in dtdetail.Select("ID='" + dr["ID"] + "'"))
                        {
                            SGDWDetailE e2 = new SGDWDetailE();
                            // The repair party code is mapped through Getireportstatus before it
                            // is stored.
                            e2.ireportstatus = Getireportstatus(PublicFuction.CNullToStr(drdetail["WhoRepair"]));
                            e2.unitszrate = PublicFuction.CNullToStr(drdetail["ConstructionRate"]);
                            e2.quantities = PublicFuction.CNullToStr(drdetail["ProjectCount"]);
                            e2.sgdw = PublicFuction.CNullToStr(drdetail["ConstructionName"]);
                            e2.sumprice = PublicFuction.CNullToStr(drdetail["Subtotal"]);
                            ldetail.Add(e2);
                        }
                        element.unitLists = ldetail;
                        li.Add(element);
                    }
                }
            }
            return li;
        }

        /// <summary>
        /// 转换为专卡需要的权责状态
        /// </summary>
        /// <param name="WhoRepair"></param>
        /// <returns></returns>
        public string Getireportstatus(string WhoRepair)
        {
            // Maps "0" to "1", "1" to "2" and "-1" to "3". Any other value, including null or
            // empty, falls back to "1".
            string strWho = "1";
            switch (WhoRepair)
            {
                case "0":
                    strWho = "1";
                    break;
                case "1":
                    strWho = "2";
                    break;
                case "-1":
                    strWho = "3";
                    break;
                default:
                    strWho = "1";
                    break;
            }
            return strWho;
        }

        /// <summary>
        /// 调用SR_GetHDAppBillData存储过程，获拿到结算单结果集
        /// </summary>
        /// <param name="StartTime"></param>
        /// <param name="EndTime"></param>
        /// <param name="HDAppProblemID"></param>
        /// <returns></returns>
        public DataSet GetBillData(string StartTime, string EndTime, string HDAppProblemID)
        {
            // The procedure's result sets come back in one DataSet. PackageCSBillData expects
            // bills in table 0 and their details in table 1.
            DataSet dsReturn = new DataSet();
            ParameterList plist = new ParameterList();
            plist.addParameter("@StartDate", SqlDbType.VarChar, 100, StartTime);
            plist.addParameter("@EndDate", SqlDbType.VarChar, 100, EndTime);
            // The value is the whole quoted, comma-separated ID list of one batch, not a single
            // ID.
            plist.addParameter("@HDAppProblemID", SqlDbType.VarChar, 0, HDAppProblemID);
            DataSource.RunProc("SR_GetHDAppBillData", plist, dsReturn);
            return dsReturn;
        }

        /// <summary>
        /// OA抛送报修信息到巢客系统保存
        /// </summary>
        /// <param name="e"></param>
        public void OAServiceAdd(ComplainantE e)
        {
            // Splits the complaint items into two groups and saves each non-empty group: items
            // whose isWBX is "f" become one service record, and all other items, including a null
            // flag, become one repair record. A complaint can therefore produce zero, one or two
            // records.
            ServiceLib.Mobile.Service mobileService = new ServiceLib.Mobile.Service();
            ServiceLib.RepairManagement.Repair repair = new ServiceLib.RepairManagement.Repair();
            List<ContentE> cwbx = new List<ContentE>();
            List<ContentE> wbx = new List<ContentE>();
            foreach (ContentE item in e.complaintsList)
            {
                if (item.isWBX == "f")
                    wbx.Add(item);
                else
                    cwbx.Add(item);
            }
            DataTable dt = new DataTable();
            // The house lookup runs before either save, so an unknown house throws and neither
            // record is created.
            dt = GetCustomerInfo(e.houseID);
            if (dt.Rows.Count == 0)
            {
                throw new Exception();
            }
            if (wbx.Count > 0)
            {
                string wbxctx = "";
                foreach (ContentE j in wbx)
                    wbxctx += j.complaintsContent + ",";
                // The contents are joined with commas, and the final comma is removed. This needs
                // at least one item, which the count check above guarantees.
                wbxctx = wbxctx.Substring(0, wbxctx.Length - 1);

                ServiceLib.Entity.ServiceEntity s = new ServiceLib.Entity.ServiceEntity();
                s.StyleID = "W";
                // Every customer and room field comes from the first row of GetCustomerInfo, even
                // when the joins return several rows for the house.
                s.PrecinctID = PublicFuction.CNullToInt64(dt.Rows[0]["PrecinctID"]);
                s.CustomerID = PublicFuction.CNullToInt64(dt.Rows[0]["CustomerID"]);
                s.CustomerTypeID = "1";
                s.CustomerName = PublicFuction.CNullToStr(dt.Rows[0]["CustomerName"]);
                s.CustomerRoomID = PublicFuction.CNullToInt64(dt.Rows[0]["CustomerRoomID"]);
                s.CustomerRoomName = PublicFuction.CNullToStr(dt.Rows[0]["CustomerRoomName"]);
                s.ContactName = e.complainant;
                s.ContactPhone = e.complainantTel;
                s.ContactAddress = "";
                s.ServiceTypeID = 7;
                s.ServiceLevel = 1;
                s.Sources = "";
                s.Title = "";
                s.Content = wbxctx;
                s.AppointDate = DateTime.MinValue;
                s.ExpectedDate = DateTime.MinValue;
                // The reception time is built from the order date and time joined by a space and
                // then converted.
                s.ReceptionDate = PublicFuction.CNullToDate(e.orderDate + " " + e.orderTime);
                s.ReceptionUserID = 1;
                s.Remark = e.remarks;

                // The service is created through the mobile service library, and its outcome is
                // not checked here.
                mobileService.CreateService(s);
            }
            if (cwbx.Count > 0)
            {
                ServiceLib.RepairManagement.RepairEntity s = new ServiceLib.RepairManagement.RepairEntity();
                s.ID = 0;
                s.ServiceID = 0;
                s.ServicesID = e.complaintsId;
                s.PrecinctID = PublicFuction.CNullToInt64(dt.Rows[0]["PrecinctID"]);
                s.CustomerRoomID = PublicFuction.CNullToInt64(dt.Rows[0]["CustomerRoomID"]);
                s.CustomerRoomName = PublicFuction.CNullToStr(dt.Rows[0]["CustomerRoomName"]);
                s.CustomerID = PublicFuction.CNullToInt64(dt.Rows[0]["CustomerID"]);
                s.CustomerName = PublicFuction.CNullToStr(dt.Rows[0]["CustomerName"]);
                s.ContactName = e.complainant;
                s.ContactPhone = e.complainantTel;
                s.Remark = e.remarks;
                s.ServiceKind = (byte)0;
                s.ReceptionUserID = 1;
                s.ReceptionDate = PublicFuction.CNullToDate(e.orderDate + " " + e.orderTime);
                s.ArriveDate = DateTime.Now;
                s.AccomplishTime = PublicFuction.CNullToDate("1900-01-01 00:00:00.000");
                s.BackDate = PublicFuction.CNullToDate("1900-01-01 00:00:00.000");
                s.Satisfaction = "0";
                s.IsBreak = (byte)0;
                s.MakeUpStatus = (byte)0;
                s.MakeUpDate = PublicFuction.CNullToDate("1900-01-01 00:00:00.000");
                // The creator is taken from the current system user, while ReceptionUserID above
                // is fixed.
                s.CreateUserID = COSystemLib.Ado.SystemUsers.UserID;

                string strControlValue = "";
                // Each item adds one record ending in '#'. Every record carries a new GUID and the
                // item's content with single quotes doubled, so content with an apostrophe stays
                // inside its quoted field.
                foreach (ContentE j in cwbx)
                    strControlValue += "1,0,0,0,0,0,0,100,0,0,0,0,0,0,0,0,'" + Guid.NewGuid().ToString() + "','1900-01-01','" + (j.complaintsContent ?? "").Replace("'", "''") + "','请输入原因'#";
                // The trailing '#' is removed, so two items give record1#record2.
                strControlValue = strControlValue.Substring(0, strControlValue.Length - 1);
                // The repair entity and the packed records are saved together by the repair
                // library.
                repair.Save(s, strControlValue);
            }
        }

        public DataTable GetCustomerInfo(string NCHouseID)
        {
            // Looks a house up by HD_NCHouseID and joins its sale, customer and individual rows. A
            // house with several sales or individuals returns several rows, and callers use the
            // first.
            string sqlStr = @"SELECT a.PrecinctID PrecinctID,A.ID CustomerRoomID,a.HouseName CustomerRoomName,b.CustomerID,c.CustomerName,c.CustomerType, 
 dbo.Get_StrArrayStrOfIndex(d.MobilePhone,'|',1) ContractPhone 
FROM CRM_HouseInfo a 
left join Wygl_Tenement_Sales b on b.HouseID=a.ID 
left join Wygl_Tenement_CustomerInfo c on c.ID=b.CustomerID 
left join Wygl_Tenement_IndividualInfo d on d.CustomerID=c.ID 
where a.HD_NCHouseID=@NCHouseID";
            ParameterList plist = new ParameterList();
            // A null house ID is sent as an empty string.
            plist.addParameter("@NCHouseID", SqlDbType.VarChar, 100, (object)(NCHouseID ?? ""));
            DataTable dt = new DataTable();
            DataSource.Query(sqlStr, plist, dt);
            return dt;
        }

        /// <summary>
        /// 获取所有物管项目的MYID
        /// </summary>
        /// <returns></returns>
        public DataTable GetMYID(GetMYIDCon e)
        {
            //分区有哪些库
            DataTable dtAll = GetAllZoneConn();
            // These are filled anew for each zone row in the loop below.
            string connStr = "";
            string id = "";
            DataTable dtRet = new DataTable();
            // The result has seven columns in a fixed order, and rows from each zone are copied
            // into it by position.
            dtRet.Columns.Add("Identification", System.Type.GetType("System.String"));
            dtRet.Columns.Add("WYName", System.Type.GetType("System.String"));
            dtRet.Columns.Add("RegionName", System.Type.GetType("System.String"));
            dtRet.Columns.Add("Precinct", System.Type.GetType("System.String"));
            dtRet.Columns.Add("CustomerRoomName", System.Type.GetType("System.String"));
            dtRet.Columns.Add("MYID", System.Type.GetType("System.String"));
            dtRet.Columns.Add("MingYuan_UpdateTime", System.Type.GetType("System.DateTime"));

            //循环查询各个分区的MYID


            foreach (DataRow dr in dtAll.Rows)
            {
                //解密
                connStr = PublicFuction.Decrypt(dr["ParamValue"].ToString());
                // The zone's ParamValueID plus "-" is prefixed to each Identification, so
                // ParamValueID "3" and Identification "abc" give "3-abc". This keeps rows from
                // different zones apart.
                id = PublicFuction.CNullToStr(dr["ParamValueID"]) + "-";
                // A zone that fails to connect or query, or that is the current database, yields
                // an empty table and adds nothing.
                DataTable dtOneZone = GetMYIDOnServer(connStr, e.BeginDate);
                if (dtOneZone.Rows.Count > 0)
                {
                    foreach (DataRow drOne in dtOneZone.Rows)
                    {
                        drOne["Identification"] = id + drOne["Identification"];
                        // Rows are added by ItemArray, so the procedure's columns must come back
                        // in the same order as dtRet's columns.
                        dtRet.Rows.Add(drOne.ItemArray);
                    }
                }
            }
            // Zones contribute their rows in the order GetAllZoneConn returns them.
            return dtRet;

        }


        public DataTable GetAllZoneConn()
        {
            // Each row holds one zone's ID, its name and its encrypted connection string, which
            // GetMYID decrypts.
            string strSql = "select ParamValueID,ParamValueName,ParamValue from System_ParamValue where ParamTypeID='90100585'";
            DataTable dt = new DataTable();
            DataSource.Query(strSql, null, dt);
            return dt;
        }



        /// <summary>
        /// 通过连接获取物业系统的MYID
        /// </summary>
        /// <param name="connectStr"></param>
        /// <returns></returns>
        public DataTable GetMYIDOnServer(string connectStr, DateTime BeginDate)
        {
            // Runs SR_Repair_GetMYIDForJL on one zone database and returns its first result table.
            // On any failure it returns an empty table and logs the error instead of throwing.
            DataTable dtRetAll = new DataTable();
            //当前库
            SqlConnection conn = null;
            //平台库
            SqlConnection connCurrent = null;
            try
            {
                // The SqlConnection constructor parses the connection string, so a malformed
                // decrypted string throws here and is logged as a failed connection.
                conn = new SqlConnection(connectStr);
                connCurrent = new SqlConnection(SysConfig.ConnectionString);
            }
            catch (Exception ex)
            {
                DBAccessPageUrl.WriteLog("DataSyncError.txt", connectStr, "连接分区数据库服务器失败！", ex);
                return dtRetAll;
            }


            //如果为当前库则退出同步
            if (conn.DataSource == connCurrent.DataSource && conn.Database == connCurrent.Database)
            {
                // A zone that points to the same server and database as the platform's own
                // connection is skipped, because the procedure would otherwise query the platform
                // database itself.
                return dtRetAll;
            }

            //ds
            DataSet resultDs = new DataSet();

            //用户名、密码
            string[] uidpwd = GetUIDPWD(connCurrent.ConnectionString);
            //从物业系统到目标库的链接
            string DBLinkName = "MainServer_" + connCurrent.Database;

            // The procedure is run on the zone's own connection, not on the platform's.
            SqlCommand connSource = new SqlCommand("SR_Repair_GetMYIDForJL", conn);
            connSource.CommandType = CommandType.StoredProcedure;
            // The DateTime is bound to an NVarChar parameter, so ADO.NET converts it to text
            // before sending it.
            connSource.Parameters.Add("@BeginDate", SqlDbType.NVarChar, 200).Value = BeginDate;

            // The timeout is in seconds, which allows very long runs on large zones.
            connSource.CommandTimeout = 12000;
            try
            {
                // The connection is opened explicitly, so the finally block below can close it.
                if (conn.State == ConnectionState.Closed) conn.Open();
                SqlDataAdapter sdp = new SqlDataAdapter(connSource);
                sdp.Fill(resultDs);
                // If the procedure returns no result set, Tables[0] throws, and the catch returns
                // the empty table.
                dtRetAll = resultDs.Tables[0];

                // Success is logged with the exec text, including the parameter values.
                DBAccessPageUrl.WriteLog("DataSyncOK.txt", connectStr, " exec SR_Repair_GetMYIDForJL " + GetParametersExecStr(connSource.Parameters), null);
                return dtRetAll;
            }
            catch (Exception ex)
            {
                DBAccessPageUrl.WriteLog("DataSyncError.txt", connectStr, " exec SR_Repair_GetMYIDForJL " + GetParametersExecStr(connSource.Parameters), ex);
                return dtRetAll;
            }
            finally
            {
                // Only an open connection is closed and disposed.
                if ((conn != null) && (conn.State == ConnectionState.Open))
                {
                    conn.Close();
                    conn.Dispose();
                }
            }
        }

        /// <summary>
        /// 获取执行存储过程的参数语句
        /// 例如：
        /// 存储过程[dbo].[RunProPostData] 
        /// 	@ProName='checkPartitionSyncStatus' ,@BeginDate='2016-02-02'
        /// </summary>
        /// <param name="ps"></param>
        /// <returns></returns>
        private string GetParametersExecStr(SqlParameterCollection ps)
        {
            // Builds a readable parameter list for the log. Parameters @A and @B with values x and
            // y give @A='x',@B='y', and a parameter named @password in any case is written as
            // '***'.
            string sqlStr = "";
            for (int i = 0; i < ps.Count; i++)
            {
                // The name is lowercased before the comparison, so @Password and @PASSWORD are
                // masked too.
                if (ps[i].ParameterName.ToLower() == "@password")
                {
                    sqlStr += ps[i].ParameterName + "='***',";
                }
                else
                {
                    sqlStr += ps[i].ParameterName + "='" + ps[i].Value + "',";
                }
            }
            // Only the trailing comma is trimmed; an empty collection gives an empty string.
            return sqlStr.TrimEnd(',');
        }

        /// <summary>
        /// 从连接字符串中解析账号密码
        /// </summary>
        /// <param name="ConnectionString"></param>
        /// <returns></returns>
        private string[] GetUIDPWD(string ConnectionString)
        {
            // Returns the user ID in element 0 and the password in element 1. Each element is an
            // empty string when its key is not found.
            string[] UIDPWD = new string[2];
            // The lookbehind requires a ';' before the key, and the lazy match stops at the next
            // ';'. In "Server=s;User Id=u;Password=p;" this gives "u" and "p"; a key at the very
            // start of the string, or a last pair with no ';' after it, is not found.
            UIDPWD[0] = System.Text.RegularExpressions.Regex.Match(ConnectionString, @"(?<=;\s*(UId|User Id)\s*\=\s*'?)[^'\s].+?(?='?\s*;\s*)", System.Text.RegularExpressions.RegexOptions.IgnoreCase).Value;
            UIDPWD[1] = System.Text.RegularExpressions.Regex.Match(ConnectionString, @"(?<=;\s*(Pwd|Password)\s*\=\s*'?)[^'\s].+?(?='?\s*;\s*)", System.Text.RegularExpressions.RegexOptions.IgnoreCase).Value;
            return UIDPWD;
        }

        /// <summary>
        /// Copies only rows changed after the given date, with identity values kept.
        /// </summary>
        private ReturnCode InsertDataToTempIdentity(string connFrom, string connTo, string tableName, string lastSyncDate)
        {
            return InsertDataToTemp(connFrom, connTo, tableName, true, lastSyncDate);
        }
        /// <summary>
        /// Copies the full sync selection for precinct 0, with identity values kept.
        /// </summary>
        private ReturnCode InsertDataToTempIdentity(string connFrom, string connTo, string tableName)
        {
            return InsertDataToTemp(connFrom, connTo, tableName, true, "");
        }
        /// <summary>
        /// 获取自定义数据
        /// </summary>
        /// <param name="connFrom"></param>
        /// <param name="connTo"></param>
        /// <param name="tableName"></param>
        /// <param name="precinctID"></param>
        /// <returns></returns>
        private ReturnCode InsertDataToTempIdentity(string connFrom, string connTo, string tableName, Int64 precinctID)
        {
            // Copies the sync selection built for the given precinct, with identity values kept.
            return InsertDataToTemp(connFrom, connTo, tableName, true, "", precinctID);
        }

        /// <summary>
        /// Copies without turning IDENTITY_INSERT on, for tables that have no identity column.
        /// </summary>
        private ReturnCode InsertDataToTempNoIdentity(string connFrom, string connTo, string tableName)
        {
            return InsertDataToTemp(connFrom, connTo, tableName, false, "");
        }

        /// <summary>
        /// Forwards with precinct 0, which is only used when lastSyncDate is empty.
        /// </summary>
        private ReturnCode InsertDataToTemp(string connFrom, string connTo, string tableName, bool identity, string lastSyncDate)
        {
            return InsertDataToTemp(connFrom, connTo, tableName, identity, lastSyncDate, 0);
        }

        /// <summary>
        /// 插入数据到临时表  with identity ，同步数据到巢客系统
        /// </summary>
        /// <param name="connFrom"></param>
        /// <param name="connTo"></param>
        /// <param name="tableName"></param>
        /// <returns></returns>
        private ReturnCode InsertDataToTemp(string connFrom, string connTo, string tableName, bool identity, string lastSyncDate, Int64 precinctID)
        {
            // Reads the selected rows from the source, then rebuilds tableName + "_Temp" on the
            // target and bulk-copies the rows into it within one transaction. It returns Code 1 on
            // success, and Code 0 with a summary on failure; either result is logged.
            ReturnCode rc = new ReturnCode();

            SqlConnection connectSQLTo = new SqlConnection(connTo);
            SqlTransaction transSQL = null;


            // The target table is always the source table's name plus "_Temp", so "CRM_HouseInfo"
            // is copied into "CRM_HouseInfo_Temp".
            string newTableName = tableName + "_Temp";

            try
            {
                DBAccessPageUrl.WriteLog("", "", "开始创建临时表:" + tableName, null);

                //从物业服务获取数据
                DataTable dt = GetDataFromSourceDB(connFrom, tableName, lastSyncDate, precinctID);
                //获取字段名
                Hashtable hashColumnName = getColumnName(connFrom, tableName);

                // Source data and column names are read before the target connection is opened, so
                // a source failure never touches the target.
                if (connectSQLTo.State == ConnectionState.Closed) connectSQLTo.Open();

                //数据插入并创建临时表
                using (transSQL = connectSQLTo.BeginTransaction())
                {
                    // Any existing temp table is dropped, and a new one is created with zero rows
                    // through SELECT INTO ... WHERE 1=0. The structure comes from the table of
                    // that name on the target database, because this runs on the target
                    // connection.
                    string strSQL = "if exists (select * from dbo.sysobjects where id = object_id(N'[dbo].[" + newTableName + "]') and OBJECTPROPERTY(id, N'IsUserTable') = 1)drop table [dbo].[" + newTableName + "] \n"
                                   + "select * into " + newTableName + " from " + tableName + " where 1=0 \n";
                    if (identity)
                    {
                        // IDENTITY_INSERT is needed so the bulk copy can write the source's
                        // identity values instead of letting the target generate new ones.
                        strSQL += " set IDENTITY_INSERT " + newTableName + " on \n";
                    }

                    // The command joins the transaction, so the drop and create roll back together
                    // with the copy.
                    SqlCommand cmd = new SqlCommand(strSQL, connectSQLTo, transSQL);
                    cmd.ExecuteNonQuery();



                    //复制数据到目标数据库
                    using (SqlBulkCopy sbc = new SqlBulkCopy(connectSQLTo, SqlBulkCopyOptions.KeepIdentity, transSQL))
                    {
                        //设置列对应关系
                        if (hashColumnName != null)
                        {
                            foreach (string key in hashColumnName.Keys)
                            {
                                // Each source column is mapped to the destination column of the
                                // same name. If getColumnName returned null, no mappings are added
                                // and SqlBulkCopy maps columns by position.
                                sbc.ColumnMappings.Add(key, hashColumnName[key].ToString());
                            }
                        }
                        // Rows are sent 3000 per batch, with a timeout of 6000 seconds.
                        sbc.BatchSize = 3000;
                        sbc.BulkCopyTimeout = 6000;
                        sbc.DestinationTableName = newTableName;
                        // KeepIdentity together with IDENTITY_INSERT above keeps the source's
                        // identity values in the temp table.
                        sbc.WriteToServer(dt);
                    }

                    if (identity)
                    {
                        // IDENTITY_INSERT is turned off again before the commit, because SQL
                        // Server allows it on only one table per session at a time.
                        SqlCommand cmdSetIdentity = new SqlCommand("set IDENTITY_INSERT " + newTableName + " off ", connectSQLTo, transSQL);
                        cmdSetIdentity.ExecuteNonQuery();
                    }

                    // Only this commit makes the dropped and rebuilt temp table visible. Any
                    // exception before it leads to the rollback in the catch.
                    transSQL.Commit();

                }

                // A Code of 1 means the temp table was rebuilt and filled.
                rc.Code = 1;

                DBAccessPageUrl.WriteLog("", "", "完成创建临时表:" + tableName, null);

                return rc;
            }
            catch (Exception ex)
            {
                // A transaction's Connection is null once it has been committed or rolled back, so
                // this check avoids a second rollback.
                if (null != transSQL && null != transSQL.Connection)
                    transSQL.Rollback();
                // A Code of 0 with the table name in the summary lets callers report which table
                // failed.
                rc.Code = 0;
                rc.Summary = "数据表[" + tableName + "]:" + ex.Message;
                DBAccessPageUrl.WriteLog("", "", "创建临时表失败:" + rc.Summary, null);
                return rc;
            }
            finally
            {
                // The target connection is closed in every case, after both success and failure.
                if ((connectSQLTo != null) && (connectSQLTo.State == ConnectionState.Open))
                {
                    connectSQLTo.Close();
                    connectSQLTo.Dispose();
                }
            }
        }

        /// <summary>
        /// 从物业数据库中读取数据
        /// </summary>
        /// <param name="connFrom"></param>
        /// <param name="tableName"></param>
        /// <param name="lastSyncDate"></param>
        /// <param name="precinctID"></param>
        /// <returns></returns>
        private DataTable GetDataFromSourceDB(string connFrom, string tableName, string lastSyncDate, Int64 precinctID)
        {
            // Chooses between a full selection and an incremental one, then runs it on the source
            // connection.
            DataTable dt = new DataTable();
            SqlConnection con = new SqlConnection(connFrom);
            string strSql = "";
            ParameterList plist = null;
            // An empty date means a full sync, built by GetSyncSql for the precinct. lastSyncDate
            // must not be null, since Equals is called on it.
            if (lastSyncDate.Equals(""))
            {
                strSql = GetSyncSql(tableName, precinctID);
            }
            else
            {
                // Incremental mode returns only rows whose LastUpdateDateTime is later than the
                // given date, which is converted on the server.
                strSql = " select * from " + tableName + " where LastUpdateDateTime > convert(datetime,@LastSyncDate) ";
                plist = new ParameterList();
                plist.addParameter("@LastSyncDate", SqlDbType.VarChar, 100, (object)lastSyncDate);
            }
            // Only the incremental query takes parameters, so plist stays null for the full sync.
            DataSource.Query(con, strSql, plist, dt);
            return dt;
        }

        private Hashtable getColumnName(string connFrom, string tableName)
        {
            try
            {
                // Builds a map from each column name to itself, which InsertDataToTemp uses as
                // same-name column mappings.
                Hashtable hash = new Hashtable();
                DataTable dt = new DataTable();
                SqlConnection con = new SqlConnection(connFrom);
                // The column names are read from the source database's syscolumns for the named
                // table. An unknown table gives an empty map, not null.
                string strSql = "select name from syscolumns where id=object_id(N'" + tableName + "')";
                DataSource.Query(con, strSql, null, dt);
                if (dt != null)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        string name = dt.Rows[i]["name"].ToString();
                        hash.Add(name, name);
                    }
                }
                return hash;
            }
            catch (Exception)
            {
                // Any query failure returns null, which makes the bulk copy fall back to mapping
                // by position.
                return null;
            }
        }

        /// <summary>
        /// 生成同步巢客的语句
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="precinctID"></param>
        /// <returns></returns>
        private string GetSyncSql(string tableName, Int64 precinctID)
        {
            // Builds the full-sync query for one table. Most tables are limited to one precinct's
            // houses, or to customers tied to them, while unlisted tables are copied whole.
            string strSql = "";
            StringBuilder sbSql = new StringBuilder();
            // This preamble is used only by the customer-based branches below; the other branches
            // ignore it.
            sbSql.AppendLine("DECLARE @TempHouseID TABLE(HouseID BIGINT)");
            sbSql.AppendLine(";WITH cte AS (");
            // The recursive CTE starts at the precinct's own row and follows ParentID down, so
            // @TempHouseID holds the precinct and every house below it.
            sbSql.AppendLine("     SELECT ID FROM dbo.CRM_HouseInfo WITH(NOLOCK) WHERE ID=" + precinctID);
            sbSql.AppendLine("     UNION ALL");
            sbSql.AppendLine("     SELECT a.ID FROM dbo.CRM_HouseInfo a WITH(NOLOCK) ");
            sbSql.AppendLine("     INNER JOIN cte b ON a.ParentID=b.ID");
            sbSql.AppendLine(")");
            sbSql.AppendLine("INSERT INTO @TempHouseID(HouseID)");
            sbSql.AppendLine("SELECT ID FROM cte");

            // Customers are gathered from active sales, rentals, checked charge details,
            // prepayments that are not cancelled, deposits and house charge standards.
            sbSql.AppendLine("DECLARE @tempCustomerID TABLE(CustomerID BIGINT)");
            sbSql.AppendLine("INSERT INTO @tempCustomerID(CustomerID)");
            // UNION removes duplicates within this first insert only. The later inserts can add
            // IDs that are already present, which the IN filters below tolerate.
            sbSql.AppendLine("SELECT CustomerID FROM Wygl_Tenement_Sales WITH(NOLOCK) WHERE HouseID in(select HouseID from @TempHouseID) AND CustomerID <> 0 AND TenementStatus=1");
            sbSql.AppendLine("UNION");
            sbSql.AppendLine("SELECT RentCustomerID FROM Wygl_Tenement_RentMaster WITH(NOLOCK) WHERE HouseID in(select HouseID from @TempHouseID) AND RentCustomerID <> 0");
            sbSql.AppendLine("INSERT INTO @tempCustomerID(CustomerID)");
            sbSql.AppendLine("SELECT DISTINCT CustomerID FROM Wygl_Charge_CustomerChargeDetail WITH(NOLOCK) WHERE IsCheck=1 AND PrecinctID=" + precinctID);

            sbSql.AppendLine("INSERT INTO @tempCustomerID(CustomerID)");
            sbSql.AppendLine("SELECT DISTINCT CustomerID FROM Wygl_Charge_PrePaymentDetail WITH(NOLOCK) WHERE ISNULL(IsCanceled,0)=0 AND PrecinctID=" + precinctID);

            sbSql.AppendLine("INSERT INTO @tempCustomerID(CustomerID)");
            sbSql.AppendLine("SELECT DISTINCT CustomerID FROM Wygl_Charge_ChargeDepositDetail WITH(NOLOCK) WHERE PrecinctID=" + precinctID);

            sbSql.AppendLine("INSERT INTO @tempCustomerID(CustomerID)");
            sbSql.AppendLine("SELECT DISTINCT a.CustomerID FROM Wygl_Charge_HouseChargeStandardCustomer a WITH(NOLOCK)");
            sbSql.AppendLine("INNER JOIN dbo.Wygl_Charge_HouseChargeStandard b WITH(NOLOCK) ON a.HouseChargeID=b.ID");
            sbSql.AppendLine("WHERE b.HouseID IN(SELECT HouseID FROM @TempHouseID)");

            // Room, house and precinct tables are filtered directly by the precinct ID and do not
            // use the preamble.
            if (tableName == "CRM_RoomInfo")
            {
                strSql = " select * from CRM_RoomInfo WITH(NOLOCK) WHERE PrecinctID= " + precinctID;
            }
            else if (tableName == "CRM_HouseInfo")
            {
                // Matches the precinct itself and every house whose AncestorID contains it after a
                // 0 level. Precinct 42 gives LIKE '%|0|42|%' OR ID=42.
                strSql = " select * from CRM_HouseInfo WITH(NOLOCK) WHERE AncestorID LIKE '%|0|" + precinctID + "|%' OR ID= " + precinctID;
            }
            else if (tableName == "Wygl_Res_Precinct")
            {
                strSql = " select * from Wygl_Res_Precinct WITH(NOLOCK) WHERE HouseID= " + precinctID;
            }
            else if (tableName == "Wygl_Tenement_CustomerInfo")
            {
                // The preamble and this final SELECT run as one batch, so the table variables are
                // still in scope here.
                sbSql.AppendLine("SELECT * FROM dbo.Wygl_Tenement_CustomerInfo WHERE ID IN(SELECT CustomerID FROM @tempCustomerID)");
                strSql = sbSql.ToString();
            }
            else if (tableName == "Wygl_Tenement_IndividualInfo")
            {
                sbSql.AppendLine("SELECT * FROM dbo.Wygl_Tenement_IndividualInfo WHERE CustomerID IN(SELECT CustomerID FROM @tempCustomerID)");
                strSql = sbSql.ToString();
            }
            else if (tableName == "Wygl_Tenement_GroupInfo")
            {
                sbSql.AppendLine("SELECT * FROM dbo.Wygl_Tenement_GroupInfo WHERE CustomerID IN(SELECT CustomerID FROM @tempCustomerID)");
                strSql = sbSql.ToString();
            }
            else if (tableName == "CRM_CustomerBusiness")
            {
                sbSql.AppendLine("SELECT DISTINCT * FROM dbo.CRM_CustomerBusiness a");
                sbSql.AppendLine("INNER JOIN Wygl_Tenement_CustomerInfo b ON a.CustomerID=b.CustomerID ");
                sbSql.AppendLine("WHERE b.ID IN(SELECT CustomerID FROM @tempCustomerID)");
                strSql = sbSql.ToString();
            }
            else
            {
                // Any other table name is copied in full, with no precinct filter.
                strSql = " select * from " + tableName;
            }
            return strSql;
        }

        /// <summary>
        /// 实体转换
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        public List<CustomerRoom> GetCustomerRoomList(COSystemLib.Base.NSList<CustomerRoomNS> list)
        {
            // Copies each entry field by field into a new list in the same order. RegionName
            // becomes Region, and the other fields keep their names.
            List<CustomerRoom> col = new List<CustomerRoom>();

            foreach (CustomerRoomNS t in list)
            {
                // An empty input gives an empty list.
                col.Add(new CustomerRoom()
                {
                    Identification = t.Identification,
                    WYName = t.WYName,
                    Region = t.RegionName,
                    Precinct = t.Precinct,
                    CustomerRoomName = t.CustomerRoomName,
                    MYID = t.MYID,
                    MingYuan_UpdateTime = t.MingYuan_UpdateTime
                });
            }

            return col;
        }
    }
}
