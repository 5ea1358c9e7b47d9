/*
 * Records and reads sales follow-up (track) rows tied to customer clues, mostly by filling a
 * ParameterList and running SQL text or stored procedures through DataSource. Add decides whether
 * to reuse, update or create a clue keyed by mobile phone within a project, then hands off to
 * DoAddCustomerTrack, which inserts the track row and moves the clue's NextInviteDate in one SQL
 * batch. The CreateTackInfo and CreateTackInfoNew overload chains fill defaults and end in one
 * full overload each that calls Sales_CustomerTack_Add; BatchCreateTackInfo runs that path once
 * per clue ID in a comma list. Most list reads go through QueryByCondition, which appends a
 * caller-built condition and sort to a fixed join of track, clue and lookup tables and decrypts
 * phones before returning. The period queries share GetBeginEndData to turn a date type into a
 * day, week, month, year or previous-day window.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using COSystemLib;
using COSystemLib.Base;
using COSystemLib.Ado;
using WyglClass.Tenement;

namespace ObteLix.Sales.SalesProcess
{
    /// <summary>
    /// 客户跟踪(邀约)
    /// </summary>
    public class SalesCustomerTrack
    {
        /// <summary>
        /// 当前操作用户ID（会话中的UserID，没有会话时为0）
        /// </summary>
        public static long CurrentUserID
        {
            // Static and recomputed on each access: it returns whatever SystemUsers.UserID reports
            // at call time and keeps no state of its own.
            get { return SystemUsers.UserID; }
        }

        /// <summary>
        /// 邀约客户
        /// </summary>
        /// <param name="UserID">操作用户的UserID</param>
        /// <param name="PrecinctID">项目ID</param>
        /// <param name="CustomerName">客商名称（姓名）</param>
        /// <param name="CustomerSex">客户性别</param>
        /// <param name="CustomerAgeRange">客户年龄区间</param>
        /// <param name="MPhone">电话</param>
        /// <param name="MPhone2">电话2</param>
        /// <param name="HPhone">家庭电话</param>
        /// <param name="InviteWay">来电方式</param>
        /// <param name="InviteReason">来电原因</param>
        /// <param name="IntendTalkContent">预约谈话内容</param>
        /// <param name="InvitePurpose">邀约目的</param>
        /// <param name="InviteBeginDate">开始邀约时间</param>
        /// <param name="InviteEndDate">结束邀约时间</param>
        /// <param name="consultantID">置业顾问ID</param>
        /// <returns></returns>
        public long Add(long UserID, long ClueID, long PrecinctID, long CustomerID, string CustomerName, string MPhone,
                        string MPhone2,
                        string HPhone, int InviteWay, string InviteReason, string IntendTalkContent, string InvitePurpose,
                        string InviteBeginDate, string InviteEndDate, int CustomerAgeRange, int CustomerSex, int VocationID,
                        long consultantID, bool InsertToCustomerInfo)
        {
            // Results of Add: a positive new track ID, -1 when no clue ID or no track row came
            // out, -3 when a clue update returned a code other than 100, or an NSBusinessException
            // when the phone belongs to a clue the user may not edit or to another clue. createBy
            // starts as Invite and becomes CreateClue only on the branch that inserts a new clue;
            // the value ends up in the track's CreateBy column.
            ETrackCreateBy createBy = ETrackCreateBy.Invite;
            //1.判断是否存在未删除的同客户后添加新线索
            //如果存在就退出操作提示该客户已在跟进中，并且问你是否带上客户信息
            SalesCustomerClue customerClue = new SalesCustomerClue();
            // ClueID 0 means the caller has no clue yet, so the clue is looked up by mobile phone
            // within the project; a non-zero ClueID goes to the else branch, which edits that clue
            // and checks for phone clashes only when the phone differs from the stored one.
            if (ClueID == 0)
            {
                // Matches on phone and project; when several rows come back, only the first one is
                // checked and reused.
                DataTable customerInfoTable = customerClue.Query(MPhone, PrecinctID);
                if (customerInfoTable.Rows.Count > 0)
                {
                    // CanEdit judges the first matching row against the operating user; a match
                    // the user may not edit aborts the whole call with an exception naming the
                    // phone, before anything is written.
                    if (customerClue.CanEdit(customerInfoTable.Rows[0], UserID))
                    {
                        // Adopting the existing clue's ID makes the new track attach to that clue
                        // instead of creating a second clue with the same phone in the project.
                        ClueID = customerInfoTable.Rows[0]["ID"].CNullToInt64();
                        //修改客户基本信息
                        var returncode = customerClue.Update(PrecinctID, CustomerName, CustomerID, CustomerSex, CustomerAgeRange, MPhone, MPhone2,
                            HPhone, UserID, UserID, ClueID, VocationID, InsertToCustomerInfo);
                        // Update returns a ReturnCode; any Code other than 100 makes Add return -3
                        // before a track row is written. The same check is repeated on the two
                        // other update branches, so -3 always means a clue update was refused.
                        if (returncode.Code != 100)
                        {
                            return -3;
                        }
                    }
                    else
                    {
                        throw new NSBusinessException(string.Format("系统已经存在手机号码为{0}的客户\n您无权限对该客户进行邀约、跟进！", MPhone));
                    }

                }
                else
                {
                    //创建新线索
                    int wayTemp = ((1 != InviteWay && 2 != InviteWay) ? InviteWay : 3);
                    // InviteWay values 1 and 2 are passed to the new clue as 3 and any other value
                    // passes unchanged, for example 2 becomes 3 and 5 stays 5; the track itself
                    // still receives the caller's original InviteWay. The clue date is today as
                    // yyyy-MM-dd, the creation stamp is now to the minute, and UserID fills the
                    // creator, updater and consultant slots.
                    ClueID = new SalesCustomerClue().AddClueBaseInfo(PrecinctID, DateTime.Now.ToString("yyyy-MM-dd"), CustomerName, CustomerID, CustomerSex, CustomerAgeRange,
                        MPhone, MPhone2, HPhone,
                        UserID, UserID, DateTime.Now.ToString("yyyy-MM-dd HH:mm"), InviteBeginDate, "", VocationID, wayTemp, UserID, InsertToCustomerInfo);
                    // Only this branch changes the track's origin, so a track added to an existing
                    // clue keeps the Invite origin.
                    createBy = ETrackCreateBy.CreateClue;

                }
            }
            else
            {
                // When the lookup does not return exactly one row, clueMPhone becomes empty, so
                // any non-empty MPhone counts as changed and goes through the duplicate check
                // below.
                DataTable ClueInfo = customerClue.Query(ClueID);
                string clueMPhone = ClueInfo.Rows.Count == 1 ? PublicFuction.CNullToStr(ClueInfo.Rows[0]["CustomerMPhone"]) : "";
                // MPhone must not be null here, since Equals is called on it; an unchanged phone
                // skips the duplicate lookup and goes straight to the update.
                if (MPhone.Equals(clueMPhone))
                {
                    //修改客户基本信息
                    var returncode = customerClue.Update(PrecinctID, CustomerName, CustomerID, CustomerSex, CustomerAgeRange, MPhone, MPhone2,
                        HPhone, UserID, UserID, ClueID, VocationID, InsertToCustomerInfo);
                    if (returncode.Code != 100)
                    {
                        return -3;
                    }
                }
                else
                {
                    // The phone changed, so the new number must not belong to any clue in the
                    // project; only an empty result lets the update go ahead.
                    DataTable customerInfoTable = customerClue.Query(MPhone, PrecinctID);
                    if (customerInfoTable.Rows.Count == 0)
                    {
                        //修改客户基本信息
                        var returncode = customerClue.Update(PrecinctID, CustomerName, CustomerID, CustomerSex, CustomerAgeRange, MPhone, MPhone2,
                            HPhone, UserID, UserID, ClueID, VocationID, InsertToCustomerInfo);
                        if (returncode.Code != 100)
                        {
                            return -3;
                        }
                    }
                    else
                    {
                        // Unlike a refused update, which returns -3, a clash throws, so callers
                        // must handle both a return code and an exception.
                        throw new NSBusinessException("更新失败！系统已经存在手机号码为" + MPhone + "的客户");
                    }
                }
            }
            // ClueID stays non-positive only if AddClueBaseInfo handed back zero or a negative
            // value; in that case no track is written and -1 is returned.
            if (ClueID > 0)
            {
                //1.邀约/跟进
                //2.记录邀约到历史
                return DoAddCustomerTrack(ClueID, PrecinctID, InviteBeginDate, InviteEndDate, InviteWay, InviteReason,
                    IntendTalkContent, InvitePurpose, createBy, consultantID, UserID);
            }
            else
            {
                // The same -1 is also returned by DoAddCustomerTrack when its batch yields no row,
                // so callers cannot tell the two failures apart by value.
                return -1;
            }

        }

     


        /// <summary>
        /// 添加客户跟踪
        /// </summary>
        /// <param name="ClueID"></param>
        /// <param name="PrecinctID"></param>
        /// <param name="InviteBeginDate"></param>
        /// <param name="InviteEndDate"></param>
        /// <param name="InviteWay"></param>
        /// <param name="InviteReason"></param>
        /// <param name="IntendTalkContent"></param>
        /// <param name="InvitePurpose"></param>
        /// <param name="createBy"></param>
        /// <param name="consultantID"></param>
        /// <param name="UserID"></param>
        /// <returns></returns>
        private long DoAddCustomerTrack(long ClueID, long PrecinctID,
            string InviteBeginDate, string InviteEndDate, int InviteWay, string InviteReason, string IntendTalkContent, string InvitePurpose,
            ETrackCreateBy createBy, long consultantID, long UserID)
        {
            // The batch inserts the track with a server-side GETDATE() creation time, reads
            // SCOPE_IDENTITY() right after that insert so the ID comes from this insert, then sets
            // the clue's NextInviteDate to the same invite start date, and finally selects the
            // saved ID as a one-row result before committing. The C# side reads that final SELECT,
            // so the SELECT must stay the last result-producing statement.
            string sql = @"declare @MaxID bigint
                        begin transaction
                        insert into Sales_CustomerTrack(ClueID,PrecinctID,InviteDate,InviteEndDate,InviteWay,                      InviteReason,IntendTalkContent,InvitePurpose,ReceptionUserID,CreateUserID,CreateDate,CreateBy)
											            values(@ClueID,@PrecinctID,@InviteDate,@InviteEndDate,@InviteWay,
											            @InviteReason,@IntendTalkContent,@InvitePurpose,@ReceptionUserID,@CreateUserID,GETDATE(),@CreateBy)
                        if @@Error<>0      
                            begin     
                                rollback transaction          
                            end              
                        set @MaxID= SCOPE_IDENTITY()   
                        update Sales_CustomerClue set NextInviteDate=@InviteDate where ID=@ClueID
                        if @@Error<>0      
                            begin     
                                rollback transaction          
                            end     
                        select @MaxID as ID 
                        commit transaction";
            // Each NVarChar size below is the text length plus one, so a null InviteReason,
            // IntendTalkContent or InvitePurpose throws a NullReferenceException here before any
            // SQL runs.
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@PrecinctID", SqlDbType.BigInt, 0, PrecinctID);
            paramList.addParameter("@ClueID", SqlDbType.BigInt, 0, ClueID);
            // Dates travel as VarChar(20) strings and are converted by the database; the start
            // date fills both the track's InviteDate and, inside the batch, the clue's
            // NextInviteDate.
            paramList.addParameter("@InviteDate", SqlDbType.VarChar, 20, InviteBeginDate);
            paramList.addParameter("@InviteEndDate", SqlDbType.VarChar, 20, InviteEndDate);
            paramList.addParameter("@InviteWay", SqlDbType.Int, 0, InviteWay);
            paramList.addParameter("@InviteReason", SqlDbType.NVarChar, InviteReason.Length + 1, InviteReason);
            paramList.addParameter("@IntendTalkContent", SqlDbType.NVarChar, IntendTalkContent.Length + 1, IntendTalkContent);
            paramList.addParameter("@InvitePurpose", SqlDbType.NVarChar, InvitePurpose.Length + 1, InvitePurpose);
            paramList.addParameter("@CreateUserID", SqlDbType.BigInt, 0, UserID);
            // The consultant passed by the caller becomes the track's reception user, while the
            // operating UserID becomes its creator.
            paramList.addParameter("@ReceptionUserID", SqlDbType.BigInt, 0, consultantID);
            paramList.addParameter("@CreateBy", SqlDbType.Int, 0, (int)createBy);

            // Exactly one row holds the new track ID; any other row count, including zero, is
            // reported as -1.
            DataTable dt = new DataTable();
            DataSource.Query(sql, paramList, dt);
            if (dt.Rows.Count == 1)
            {
                return dt.Rows[0]["ID"].CNullToInt64();
            }
            else
            {
                return -1;
            }
        }

        /// <summary>
        /// IDs is a comma list of clue IDs; each token is converted with CNullToInt64, and tokens
        /// that do not give a positive ID, or whose clue is not found, are skipped without a
        /// message. The return is empty when nothing failed; otherwise it starts with a success
        /// count. Example: three valid clues where one CreateTackInfo returns -1 gives the header
        /// with count 2 followed by one failure line naming that clue's phone.
        /// </summary>
        public string BatchCreateTackInfo(string IDs, long PrecinctID, int CustomerVisited, string ActualTalkContent, string CompletionRemark, string NeedImprove, long ReceptionUserID, string NextInviteDate, string NextInviteEndDate, int TackState, long UpdateUserID, string VisiteTime, int VisiteWay, string LeaveTime, string VisiteDate, string VisiteEndDate, int CustomerState, int ActivitySchemeID)
        {
            StringBuilder sb = new StringBuilder();
            int successCount = 0;
            if (!string.IsNullOrEmpty(IDs))
            {
                var arr = IDs.Split(',');
                if (arr.Length > 0)
                {
                    // One SalesCustomerClue instance serves every lookup in the loop.
                    SalesCustomerClue _ccler = new SalesCustomerClue();
                    for (int i = 0; i < arr.Length; i++)
                    {
                        long clueID = arr[i].CNullToInt64();
                        if (clueID > 0)
                        {
                            var ccTable = _ccler.Query(clueID);
                            if (ccTable.Rows.Count > 0)
                            {
                                // The phone is read only to name the customer in a failure line.
                                var custPhone = ccTable.Rows[0]["CustomerMPhone"].CNullToStr();
                                // The ReceptionUserID argument is overwritten for each clue found,
                                // so every track gets its own clue's current consultant and the
                                // passed-in value is never used once a clue row exists.
                                ReceptionUserID = ccTable.Rows[0]["ConsultantID"].CNullToInt64();//从线索表中拿到最新的置业顾问，而不是从跟进弹窗传过来的

                                // All clues share the same text, dates and states; intentionLevel
                                // is -1, voiceFileID 0 and the origin Invite, and the next
                                // overload adds IsFromMobile 0, an empty PositionDes, FileType 0
                                // and NtraDeason 0. An exception thrown inside, such as an
                                // unparseable VisiteDate, leaves the loop, so clues handled
                                // earlier keep their new tracks and no message string is returned.
                                var trackID = CreateTackInfo(clueID, PrecinctID, CustomerVisited, ActualTalkContent, CompletionRemark, NeedImprove, ReceptionUserID,
                    NextInviteDate, NextInviteEndDate, TackState, UpdateUserID, VisiteTime, VisiteWay, LeaveTime, VisiteDate, VisiteEndDate, CustomerState, ActivitySchemeID, -1, 0, ETrackCreateBy.Invite);
                                // Only -1 counts as a failure; any other return value is counted
                                // as a success.
                                if (trackID == -1)
                                {
                                    sb.AppendLine("客户" + custPhone + "跟进失败！请联系开发商。");
                                }
                                else
                                {
                                    successCount++;
                                }
                            }
                        }
                    }
                }
            }
            if (sb.Length > 0)
            {
                // The header with the success count is added only when at least one failure line
                // exists.
                sb.Insert(0, "共" + successCount + "个客户已跟进" + "\n");
            }
            return sb.ToString();
        }

        /// <summary>
        /// 添加客户跟踪
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="ID"></param>
        /// <param name="VisiteWay"></param>
        /// <param name="ActualTalkContent"></param>
        /// <param name="CustomerState"></param>
        /// <param name="NextInviteDate"></param>
        /// <param name="VisiteDate"></param>
        /// <returns></returns>
        public long AddTrackInfo(long UserID, long ID, int VisiteWay, string ActualTalkContent, int CustomerState, string NextInviteDate, string VisiteDate)
        {
            // Maps a short call onto AddTackInfo: CustomerVisited 0, empty remark and improvement
            // text, UserID as both reception and update user, NextInviteDate used for both start
            // and end, TackState 1, empty visit and leave times (sent as 00:00), ActivitySchemeID
            // 0 and intentionLevel -1. ID is the existing track's ID, and the result is the
            // procedure's code.
            return AddTackInfo(ID, 0, ActualTalkContent, "", "", UserID, NextInviteDate, NextInviteDate, 1, UserID, "", VisiteWay, "",
                                   VisiteDate, CustomerState, 0,-1);
        }

        /// <summary>
        /// 添加跟踪信息(修改)
        /// </summary>
        /// <returns></returns>
        public long AddTackInfo(long ID, int CustomerVisited, string ActualTalkContent, string CompletionRemark, string NeedImprove, long ReceptionUserID, string NextInviteDate, string NextInviteEndDate, int TackState, long UpdateUserID, string VisiteTime, int VisiteWay, string LeaveTime, string VisiteDate, int CustomerState, int ActivitySchemeID, int intentionLevel)
        {
            // Updates an existing track through Sales_CustomerTack_Update and returns the
            // ReturnCode's Code widened to long; null text arguments throw at their length
            // calculation before the call.
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@CustomerVisited", SqlDbType.Int, 0, CustomerVisited);
            paramList.addParameter("@ID", SqlDbType.BigInt, 0, ID);
            paramList.addParameter("@ActualTalkContent", SqlDbType.NVarChar, ActualTalkContent.Length + 1, ActualTalkContent);
            paramList.addParameter("@CompletionRemark", SqlDbType.NVarChar, CompletionRemark.Length + 1, CompletionRemark);
            paramList.addParameter("@NeedImprove", SqlDbType.NVarChar, NeedImprove.Length + 1, NeedImprove);
            paramList.addParameter("@ReceptionUserID", SqlDbType.BigInt, 0, ReceptionUserID);
            // A null or empty next-invite start or end is sent as DBNull rather than an empty
            // string.
            if (String.IsNullOrEmpty(NextInviteDate))
            {
                paramList.addParameter("@NextInviteDate", SqlDbType.VarChar, 20, DBNull.Value);
            }
            else
            {
                paramList.addParameter("@NextInviteDate", SqlDbType.VarChar, 20, NextInviteDate);
            }
            if (String.IsNullOrEmpty(NextInviteEndDate))
            {
                paramList.addParameter("@NextInviteEndDate", SqlDbType.VarChar, 20, DBNull.Value);
            }
            else
            {
                paramList.addParameter("@NextInviteEndDate", SqlDbType.VarChar, 20, NextInviteEndDate);
            }
            paramList.addParameter("@TackState", SqlDbType.Int, 0, TackState);
            paramList.addParameter("@UpdateUserID", SqlDbType.BigInt, 0, UpdateUserID);
            paramList.addParameter("@CustomerState", SqlDbType.Int, 0, CustomerState);
            // Missing visit and leave times are sent as 00:00, unlike the create path, which uses
            // the time of day taken from VisiteDate.
            paramList.addParameter("@VisiteTime", SqlDbType.VarChar, 20, string.IsNullOrEmpty(VisiteTime) ? "00:00" : VisiteTime);
            paramList.addParameter("@VisiteWay", SqlDbType.Int, 0, VisiteWay);
            paramList.addParameter("@LeaveTime", SqlDbType.VarChar, 20, string.IsNullOrEmpty(LeaveTime) ? "00:00" : LeaveTime);
            // VisiteDate has no default and is passed as given.
            paramList.addParameter("@VisiteDate", SqlDbType.VarChar, 20, VisiteDate);
            paramList.addParameter("@ActivitySchemeID", SqlDbType.Int, 0, ActivitySchemeID);
            paramList.addParameter("@IntentionLevel", SqlDbType.Int, 0, intentionLevel);

            // No result table is read; the caller only gets the procedure's code.
            ReturnCode code = DataSource.RunProc("Sales_CustomerTack_Update", paramList);
            return code.Code;
        }

        public long AddTackInfoNew(long ID, int CustomerVisited, string ActualTalkContent, string CompletionRemark, string NeedImprove, long ReceptionUserID, string NextInviteDate, string NextInviteEndDate, int TackState, long UpdateUserID, string VisiteTime, int VisiteWay, string LeaveTime, string VisiteDate, int CustomerState, int ActivitySchemeID, int intentionLevel,int NtraDeason)
        {
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@CustomerVisited", SqlDbType.Int, 0, CustomerVisited);
            paramList.addParameter("@ID", SqlDbType.BigInt, 0, ID);
            paramList.addParameter("@ActualTalkContent", SqlDbType.NVarChar, ActualTalkContent.Length + 1, ActualTalkContent);
            paramList.addParameter("@CompletionRemark", SqlDbType.NVarChar, CompletionRemark.Length + 1, CompletionRemark);
            paramList.addParameter("@NeedImprove", SqlDbType.NVarChar, NeedImprove.Length + 1, NeedImprove);
            paramList.addParameter("@ReceptionUserID", SqlDbType.BigInt, 0, ReceptionUserID);
            if (String.IsNullOrEmpty(NextInviteDate))
            {
                paramList.addParameter("@NextInviteDate", SqlDbType.VarChar, 20, DBNull.Value);
            }
            else
            {
                paramList.addParameter("@NextInviteDate", SqlDbType.VarChar, 20, NextInviteDate);
            }
            if (String.IsNullOrEmpty(NextInviteEndDate))
            {
                paramList.addParameter("@NextInviteEndDate", SqlDbType.VarChar, 20, DBNull.Value);
            }
            else
            {
                paramList.addParameter("@NextInviteEndDate", SqlDbType.VarChar, 20, NextInviteEndDate);
            }
            paramList.addParameter("@TackState", SqlDbType.Int, 0, TackState);
            paramList.addParameter("@UpdateUserID", SqlDbType.BigInt, 0, UpdateUserID);
            paramList.addParameter("@CustomerState", SqlDbType.Int, 0, CustomerState);
            paramList.addParameter("@VisiteTime", SqlDbType.VarChar, 20, string.IsNullOrEmpty(VisiteTime) ? "00:00" : VisiteTime);
            paramList.addParameter("@VisiteWay", SqlDbType.Int, 0, VisiteWay);
            paramList.addParameter("@LeaveTime", SqlDbType.VarChar, 20, string.IsNullOrEmpty(LeaveTime) ? "00:00" : LeaveTime);
            paramList.addParameter("@VisiteDate", SqlDbType.VarChar, 20, VisiteDate);
            paramList.addParameter("@ActivitySchemeID", SqlDbType.Int, 0, ActivitySchemeID);
            paramList.addParameter("@IntentionLevel", SqlDbType.Int, 0, intentionLevel);
            // This is the only parameter that AddTackInfo does not send.
            paramList.addParameter("@NtraDeason", SqlDbType.Int, 0, NtraDeason);

            ReturnCode code = DataSource.RunProc("Sales_CustomerTack_Update", paramList);
            return code.Code;
        }

        /// <summary>
        /// Shortest create overload: ActivitySchemeID 0, intentionLevel -1, voiceFileID 0 and the
        /// USB origin, then the next overload fills the rest.
        /// </summary>
        public long CreateTackInfo(long ClueID, long PrecinctID, int CustomerVisited, string ActualTalkContent, string CompletionRemark, string NeedImprove, long ReceptionUserID, string NextInviteDate, string NextInviteEndDate, int TackState, long UpdateUserID, string VisiteTime, int VisiteWay, string LeaveTime, string VisiteDate, string VisiteEndDate, int CustomerState)
        {

            return CreateTackInfo(ClueID, PrecinctID, CustomerVisited, ActualTalkContent, CompletionRemark, NeedImprove, ReceptionUserID, NextInviteDate, NextInviteEndDate, TackState, UpdateUserID, VisiteTime, VisiteWay, LeaveTime, VisiteDate, VisiteEndDate, CustomerState, 0, -1, 0, ETrackCreateBy.USB);
        }

        /// <summary>
        /// Fills IsFromMobile 0, an empty PositionDes, FileType 0 and NtraDeason 0 before calling
        /// the full overload.
        /// </summary>
        public long CreateTackInfo(long ClueID, long PrecinctID, int CustomerVisited, string ActualTalkContent, string CompletionRemark, string NeedImprove, long ReceptionUserID, string NextInviteDate, string NextInviteEndDate, int TackState, long UpdateUserID, string VisiteTime, int VisiteWay, string LeaveTime, string VisiteDate, string VisiteEndDate, int CustomerState, int ActivitySchemeID, int intentionLevel, long voiceFileID, ETrackCreateBy createBy)
        {

            return CreateTackInfo(ClueID, PrecinctID, CustomerVisited, ActualTalkContent, CompletionRemark, NeedImprove, ReceptionUserID, NextInviteDate, NextInviteEndDate, TackState, UpdateUserID, VisiteTime, VisiteWay, LeaveTime, VisiteDate, VisiteEndDate, CustomerState, ActivitySchemeID, intentionLevel, voiceFileID, createBy, 0, "",0,0);
        }


        /// <summary>
        /// 添加跟踪信息(创建)
        /// </summary>
        /// <returns></returns>
        public long CreateTackInfo(long ClueID, long PrecinctID, int CustomerVisited, string ActualTalkContent, string CompletionRemark, string NeedImprove, long ReceptionUserID, string NextInviteDate, string NextInviteEndDate, int TackState, long UpdateUserID, string VisiteTime, int VisiteWay, string LeaveTime, string VisiteDate, string VisiteEndDate, int CustomerState, int ActivitySchemeID, int intentionLevel, long voiceFileID, ETrackCreateBy createBy, int IsFromMobile, string PositionDes, int FileType, int NtraDeason)
        {
            // VisiteDate must be a date string that Convert.ToDateTime can read; a string it
            // cannot parse throws a FormatException before anything is written. The parsed value
            // drives the default end time and the default visit and leave times.
            var now = Convert.ToDateTime(VisiteDate);
            if (string.IsNullOrEmpty(VisiteEndDate))
            {
                // A missing end is set to 15 minutes after VisiteDate, for example 14:30 gives
                // 14:45 and 23:50 rolls over to 00:05 on the next day.
                VisiteEndDate = now.AddMinutes(15).ToString("yyyy-MM-dd HH:mm");
            }
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@ClueID", SqlDbType.BigInt, 0, ClueID);
            paramList.addParameter("@PrecinctID", SqlDbType.BigInt, 0, PrecinctID);
            paramList.addParameter("@CustomerVisited", SqlDbType.Int, 0, CustomerVisited);
            paramList.addParameter("@ActualTalkContent", SqlDbType.NVarChar, ActualTalkContent.Length + 1, ActualTalkContent);
            paramList.addParameter("@CompletionRemark", SqlDbType.NVarChar, CompletionRemark.Length + 1, CompletionRemark);
            paramList.addParameter("@NeedImprove", SqlDbType.NVarChar, NeedImprove.Length + 1, NeedImprove);
            // ReceptionUserID is stored as given here; only BatchCreateTackInfo replaces it with
            // the clue's consultant.
            paramList.addParameter("@ReceptionUserID", SqlDbType.BigInt, 0, ReceptionUserID);
            paramList.addParameter("@NtraDeason", SqlDbType.Int, 0, NtraDeason);
            if (String.IsNullOrEmpty(NextInviteDate))
            {
                paramList.addParameter("@NextInviteDate", SqlDbType.VarChar, 20, DBNull.Value);
            }
            else
            {
                paramList.addParameter("@NextInviteDate", SqlDbType.VarChar, 20, NextInviteDate);
            }
            if (String.IsNullOrEmpty(NextInviteEndDate))
            {
                paramList.addParameter("@NextInviteEndDate", SqlDbType.VarChar, 20, DBNull.Value);
            }
            else
            {
                paramList.addParameter("@NextInviteEndDate", SqlDbType.VarChar, 20, NextInviteEndDate);
            }
            paramList.addParameter("@TackState", SqlDbType.Int, 0, TackState);
            paramList.addParameter("@UpdateUserID", SqlDbType.BigInt, 0, UpdateUserID);
            // UpdateUserID is also sent as the creator, so a new track has the same creator and
            // updater.
            paramList.addParameter("@CreateUserID", SqlDbType.BigInt, 0, UpdateUserID);
            // Empty visit and leave times take the hour and minute of VisiteDate, for example
            // 14:30; a date-only VisiteDate gives 00:00.
            paramList.addParameter("@VisiteTime", SqlDbType.VarChar, 20, string.IsNullOrEmpty(VisiteTime) ? now.ToString("HH:mm") : VisiteTime);
            paramList.addParameter("@VisiteWay", SqlDbType.Int, 0, VisiteWay);
            paramList.addParameter("@LeaveTime", SqlDbType.VarChar, 20, string.IsNullOrEmpty(LeaveTime) ? now.ToString("HH:mm") : LeaveTime);
            paramList.addParameter("@VisiteDate", SqlDbType.VarChar, 20, VisiteDate);
            // The computed or given VisiteEndDate is stored as the track's InviteEndDate, so the
            // invite window runs from the visit date to this end.
            paramList.addParameter("@InviteEndDate", SqlDbType.VarChar, 20, VisiteEndDate);
            paramList.addParameter("@CustomerState", SqlDbType.Int, 0, CustomerState);
            paramList.addParameter("@ActivitySchemeID", SqlDbType.Int, 0, ActivitySchemeID);
            paramList.addParameter("@CreateBy", SqlDbType.Int, 0, (int)createBy);
            paramList.addParameter("@IntentionLevel", SqlDbType.Int, 0, intentionLevel);
            paramList.addParameter("@VoiceFileID", SqlDbType.BigInt, 0, voiceFileID);
            paramList.addParameter("@IsFromMobile", SqlDbType.Int, 0, IsFromMobile);
            // PositionDes is a VarChar of fixed size 1000, unlike the other text fields, whose
            // size follows their length.
            paramList.addParameter("@PositionDes", SqlDbType.VarChar, 1000, PositionDes);
            paramList.addParameter("@FileType", SqlDbType.Int, 0, FileType);

            DataSet dsResult = new DataSet();
            //返回2张表一张是跟进ID另外一张是被跟进的客户ID，为系统同步做数据
            DataSource.RunProc("Sales_CustomerTack_Add", paramList, dsResult);
            // Only the first result table, the new track ID, is read here; the second table is
            // left in the DataSet.
            DataTable dt = dsResult.Tables[0];
            if (dt.Rows.Count == 1)
            {
                // Exactly one row yields the new ID; any other row count gives -1, the same value
                // BatchCreateTackInfo treats as a failure.
                return dt.Rows[0]["ID"].CNullToInt64();
            }
            else
            {
                return -1;
            }
        }
        public long CreateTackInfoNew(long ClueID, long PrecinctID, int CustomerVisited, string ActualTalkContent, string CompletionRemark, string NeedImprove, long ReceptionUserID, string NextInviteDate, string NextInviteEndDate, int TackState, long UpdateUserID, string VisiteTime, int VisiteWay, string LeaveTime, string VisiteDate, string VisiteEndDate, int CustomerState, int ActivitySchemeID, int intentionLevel, long voiceFileID, ETrackCreateBy createBy, int NtraDeason)
        {
            // Defaults IsFromMobile to 0 and passes NtraDeason through to the full overload below.
            return CreateTackInfoNew(ClueID, PrecinctID, CustomerVisited, ActualTalkContent, CompletionRemark, NeedImprove, ReceptionUserID, NextInviteDate, NextInviteEndDate, TackState, UpdateUserID, VisiteTime, VisiteWay, LeaveTime, VisiteDate, VisiteEndDate, CustomerState, ActivitySchemeID, intentionLevel, voiceFileID, createBy, 0, NtraDeason);
        }

        public long CreateTackInfoNew(long ClueID, long PrecinctID, int CustomerVisited, string ActualTalkContent, string CompletionRemark, string NeedImprove, long ReceptionUserID, string NextInviteDate, string NextInviteEndDate, int TackState, long UpdateUserID, string VisiteTime, int VisiteWay, string LeaveTime, string VisiteDate, string VisiteEndDate, int CustomerState, int ActivitySchemeID, int intentionLevel, long voiceFileID, ETrackCreateBy createBy, int IsFromMobile, int NtraDeason)
        {
            var now = Convert.ToDateTime(VisiteDate);
            if (string.IsNullOrEmpty(VisiteEndDate))
            {
                VisiteEndDate = now.AddMinutes(15).ToString("yyyy-MM-dd HH:mm");
            }
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@ClueID", SqlDbType.BigInt, 0, ClueID);
            paramList.addParameter("@PrecinctID", SqlDbType.BigInt, 0, PrecinctID);
            paramList.addParameter("@CustomerVisited", SqlDbType.Int, 0, CustomerVisited);
            paramList.addParameter("@ActualTalkContent", SqlDbType.NVarChar, ActualTalkContent.Length + 1, ActualTalkContent);
            paramList.addParameter("@CompletionRemark", SqlDbType.NVarChar, CompletionRemark.Length + 1, CompletionRemark);
            paramList.addParameter("@NeedImprove", SqlDbType.NVarChar, NeedImprove.Length + 1, NeedImprove);
            paramList.addParameter("@ReceptionUserID", SqlDbType.BigInt, 0, ReceptionUserID);
            paramList.addParameter("@NtraDeason", SqlDbType.Int, 0, NtraDeason);
            if (String.IsNullOrEmpty(NextInviteDate))
            {
                paramList.addParameter("@NextInviteDate", SqlDbType.VarChar, 20, DBNull.Value);
            }
            else
            {
                paramList.addParameter("@NextInviteDate", SqlDbType.VarChar, 20, NextInviteDate);
            }
            if (String.IsNullOrEmpty(NextInviteEndDate))
            {
                paramList.addParameter("@NextInviteEndDate", SqlDbType.VarChar, 20, DBNull.Value);
            }
            else
            {
                paramList.addParameter("@NextInviteEndDate", SqlDbType.VarChar, 20, NextInviteEndDate);
            }
            paramList.addParameter("@TackState", SqlDbType.Int, 0, TackState);
            paramList.addParameter("@UpdateUserID", SqlDbType.BigInt, 0, UpdateUserID);
            paramList.addParameter("@CreateUserID", SqlDbType.BigInt, 0, UpdateUserID);
            paramList.addParameter("@VisiteTime", SqlDbType.VarChar, 20, string.IsNullOrEmpty(VisiteTime) ? now.ToString("HH:mm") : VisiteTime);
            paramList.addParameter("@VisiteWay", SqlDbType.Int, 0, VisiteWay);
            paramList.addParameter("@LeaveTime", SqlDbType.VarChar, 20, string.IsNullOrEmpty(LeaveTime) ? now.ToString("HH:mm") : LeaveTime);
            paramList.addParameter("@VisiteDate", SqlDbType.VarChar, 20, VisiteDate);
            paramList.addParameter("@InviteEndDate", SqlDbType.VarChar, 20, VisiteEndDate);
            paramList.addParameter("@CustomerState", SqlDbType.Int, 0, CustomerState);
            paramList.addParameter("@ActivitySchemeID", SqlDbType.Int, 0, ActivitySchemeID);
            paramList.addParameter("@CreateBy", SqlDbType.Int, 0, (int)createBy);
            paramList.addParameter("@IntentionLevel", SqlDbType.Int, 0, intentionLevel);
            paramList.addParameter("@VoiceFileID", SqlDbType.BigInt, 0, voiceFileID);
            paramList.addParameter("@IsFromMobile", SqlDbType.Int, 0, IsFromMobile);

            DataSet dsResult = new DataSet();
            //返回2张表一张是跟进ID另外一张是被跟进的客户ID，为系统同步做数据
            DataSource.RunProc("Sales_CustomerTack_Add", paramList, dsResult);
            DataTable dt = dsResult.Tables[0];
            if (dt.Rows.Count == 1)
            {
                return dt.Rows[0]["ID"].CNullToInt64();
            }
            else
            {
                return -1;
            }
        }
        /// <summary>
        /// 读取客户跟踪列表
        /// </summary>
        /// <param name="beginDate">开始日期</param>
        /// <param name="endDate">结束日期</param>
        /// <param name="userID">当前登录用户ID</param>
        /// <param name="state">客户状态，多个用逗号连接；为空时不筛选</param>
        /// <param name="level">客户级别;，多个用逗号连接；为空时不筛选</param>
        /// <param name="key">查询关键词，目前改为仅匹配客户姓名</param>
        /// <param name="pid">项目ID</param>
        /// <param name="includeUnderLings">是否包括下属记录</param>
        /// <param name="departmentID">查询组织架构时使用的组ID</param>
        /// <returns>客户跟踪列表</returns>
        public DataTable Query(string beginDate, string endDate, long userID, string state, string level, string key, string pid, bool includeUnderLings, string departmentID, int way)
        {
            // Converts the single way value to text and uses query type 0 for the general
            // overload.
            return Query(beginDate, endDate, userID, state, level, key, pid, includeUnderLings, departmentID, way.ToString(), 0);
        }
        /// <summary>
        /// Every filter is sent as text to Sales_CustomerTrack_Search, and the procedure does the
        /// filtering; userID and the project ID also travel as VarChar.
        /// </summary>
        public DataTable Query(string beginDate, string endDate, long userID, string state, string level, string key, string pid, bool includeUnderLings, string departmentID, string way,int queryType)
        {
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@UserID", SqlDbType.VarChar, 20, userID);
            paramList.addParameter("@BeginDate", SqlDbType.VarChar, 20, beginDate);
            paramList.addParameter("@EndDate", SqlDbType.VarChar, 20, endDate);
            paramList.addParameter("@State", SqlDbType.VarChar, 100, state);
            paramList.addParameter("@Level", SqlDbType.VarChar, 100, level);
            paramList.addParameter("@Key", SqlDbType.NVarChar, 20, key);
            // @Key2 holds the encrypted key when phone numbers are stored encrypted, so the
            // procedure can compare against the stored phone form, while @Key keeps the plain
            // text.
            paramList.addParameter("@Key2", SqlDbType.NVarChar, 100, new CustomerInfo().IsPhoneNumberEncrypt == true ? PublicFuction.Encrypt(key) : key);
            paramList.addParameter("@GroupID", SqlDbType.NVarChar, 20, departmentID);
            paramList.addParameter("@PrecinctID", SqlDbType.VarChar, 20, pid);
            // The bool is sent as 1 or 0.
            paramList.addParameter("@IncludeUnderLings", SqlDbType.VarChar, 2, includeUnderLings ? 1 : 0);
            // The operating user comes from the HTTP session, so this overload needs a current web
            // request; outside one HttpContext.Current is null and the call throws a
            // NullReferenceException.
            paramList.addParameter("@OpUserID", SqlDbType.VarChar, 20, System.Web.HttpContext.Current.Session["UserID"]);
            paramList.addParameter("@Way", SqlDbType.VarChar, 100, way);
            paramList.addParameter("@For", SqlDbType.Int, 2, queryType);

            DataTable dt = new DataTable();
            DataSource.RunProc("Sales_CustomerTrack_Search", paramList, dt);
            // Phone columns are decrypted before the table is handed back.
            return new CustomerInfo().DecryptPhoneForSales(dt);
        }

        /// <summary>
        /// 根据跟进信息ID,用户ID，删除跟进信息
        /// </summary>
        public ReturnCode Delete(long tackID, long userID)
        {
            // A track referenced by any Sales_ContractCustomer row is not deleted; the caller gets
            // Code -1 and a message, otherwise the delete procedure's ReturnCode.
            ReturnCode returnCode;
            var sql = "select top 1 id from Sales_ContractCustomer with(nolock) where CustomerTrackID= "+tackID;
            var dt = new DataTable();
            // The ReturnCode of this lookup is reused, with its Code and Summary overwritten, to
            // report the blocked delete.
            returnCode = DataSource.Query(sql, (ParameterList)null, dt);
            if(dt.Rows.Count>0)
            {
                returnCode.Code = -1;
                returnCode.Summary = "该客户已有签约信息，不能删除";
                return returnCode;
            }
            else
            {
                ParameterList paramList = new ParameterList();
                paramList.addParameter("@ID", SqlDbType.BigInt, 0, tackID);
                paramList.addParameter("@UserID", SqlDbType.BigInt, 0, userID);
                returnCode = DataSource.RunProc("Sales_CustomerTack_Delete", paramList);
                return returnCode;
            }
            
        }

        /// <summary>
        /// 改变客户的邀约时间
        /// </summary>
        public ReturnCode ChangeInviteDate(long tackID, string date, string dateEnd, long userID)
        {
            // The result starts at 100, so a track that exists but has a TackState other than 0
            // returns 100 without any change. A missing track, or a lookup that returns more than
            // one row, gives -2.
            ReturnCode result = new ReturnCode();
            result.Code = 100;
            DataTable dt = Query(tackID);
            if (dt != null && dt.Rows.Count == 1)
            {
                // Only tracks still in state 0 can have their invite time moved.
                int state = PublicFuction.CNullToInt(dt.Rows[0]["TackState"]);
                if (state == 0)
                {
                    // Only the new start is compared with the current clock; a start earlier than
                    // now gives -1, and dateEnd is stored without a check.
                    DateTime now = PublicFuction.CStrToDate(date);
                    if (now < DateTime.Now)
                    {
                        result.Code = -1;
                        result.Summary = "邀约时间不能小于当前时间!";
                    }
                    else
                    {
                        // The batch first saves the track's clue ID, updates the track's invite
                        // start and end, then recomputes the clue's NextInviteDate as the earliest
                        // InviteDate among that clue's state-0 tracks created by the clue's
                        // consultant. Example: two such tracks at 10:00 and 15:00, with the 15:00
                        // one moved to 09:00, give the clue 09:00; with no matching tracks the
                        // subquery yields NULL.
                        string sql =
                            "declare @ClueID bigint " +
                            " begin transaction " +
                            " select @ClueID = ClueID from Sales_CustomerTrack where ID = @ID " +
                            " update Sales_CustomerTrack set InviteDate=@InviteDate,InviteEndDate=@InviteEndDate, UpdateUserID = @UserID, UpdateDate = getdate() where ID = @ID" +
                            " if @@Error<>0 " +
                            " begin " +
                            "  rollback transaction " +
                            " end" +

                            " update Sales_CustomerClue set NextInviteDate=( select top 1 ct.InviteDate from Sales_CustomerTrack ct  with(nolock) where ct.ClueID= Sales_CustomerClue.ID and ct.CreateUserID=Sales_CustomerClue.ConsultantID and TackState=0 order by InviteDate)" +
                            " , UpdateUserID = @UserID, UpdateDate = getdate() where ID = @ClueID " +
                            " if @@Error<>0 " +
                            " begin " +
                            "  rollback transaction " +
                            " end" +
                            " commit transaction ";
                        ParameterList paramList = new ParameterList();
                        paramList.addParameter("@ID", SqlDbType.BigInt, 0, tackID);
                        paramList.addParameter("@UserID", SqlDbType.BigInt, 0, userID);
                        // Both dates go in as VarChar with size 0 and are converted by the
                        // database.
                        paramList.addParameter("@InviteDate", SqlDbType.VarChar, 0, date);
                        paramList.addParameter("@InviteEndDate", SqlDbType.VarChar, 0, dateEnd);
                        // The Execute result replaces the preset 100, so the caller sees the
                        // database outcome.
                        result = DataSource.Execute(sql, paramList);
                    }
                }
            }
            else
            {
                result.Code = -2;
                result.Summary = "该邀约/跟进不存在或已删除!";
            }
            return result;
        }

        /// <summary>
        /// Sets the intention level on the clue that owns the track, not on the track's own
        /// IntentionLevel column; a track ID that matches nothing leaves every clue unchanged.
        /// </summary>
        public ReturnCode UpdateCustomerLevel(int level, long tackID, long userID)
        {
            string sql =
                            " update Sales_CustomerClue set IntentionLevel=@IntentionLevel, UpdateUserID = @UserID, UpdateDate = getdate() where ID = (select top 1 ClueID from Sales_CustomerTrack where ID=@ID)";

            ParameterList paramList = new ParameterList();
            paramList.addParameter("@ID", SqlDbType.BigInt, 0, tackID);
            paramList.addParameter("@UserID", SqlDbType.BigInt, 0, userID);
            paramList.addParameter("@IntentionLevel", SqlDbType.Int, 0, level);
            var rcd = DataSource.Execute(sql, paramList);
            return rcd;
        }

        /// <summary>
        /// 统计
        /// </summary>
        public DataTable Summary(long userID, string beginDate, string endDate, long PrecinctID)
        {
            // Returns one row of counts over tracks joined to their clue, limited to clues created
            // by userID, invite days from beginDate through endDate inclusive, and one project
            // unless PrecinctID is 0. DATEDIFF(day, InviteDate, @BeginDate) <= 0 keeps invites on
            // or after the begin day, and the end test keeps those on or before the end day.
            // OverCount counts tracks in state 1, and the level counts use the clue's
            // IntentionLevel.
            string sql =
                "select COUNT(*) as InviteCount," +
                "COUNT(case when TackState=1 then TackState end) as OverCount, " +
                "COUNT(case when cc.IntentionLevel=1 then IntentionLevel end) as Level1Count, " +
                "COUNT(case when cc.IntentionLevel=2 then IntentionLevel end) as Level2Count, " +
                "COUNT(case when cc.IntentionLevel=3 then IntentionLevel end) as Level3Count, " +
                "COUNT(case when cc.IntentionLevel=4 then IntentionLevel end) as Level4Count " +
                "from Sales_CustomerTrack ct with(nolock),Sales_CustomerClue cc with(nolock) " +
                "where cc.ID=ct.ClueID  " +
                "and  cc.CreateUserID=@UserID " +
                "and DATEDIFF(day,ct.InviteDate,@BeginDate)<=0 " +
                "and DATEDIFF(day,ct.InviteDate,@EndDate)>=0  " +
                "and (@PrecinctID=0 or ct.PrecinctID=@PrecinctID) ";
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@BeginDate", SqlDbType.VarChar, 20, beginDate);
            paramList.addParameter("@EndDate", SqlDbType.VarChar, 20, endDate);
            paramList.addParameter("@UserID", SqlDbType.BigInt, 0, userID);
            paramList.addParameter("@PrecinctID", SqlDbType.BigInt, 0, PrecinctID);
            DataTable dt = new DataTable();
            DataSource.Query(sql, paramList, dt);
            return dt;
        }

        /// <summary>
        /// 读取客户跟踪记录
        /// </summary>
        /// <param name="tackID">客户跟踪ID</param>
        /// <returns>客户跟踪列表</returns>
        public DataTable Query(long tackID)
        {
            // Reads one track with its clue and lookup names. The comma join with the where clause
            // keeps only tracks whose clue exists, while the left joins give NULL names when a
            // lookup value is missing. Both intention levels are returned, the track's as
            // IntentionLevel and the clue's as ClueLevel, and the clue's next invite date is
            // renamed ClueNextInviteDate so it does not clash with the track's.
            StringBuilder sb = new StringBuilder();
            sb.Append(" select ct.ActivitySchemeID, as1.Title as  ActivitySchemeName ,ct.ID,ct.ClueID, ct.InviteDate,ct.InviteWay,ct.InviteReason,ct.IntendTalkContent,ct.InvitePurpose,ct.CustomerVisited,");
            sb.Append(" ct.VisiteTime,ct.LeaveTime,ct.InviteEndDate,ct.ActualTalkContent,ct.CompletionRemark,ct.NeedImprove,ct.VisiteWay,ct.ReceptionUserID,");
            sb.Append(" ct.VisiteDate,ct.TackState,ct.CreateUserID,ct.CreateDate,ct.UpdateUserID,ct.UpdateDate,ct.NextInviteDate,ct.NtraDeason,");
            sb.Append(" cc.PrecinctID,cc.ClueDate,cc.ClueName,cc.CustomerID,cc.CustomerSex,cc.CustomerAgeRange,cc.CustomerType,");
            sb.Append(" cc.CustomerAddr,cc.InformedWay,cc.VisiteWay,cc.VocationID,cc.HouseArea,cc.HousePattern,cc.FirstPattern,");
            sb.Append(" cc.SeconedPattern,cc.ThirdPattern,cc.DecorateStyle,cc.DecorateStandard,cc.LifeServe,cc.LifeSupporting,");
            sb.Append(" cc.BuyHousePurpose,cc.BuyHouseTimes,cc.CanAcceptPrice,cc.PayMoneyWay,cc.CarportCount,cc.OwnHouseArea,");
            sb.Append(" cc.LiveRegion,cc.PredictLiveWay,cc.InterestGroup,cc.InterestHouse,cc.VisiteTimes,ct.IntentionLevel,cc.IntentionLevel ClueLevel,");
            sb.Append(" cc.CustomerState,cc.ConsultantID,cc.LastReceptionUserID,cc.LastVisitedDate,cc.NextInviteDate as ClueNextInviteDate,cc.Remark");
            sb.Append(" ,pInviteWay.ParamValueName as InviteWayName,pVisiteWay.ParamValueName as VisiteWayName,");
            // Track state 0 is labeled as not followed up and any other value as followed up.
            sb.Append(" case when TackState=0 then '未跟踪' else '已跟踪' end as TackStateName,pHouseArea.ParamValueName as HouseAreaName");
            sb.Append(" ,cc.CustomerMPhone as MPhone,cc.CustomerMPhone2  as MPhone2, cc.CustomerHPhone  as HPhone,pSex.ParamValueName as SexName");
            sb.Append(" ,pVocation.ParamValueName as VoactionName,cc.FirstVisiteWay");
            sb.Append(" from Sales_CustomerTrack ct  with(nolock)");
            sb.Append(" left join System_ParamValue pInviteWay with(nolock) on ct.InviteWay =pInviteWay.ParamValue and pInviteWay.ParamTypeID=251002");
            sb.Append(" left join Market_ActivityScheme as1  with(nolock) on as1.TaskID = ct.ActivitySchemeID");
            sb.Append(" left join System_ParamValue pVisiteWay with(nolock) on ct.VisiteWay =pVisiteWay.ParamValue and pVisiteWay.ParamTypeID=251002,");
            sb.Append(" Sales_CustomerClue cc with(nolock)");
            sb.Append(" left join System_ParamValue pHouseArea with(nolock) on cc.HouseArea = pHouseArea.ParamValue and pHouseArea.ParamTypeID=251003");
            sb.Append(" left join System_ParamValue pSex with(nolock) on cc.CustomerSex = pSex.ParamValue and pSex.ParamTypeID=6");
            sb.Append(" left join System_ParamValue pVocation with(nolock) on cc.VocationID = pVocation.ParamValue and pVocation.ParamTypeID=1013");
            sb.Append(" left join Wygl_Tenement_CustomerInfo ci with(nolock) on cc.CustomerID = ci.ID");
            sb.Append(" where ct.ClueID = cc.ID  and ct.ID=@ID");

            ParameterList paramList = new ParameterList();
            paramList.addParameter("@ID", SqlDbType.BigInt, 0, tackID);
            DataTable dt = new DataTable();
            DataSource.Query(sb.ToString(), paramList, dt);
            // Phone columns are decrypted before return, matching the list queries.
            return new CustomerInfo().DecryptPhoneForSales(dt);
        }

        /// <summary>
        /// 读取客户跟踪记录
        /// </summary>
        /// <param name="cID">客户ID</param>
        /// <returns>客户跟踪列表</returns>
        public DataTable QueryByClueID(long cID, int tackState )
        {
            // tackState -1 returns tracks in every state; any other value adds an exact state
            // filter. Rows come newest visit first.
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@ID", SqlDbType.BigInt, 0, cID);
            string condition = "and ct.ClueID=@ID ";
            if (tackState != -1)
            {
                condition += " and ct.TackState=@TackState ";
                paramList.addParameter("@TackState", SqlDbType.Int, 0, tackState);
            }
            
            return QueryByCondition(condition, paramList,"ct.VisiteDate desc");
        }

        /// <summary>
        /// 通用查询客户跟进信息的方法
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="clueID"></param>
        /// <param name="precinctID"></param>
        /// <param name="customerID"></param>
        /// <param name="key"></param>
        /// <param name="beginVisiteDate"></param>
        /// <param name="endVisiteDate"></param>
        /// <returns></returns>
        public DataTable Query(long userId,long clueID, long precinctID, long customerID, string key, string beginVisiteDate,string endVisiteDate)
        {
            
            // Both the track and its clue must belong to the project, and the user must be either
            // the clue's consultant or the track's last updater. Each optional filter is appended
            // only when its argument is non-zero or non-empty, and rows come back newest created
            // first.
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@PrecinctID", SqlDbType.BigInt, 0, precinctID);
            paramList.addParameter("@UserID", SqlDbType.BigInt, 0, userId);
            string condition = "and ct.PrecinctID=@PrecinctID AND cc.PrecinctID = @PrecinctID and (cc.ConsultantID = @UserID or ct.UpdateUserID = @UserID ) ";
            if (clueID != 0)
            {
                condition += " and ct.ClueID = @ID ";
                paramList.addParameter("@ID", SqlDbType.BigInt, 0, clueID);
            }

            if (customerID != 0)
            {
                condition += " and cc.CustomerID = @CustomerID ";
                paramList.addParameter("@CustomerID", SqlDbType.BigInt, 0, customerID);
            }

            if (!String.IsNullOrEmpty(key))
            {
                // The key matches part of the clue name or of the stored phone column, as a LIKE
                // on both.
                condition += " and (cc.ClueName like '%' + @Key + '%' or cc.CustomerMPhone like '%' + @Key + '%') ";
                paramList.addParameter("@Key", SqlDbType.VarChar, 50,key);
            }

            if (!String.IsNullOrEmpty(beginVisiteDate))
            {
                // ct.VisiteDate is converted with style 120 and cut to ten characters
                // (yyyy-mm-dd), then compared as text, so the bounds must use the same form; both
                // bounds are inclusive by day.
                condition += " and convert(varchar(10),ct.VisiteDate,120) >= @BeginVisiteDate ";
                paramList.addParameter("@BeginVisiteDate", SqlDbType.VarChar, 10, beginVisiteDate);
            }

            if (!String.IsNullOrEmpty(endVisiteDate))
            {
                condition += " and convert(varchar(10),ct.VisiteDate,120) <= @EndVisiteDate ";
                paramList.addParameter("@EndVisiteDate", SqlDbType.VarChar, 10, endVisiteDate);
            }
            return QueryByCondition(condition, paramList);
         
        }



        /// <summary>
        /// Default sort is newest created first.
        /// </summary>
        public DataTable QueryByCondition(string condition, ParameterList param)
        {
            return QueryByCondition(condition, param, "ct.CreateDate desc");
        }


        /// <summary>
        /// The condition is appended directly after where ct.ClueID = cc.ID, so it must begin with
        /// and, and every parameter it names must be in param. The order text goes after order by
        /// as given, with an empty value falling back to ct.CreateDate desc. Compared with the
        /// single-track Query, this adds the creator and reception user names, the intention level
        /// name and CustomerCareID, and omits NtraDeason, ClueLevel and FirstVisiteWay.
        /// </summary>
        public DataTable QueryByCondition(string condition, ParameterList param,string order)
        {

            StringBuilder sb = new StringBuilder();
            sb.Append(" select ct.ActivitySchemeID, as1.Title as  ActivitySchemeName , ct.ID,ct.ClueID,uCreate.UserName AS CreateUser, ct.InviteDate,ct.InviteWay,ct.InviteReason,ct.IntendTalkContent,ct.InvitePurpose,ct.CustomerVisited,");
            sb.Append(" ct.VisiteTime,ct.InviteEndDate,ct.LeaveTime,ct.ActualTalkContent,ct.CompletionRemark,ct.NeedImprove,ct.VisiteWay,ct.ReceptionUserID,");
            sb.Append(" ct.VisiteDate,ct.TackState,ct.CreateUserID,ct.CreateDate,ct.UpdateUserID,ct.UpdateDate,ct.NextInviteDate,");
            sb.Append(" cc.PrecinctID,cc.ClueDate,cc.ClueName,cc.CustomerID,cc.CustomerSex,cc.CustomerAgeRange,cc.CustomerType,");
            sb.Append(" cc.CustomerAddr,cc.InformedWay,cc.VisiteWay,cc.VocationID,cc.HouseArea,cc.HousePattern,cc.FirstPattern,");
            sb.Append(" cc.SeconedPattern,cc.ThirdPattern,cc.DecorateStyle,cc.DecorateStandard,cc.LifeServe,cc.LifeSupporting,");
            sb.Append(" cc.BuyHousePurpose,cc.BuyHouseTimes,cc.CanAcceptPrice,cc.PayMoneyWay,cc.CarportCount,cc.OwnHouseArea,");
            sb.Append(" cc.LiveRegion,cc.PredictLiveWay,cc.InterestGroup,cc.InterestHouse,cc.VisiteTimes,ct.IntentionLevel,	");
            sb.Append(" cc.CustomerState,cc.ConsultantID,cc.LastReceptionUserID,cc.LastVisitedDate,cc.NextInviteDate as ClueNextInviteDate,cc.Remark");
            sb.Append(" ,pInviteWay.ParamValueName as InviteWayName,pVisiteWay.ParamValueName as VisiteWayName,");
            sb.Append(" case when TackState=0 then '未跟踪' else '已跟踪' end as TackStateName,pHouseArea.ParamValueName as HouseAreaName");
            sb.Append(" ,cc.CustomerMPhone as MPhone,cc.CustomerMPhone2 as MPhone2,cc.CustomerHPhone as HPhone,pSex.ParamValueName as SexName");
            sb.Append(" ,pVocation.ParamValueName as VoactionName,uReceptionUser.UserName as ReceptionUserName,pIntentionLevel.ParamValueName as IntentionLevelName");
            sb.Append(" ,ct.CustomerCareID ");
            sb.Append(" from Sales_CustomerTrack ct with(nolock) ");
            sb.Append(" left join System_ParamValue pInviteWay with(nolock) on ct.InviteWay =pInviteWay.ParamValue and pInviteWay.ParamTypeID=251002");
            sb.Append(" left join System_Users uReceptionUser with(nolock) on ct.ReceptionUserID = uReceptionUser.UserID");
            sb.Append(" LEFT JOIN dbo.System_Users uCreate with(nolock) ON ct.CreateUserID=uCreate.UserID");
            sb.Append(" left join Market_ActivityScheme as1 with(nolock) on as1.TaskID = ct.ActivitySchemeID");
            sb.Append(" left join System_ParamValue pIntentionLevel with(nolock) on ct.IntentionLevel = pIntentionLevel.ParamValue and pIntentionLevel.ParamTypeID=251020");
            sb.Append(" left join System_ParamValue pVisiteWay with(nolock) on ct.VisiteWay =pVisiteWay.ParamValue and pVisiteWay.ParamTypeID=251002,");
            sb.Append(" Sales_CustomerClue cc");
            sb.Append(" left join System_ParamValue pHouseArea with(nolock) on cc.HouseArea = pHouseArea.ParamValue and pHouseArea.ParamTypeID=251003");
            sb.Append(" left join System_ParamValue pSex with(nolock) on cc.CustomerSex = pSex.ParamValue and pSex.ParamTypeID=6");
            sb.Append(" left join System_ParamValue pVocation with(nolock) on cc.VocationID = pVocation.ParamValue and pVocation.ParamTypeID=1013");
            sb.Append(" where ct.ClueID = cc.ID ");
            sb.Append(condition);
            // Also covers callers that pass a null or empty order directly.
            if (string.IsNullOrEmpty(order))
            {
                order = "ct.CreateDate desc";
            }
            sb.Append(" order by " + order);
            DataTable dt = new DataTable();
            DataSource.Query(sb.ToString(), param, dt);
            // The rows pass through DecryptPhoneForSales like the other track reads.
            return new CustomerInfo().DecryptPhoneForSales(dt);
        }

        /// <summary>
        /// 读取客户跟踪记录
        /// </summary>
        /// <param name="cID">客户ID</param>
        /// <returns>客户跟踪列表</returns>
        public DataTable QueryByClueID(long cID)
        {
            // -1 means no state filter, so every track of the clue is returned.
            return QueryByClueID(cID, -1);
        }

        /// <summary>
        /// 读取客户ID的跟踪数
        /// </summary>
        public int GetCountByClueID(long cID)
        {
            // Counts every track of the clue whatever its state; without a result row the count is
            // 0.
            string sql = "select count(*) as TrackCount from Sales_CustomerTrack with(nolock) where ClueID=@ClueID";
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@ClueID", SqlDbType.BigInt, 0, cID);
            DataTable dt = new DataTable();
            DataSource.Query(sql, paramList, dt);
            if (dt.Rows.Count == 1)
            {
                return PublicFuction.CNullToInt(dt.Rows[0]["TrackCount"]);
            }
            else
            {
                return 0;
            }

        }

        /// <summary>
        /// 修改邀约计划
        /// </summary>
        /// <param name="ClueID"></param>
        /// <param name="PrecinctID"></param>
        /// <param name="CustomerID"></param>
        /// <param name="UserID"></param>
        /// <param name="TackID"></param>
        /// <param name="CustomerName"></param>
        /// <param name="MPhone"></param>
        /// <param name="MPhone2"></param>
        /// <param name="HPhone"></param>
        /// <param name="InviteWay"></param>
        /// <param name="InviteReason"></param>
        /// <param name="IntendTalkContent"></param>
        /// <param name="InvitePurpose"></param>
        /// <param name="InviteDate"></param>
        /// <param name="InviteEndDate"></param>
        /// <returns></returns>
        public ReturnCode ModifyInvitePlan(long ClueID, long PrecinctID, long CustomerID, long UserID, long TackID, string CustomerName, string MPhone, string MPhone2,
                        string HPhone, int InviteWay, string InviteReason, string IntendTalkContent, string InvitePurpose,
                        string InviteDate, string InviteEndDate, int CustomerAgeRange, int CustomerSex, int VocationID, bool UpdateCustomerInfo)
        {
            // Applies the same phone-clash rule as Add, but reports a clash as Code -99 instead of
            // throwing. When the clue lookup does not return exactly one row, the stored phone is
            // taken as empty and the new phone is checked.
            SalesCustomerClue customerClue = new SalesCustomerClue();


            DataTable ClueInfo = customerClue.Query(ClueID);
            string clueMPhone = ClueInfo.Rows.Count == 1 ? PublicFuction.CNullToStr(ClueInfo.Rows[0]["CustomerMPhone"]) : "";
            // Only a changed phone needs the duplicate lookup; an unchanged phone goes straight to
            // the update.
            if (!MPhone.Equals(clueMPhone))
            {
                DataTable customerInfoTable = customerClue.Query(MPhone, PrecinctID);
                if (customerInfoTable.Rows.Count != 0)
                {
                    return new ReturnCode { Code = -99, Summary = "更新失败！系统已经存在手机号码为" + MPhone + "的客户" };
                }
            }

            // The procedure receives both the clue and the track ID and updates the invite plan
            // and the customer fields in one call.
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@ClueID", SqlDbType.BigInt, 0, ClueID);
            paramList.addParameter("@ID", SqlDbType.BigInt, 0, TackID);

            // The customer name is capped at 50 characters, the phones at 100, and the invite end
            // date at 30, one size larger than the start date.
            paramList.addParameter("@CustomerName", SqlDbType.NVarChar, 50, CustomerName);
            paramList.addParameter("@InviteReason", SqlDbType.NVarChar, InviteReason.Length + 1, InviteReason);
            paramList.addParameter("@IntendTalkContent", SqlDbType.NVarChar, IntendTalkContent.Length + 1, IntendTalkContent);
            paramList.addParameter("@InvitePurpose", SqlDbType.NVarChar, InvitePurpose.Length + 1, InvitePurpose);

            paramList.addParameter("@CustomerSex", SqlDbType.Int, 0, CustomerSex);
            paramList.addParameter("@CustomerAgeRange", SqlDbType.Int, 0, CustomerAgeRange);
            paramList.addParameter("@VocationID", SqlDbType.Int, 0, VocationID);
            paramList.addParameter("@MPhone", SqlDbType.VarChar, 100, MPhone);
            paramList.addParameter("@MPhone2", SqlDbType.VarChar, 100, MPhone2);
            paramList.addParameter("@HPhone", SqlDbType.VarChar, 100, HPhone);
            paramList.addParameter("@InviteWay", SqlDbType.Int, 0, InviteWay);

            paramList.addParameter("@UserID", SqlDbType.BigInt, 0, UserID);
            paramList.addParameter("@InviteDate", SqlDbType.VarChar, 20, InviteDate);
            paramList.addParameter("@InviteEndDate", SqlDbType.VarChar, 30, InviteEndDate);

            // The procedure's ReturnCode is what the caller gets, whether or not the customer info
            // step below runs.
            ReturnCode code = DataSource.RunProc("Sales_CustomerTack_Update_InvitePlan", paramList);
            // The customer record is synced only when the plan update returned 100 and the flag is
            // set; the result of AddOrEditCustomerInfo is not checked and does not change the
            // returned code.
            if (code.Code == 100 && UpdateCustomerInfo)
            {
                //客户姓名 联系电话 手机号码 客户性别 电话运作次数 客户年龄段 客户职业 意向等级 客户状态 最近到访时间 更新时间 更新人ID 关联的线索ID
                customerClue.AddOrEditCustomerInfo(CustomerID, null, CustomerName, HPhone, MPhone, CustomerSex, -1, null, DateTime.MaxValue, UserID, ClueID.ToString());
            }
            return code;
        }


        /// <summary>
        /// 获取单页数据
        /// </summary>
        /// <param name="orderby">排序规则 如："ID desc"</param>
        /// <param name="pageSize">页面大小</param>
        /// <param name="currentPage">当前页码(如果要查询第一页传入值为0，以后每往下一页加1)</param>
        /// <param name="condition">条件规则Sql语句 如： and ID>3 and msg like '%s%'</param>
        /// <param name="totalCount">总记录数</param>
        public DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // currentPage is zero-based: the page covers rows pageSize*currentPage+1 through
            // pageSize*(currentPage+1), for example page size 20 and page 2 give rows 41 to 60.
            // The condition is applied to both the page and the count, with the table aliased a,
            // and orderby defaults to A.ID desc. Both condition and orderby are placed into the
            // SQL text as given.
            orderby = string.IsNullOrEmpty(orderby) ? "A.ID desc" : orderby;
            StringBuilder sbSQL = new StringBuilder();
            sbSQL.AppendLine("select * from ");
            sbSQL.AppendLine("(");
            sbSQL.AppendLine("	    select row_number()over (order by " + orderby + ") rowIndex,");
            sbSQL.AppendLine("         a.*");
            sbSQL.AppendLine("     from Sales_CustomerTrack a");
            sbSQL.AppendLine("     where 1=1 " + condition);
            sbSQL.AppendLine(") mail");
            sbSQL.AppendLine("where mail.rowIndex between " + (pageSize * (currentPage) + 1) + " and " + (pageSize * (currentPage + 1)) + "");
            sbSQL.AppendLine("");
            sbSQL.AppendLine("select COUNT(*) from Sales_CustomerTrack a with(nolock) where 1=1 " + condition);
            DataSet dsResult = new DataSet();
            DataSource.Query(sbSQL.ToString(), dsResult);
            // The second result set holds the total count and the first holds the page, so the two
            // statements must stay in this order.
            totalCount = PublicFuction.CNullToInt(dsResult.Tables[1].Rows[0][0]);
            return dsResult.Tables[0];
        }


        /// <summary>
        /// Returns true when the user has a role whose control rights (IsRight=1) cover a control
        /// on the page with the given menu ID and page name, and that control has the given
        /// property value. Null text arguments are sent as empty strings, and any exception during
        /// the query gives false.
        /// </summary>
        public bool JudgeUserOperateRight(string MenuID, string PageName, string PropertyValue, long UserID)
        {
            //判断当前用户有没有删除的权限
            DataTable dt = new DataTable();
            bool result = false;
            try
            {
                var deleteSql = @"select a.* from UI_ControlProperty a with(nolock) 
 inner join UI_Controls b with(nolock) on a.ControlID=b.ControlID 
 inner join UI_Page c with(nolock) on c.PageID=b.PageID 
 inner join ui_ControlRoleRights d with(nolock) on b.ControlID = d.ControlID 
 inner join System_RoleUser e with(nolock) on d.RoleID = e.RoleID 
 where c.MenuID=@MenuID 
 And c.PageName=@PageName  
 And e.UserID= @UserID  And d.IsRight=1 
 and a.PropertyValue = @PropertyValue";
                ParameterList paramList = new ParameterList();
                paramList.addParameter("@MenuID", SqlDbType.NVarChar, 500, MenuID ?? "");
                paramList.addParameter("@PageName", SqlDbType.NVarChar, 500, PageName ?? "");
                paramList.addParameter("@UserID", SqlDbType.BigInt, 0, UserID);
                paramList.addParameter("@PropertyValue", SqlDbType.NVarChar, 500, PropertyValue ?? "");
                DataSource.Query(deleteSql, paramList, dt);
                if (dt != null && dt.Rows.Count > 0)
                {
                    result = true;
                }
            }
            catch (Exception)
            {

                result = false;
            }
            return result;
        }
        /// <summary>
        /// 获取跟进统计
        /// </summary>
        /// <param name="summaryDate">日期</param>
        /// <param name="precinctID">精英项目ID</param>
        /// <param name="consultantID">置业顾问ID</param>
        /// <returns></returns>
        public NSList<TrackSummaryCountItem> SummaryCount(DateTime summaryDate, long precinctID, long consultantID)
        {
            // Counts come from Sales_CustomerClue_TrackSummaryCount; the window is the whole
            // calendar year of summaryDate, sent as text from January 1 to December 31, and
            // @SummaryDate carries the date and time to the minute.
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@PrecinctID", SqlDbType.BigInt, 0, precinctID);
            paramList.addParameter("@ConsultantID", SqlDbType.BigInt, 0, consultantID);
            paramList.addParameter("@SummaryDate", SqlDbType.VarChar, 20, summaryDate.ToString("yyyy-MM-dd HH:mm"));
            paramList.addParameter("@SummaryDateBegin", SqlDbType.VarChar, 20, summaryDate.ToString("yyyy-01-01"));
            paramList.addParameter("@SummaryDateEnd", SqlDbType.VarChar, 20, summaryDate.ToString("yyyy-12-31"));
            DataTable dt = new DataTable();
            DataSource.RunProc("Sales_CustomerClue_TrackSummaryCount", paramList, dt);
            return new NSList<TrackSummaryCountItem>(dt);
        }

        /// <summary>
        /// 跟进统计列表
        /// </summary>
        /// <param name="summaryDate"></param>
        /// <param name="precinctID"></param>
        /// <param name="consultantID"></param>
        /// <param name="visitWay">来访方式,值范围:1=首访,2=重访</param>
        /// <returns></returns>
        public NSList<TrackSummaryCount> TrackSummaryList(DateTime summaryDate, long precinctID, long consultantID, int visitWay)
        {
            // The window runs from the first day of the previous month to the first day of the
            // next month, for example a date in March gives February 1 to April 1, and a date in
            // January reaches back to December of the year before.
            var lastMonth = summaryDate.AddMonths(-1);
            var nextMonth = summaryDate.AddMonths(1);
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@PrecinctID", SqlDbType.BigInt, 0, precinctID);
            paramList.addParameter("@ConsultantID", SqlDbType.BigInt, 0, consultantID);
            paramList.addParameter("@SummaryDate", SqlDbType.VarChar, 20, summaryDate.ToString("yyyy-MM-dd HH:mm"));
            paramList.addParameter("@SummaryDateBegin", SqlDbType.VarChar, 20, lastMonth.ToString("yyyy-MM-01"));
            paramList.addParameter("@SummaryDateEnd", SqlDbType.VarChar, 20, nextMonth.ToString("yyyy-MM-01"));
            // visitWay goes through unchanged; the procedure applies it.
            paramList.addParameter("@VisitWay", SqlDbType.Int, 20, visitWay);
            DataTable dt = new DataTable();
            DataSource.RunProc("Sales_TrackSummaryList", paramList, dt);
            return new NSList<TrackSummaryCount>(dt);
        }

        /// <summary>
        /// Unlike the other summaries, the dates go in as DateTime values, the origin filter as a
        /// comma-free or comma list string, and the operating user comes from SystemUsers.UserID.
        /// </summary>
        public DataTable TrackSummaryDetail(DateTime beginDate, DateTime endDate, long precinctID, long groupid, long consultantID, string createBy, int visitWay)
        {
            var paramList = new ParameterList();
            paramList.addParameter("@BeginDate", SqlDbType.DateTime, 20, beginDate);
            paramList.addParameter("@EndDate", SqlDbType.DateTime, 20, endDate);
            paramList.addParameter("@PrecinctID", SqlDbType.BigInt, 0, precinctID);
            paramList.addParameter("@GroupID", SqlDbType.BigInt, 0, groupid);
            paramList.addParameter("@ConsultantID", SqlDbType.BigInt, 0, consultantID);
            paramList.addParameter("@VisitWay", SqlDbType.Int, 4, visitWay);
            paramList.addParameter("@CreateBy", SqlDbType.VarChar, 10, createBy);
            paramList.addParameter("@OpUserID", SqlDbType.Int, 4, SystemUsers.UserID);
            var dt = new DataTable();
            DataSource.RunProc("Sales_TrackSummaryDetail", paramList, dt);
            return dt;
        }


        /// <summary>
        /// 最新访问里面的跟进数量统计
        /// </summary>
        /// <param name="summaryDate"></param>
        /// <param name="precinctID"></param>
        /// <param name="consultantID"></param>
        /// <returns></returns>
        public NSList<TrackSummaryCountItem> NewSummaryCount(DateTime summaryDate, long precinctID, long consultantID)
        {
            // Sends the same parameters to the same procedure as SummaryCount, so both return the
            // same counts for the same inputs.
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@PrecinctID", SqlDbType.BigInt, 0, precinctID);
            paramList.addParameter("@ConsultantID", SqlDbType.BigInt, 0, consultantID);
            paramList.addParameter("@SummaryDate", SqlDbType.VarChar, 20, summaryDate.ToString("yyyy-MM-dd HH:mm"));
            paramList.addParameter("@SummaryDateBegin", SqlDbType.VarChar, 20, summaryDate.ToString("yyyy-01-01"));
            paramList.addParameter("@SummaryDateEnd", SqlDbType.VarChar, 20, summaryDate.ToString("yyyy-12-31"));
            DataTable dt = new DataTable();
            DataSource.RunProc("Sales_CustomerClue_TrackSummaryCount", paramList, dt);
            return new NSList<TrackSummaryCountItem>(dt);
        }

        /// <summary>
        /// Returns followed-up tracks (TackState 1) that the consultant received in the project
        /// with a visit date inside the window from GetBeginEndData, newest visit first.
        /// </summary>
        public DataTable Query(long precinctID, long consultantID, DateTime summaryDate, int dateType, string createBy)
        {

            DateTime dateBegin = DateTime.Now;
            DateTime dateEnd = DateTime.Now;
            // The window overwrites both preset values; see GetBeginEndData for each date type.
            GetBeginEndData(out dateBegin, out dateEnd, dateType, summaryDate);
            string condition = " and ct.PrecinctID=@PrecinctID and ct.ReceptionUserID=@ConsultantID and ct.VisiteDate>=@SummaryDateBegin and ct.VisiteDate<=@SummaryDateEnd and TackState=1";
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@PrecinctID", SqlDbType.BigInt, 0, precinctID);
            paramList.addParameter("@ConsultantID", SqlDbType.BigInt, 0, consultantID);
            paramList.addParameter("@SummaryDateBegin", SqlDbType.VarChar, 20, dateBegin.ToDateTimeString());
            paramList.addParameter("@SummaryDateEnd", SqlDbType.VarChar, 20, dateEnd.ToDateTimeString());
            if (!string.IsNullOrEmpty(createBy))
            {
                // The origin list is reduced to parsed integers before it goes into the SQL text,
                // so only digits, signs and commas reach the in list.
                condition = condition + " and CreateBy in(" + ToSafeIdList(createBy) + ")";
            }
            return QueryByCondition(condition, paramList, "ct.VisiteDate desc");

        }
        /// <summary>
        /// 获取起止时间
        /// </summary>
        /// <param name="dateBegin">开始时间</param>
        /// <param name="dateEnd">结束时间</param>
        /// <param name="dateType">时间类型</param>
        /// <param name="summaryDate">指定日期</param>
        private void GetBeginEndData(out DateTime dateBegin, out DateTime dateEnd, int dateType, DateTime summaryDate)
        {
            // dateType 2 gives the week and 3 the month around summaryDate, using the date
            // extension helpers; 4 gives the whole year from 00:00:00 on January 1 to 23:59:59 on
            // December 31; 5 gives the whole previous day; any other value gives the whole day of
            // summaryDate. Example: type 5 on the first of a month covers the last day of the
            // previous month.
            switch (dateType)
            {
                case 2:
                    dateBegin = summaryDate.FirstDateOfWeek(false);
                    dateEnd = summaryDate.LastDateOfWeek(false);
                    break;
                case 3:
                    dateBegin = summaryDate.FirstDateOfMonth(false);
                    dateEnd = summaryDate.LastDateOfMonth(false);
                    break;
                case 4:
                    dateBegin = Convert.ToDateTime(summaryDate.ToString("yyyy-01-01 00:00:00"));
                    dateEnd = Convert.ToDateTime(summaryDate.ToString("yyyy-12-31 23:59:59"));
                    break;
                case 5:
                    dateBegin = Convert.ToDateTime(summaryDate.AddDays(-1).ToString("yyyy-MM-dd 00:00:00"));
                    dateEnd = Convert.ToDateTime(summaryDate.AddDays(-1).ToString("yyyy-MM-dd 23:59:59"));
                    break;
                default:
                    dateBegin = Convert.ToDateTime(summaryDate.ToString("yyyy-MM-dd 00:00:00"));
                    dateEnd = Convert.ToDateTime(summaryDate.ToString("yyyy-MM-dd 23:59:59"));
                    break;
            }
        }

        /// <summary>
        /// 把逗号分隔的来源值整理为整数列表
        /// </summary>
        private static string ToSafeIdList(string ids)
        {
            // Keeps only the tokens that parse as int after trimming and writes them back in
            // canonical form, for example " 1, 2,abc,007" becomes "1,2,7"; when no token parses
            // the result is an empty string. A null argument throws, which is why every caller
            // first checks for null or empty.
            var values = new List<string>();
            foreach (var item in ids.Split(','))
            {
                int value;
                if (int.TryParse(item.Trim(), out value))
                {
                    values.Add(value.ToString());
                }
            }
            return string.Join(",", values);
        }

        /// <summary>
        /// 根据小组查询
        /// </summary>
        /// <param name="precinctID"></param>
        /// <param name="groupID"></param>
        /// <param name="summaryDate"></param>
        /// <param name="dateType"></param>
        /// <returns></returns>
        public DataTable QueryByGroup(long precinctID, long groupID, DateTime summaryDate, int dateType, string createBy)
        {
            // Same as the consultant query, but the reception user may be any consultant linked to
            // the sales group.
            DateTime dateBegin = DateTime.Now;
            DateTime dateEnd = DateTime.Now;
            GetBeginEndData(out dateBegin, out dateEnd, dateType, summaryDate);
            // The group membership is resolved in the SQL through Sales_SalesGroup2Consultant at
            // query time.
            string condition = " and ct.PrecinctID=@PrecinctID and ct.ReceptionUserID in(SELECT ConsultantID FROM dbo.Sales_SalesGroup2Consultant WHERE SalesGroupID=@GroupID) and ct.VisiteDate>=@SummaryDateBegin and ct.VisiteDate<=@SummaryDateEnd and TackState=1";
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@PrecinctID", SqlDbType.BigInt, 0, precinctID);
            paramList.addParameter("@GroupID", SqlDbType.BigInt, 0, groupID);
            paramList.addParameter("@SummaryDateBegin", SqlDbType.VarChar, 20, dateBegin.ToDateTimeString());
            paramList.addParameter("@SummaryDateEnd", SqlDbType.VarChar, 20, dateEnd.ToDateTimeString());
            if (!string.IsNullOrEmpty(createBy))
            {
                condition = condition + " and CreateBy in(" + ToSafeIdList(createBy) + ")";
            }
            return QueryByCondition(condition, paramList, "ct.VisiteDate desc");

        }
        /// <summary>
        /// 根据人员有权限获取如果是销售总监及副总经理总经理可以查看该销售阶级下的所有销售人员的创建的，如果是经理，可以看所有他名下的小组跟该项目下的所有小组
        /// </summary>
        /// <param name="precinctID"></param>
        /// <param name="summaryDate"></param>
        /// <param name="dateType"></param>
        /// <returns></returns>
        public DataTable QueryAll(long precinctID, DateTime summaryDate, int dateType, string createBy)
        {
            // Covers tracks received by consultants in any sales group the current user is linked
            // to in this project, plus tracks the user received directly; the current user comes
            // from SystemUsers.UserID.
            DateTime dateBegin = DateTime.Now;
            DateTime dateEnd = DateTime.Now;
            GetBeginEndData(out dateBegin, out dateEnd, dateType, summaryDate);
            string condition = " and ct.PrecinctID=@PrecinctID and (ct.ReceptionUserID in(SELECT ConsultantID FROM dbo.Sales_SalesGroup2Consultant WHERE SalesGroupID in(select SalesGroupID from  Sales_SalesGroup2User where PrecinctID = @PrecinctID and UserID=@UserID)) or ReceptionUserID=@UserID) and ct.VisiteDate>=@SummaryDateBegin and ct.VisiteDate<=@SummaryDateEnd and TackState=1";
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@PrecinctID", SqlDbType.BigInt, 0, precinctID);
            paramList.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            paramList.addParameter("@SummaryDateBegin", SqlDbType.VarChar, 20, dateBegin.ToDateTimeString());
            paramList.addParameter("@SummaryDateEnd", SqlDbType.VarChar, 20, dateEnd.ToDateTimeString());
            if (!string.IsNullOrEmpty(createBy))
            {
                condition = condition + " and CreateBy in(" + ToSafeIdList(createBy) + ")";
            }
            return QueryByCondition(condition, paramList, "ct.VisiteDate desc");

        }

        /// <summary>
        /// 是否修改过来访方式
        /// </summary>
        /// <param name="clueid"></param>
        /// <returns></returns>
        public bool HasVisiteWayChanged(long clueid)
        {
            // The query returns one row when at least one track of the clue has VistWayHasChanged
            // set to 1 and no rows otherwise, so the row count is the answer.
            var sql = "SELECT 1 WHERE EXISTS (SELECT 1 FROM dbo.Sales_CustomerTrack with(nolock) WHERE ClueID=@ClueID AND VistWayHasChanged=1)";
            var param = new ParameterList();
            param.addParameter("@ClueID", SqlDbType.BigInt, 8, clueid);
            var result = new DataTable();
            DataSource.Query(sql, param, result);
            return result.Rows.Count > 0;
        }


        /// <param name="ClueID"></param>
        /// <param name="PageIndex"></param>
        /// <param name="PageSize"></param>
        /// <param name="UserID">查找人的UserID</param>
        /// <returns></returns>
        public DataTable MobileCustomerTrackQuery(long ClueID, int PageIndex, int PageSize, long UserID)
        {
            // Paging is done by Sales_CustomerTrack_MobileQuery; the page index and size are
            // passed through as they are.
            var paramList = new ParameterList();
            paramList.addParameter("@ClueID", SqlDbType.BigInt, 0, ClueID);
            paramList.addParameter("@PageIndex", SqlDbType.Int, 0, PublicFuction.CNullToInt(PageIndex));
            paramList.addParameter("@PageSize", SqlDbType.Int, 0, PublicFuction.CNullToInt(PageSize));
            paramList.addParameter("@UserID", SqlDbType.BigInt, 0, UserID);
            var result = new DataTable();
            var returncode=DataSource.RunProc("Sales_CustomerTrack_MobileQuery", paramList, result);
            // A negative code means the procedure failed; its first cell, if any, is used as the
            // exception message, and the message is empty when no row came back.
            if (returncode.Code<0)
            {
                string mes = string.Empty;
                if (result != null && result.Rows.Count > 0)
                {
                    mes = PublicFuction.CNullToStr(result.Rows[0][0]);
                }
                throw new Exception(mes);
            }
            // On success the caller gets the procedure's rows without phone decryption, unlike the
            // other track reads.
            return result;
        }
    }
}
