/*
 * Records follow-ups and customer feedback for a service record in SR_Services_FollowAndFeedback,
 * and keeps the summary columns on the matching SR_Services row in step. Save and FollowFeedBack
 * insert through Add when the entity's ID is 0; otherwise each runs its own update batch. Add
 * inserts the row, raises the service's follow count and last-follow fields, returns the new ID
 * and sends a follow message. Save also makes sure the entity has a file ID before either path
 * runs. The remaining methods read follow history for a service, a single record, a
 * stored-procedure variant and agent companies matching typed input.
 */
using System;
using System.Collections.Generic;
using System.Data;
using COSystemLib;
using COSystemLib.Base;
 
namespace ServiceLib
{
    /// <summary>
    /// 服务跟进
    /// </summary>
    public class Follow:COSystemLib.BusinessBase
    {
        /// <summary>
        /// Binds the business base to the follow-and-feedback table.
        /// </summary>
        public Follow():base("SR_Services_FollowAndFeedback")
        {

        }

        /// <summary>
        /// 保存跟进数据
        /// </summary>
        public ReturnCode Save(ref Entity.FollowAndFeedback e)
        {
            // A FileID of 0 means none yet; the new ID is written back through the ref entity, so
            // the caller sees it.
            if (e.FileID == 0){
                e.FileID = new COSystemLib.Ado.SystemFile().getFileId();
            }
            // Runs on every Save, new or existing, with the tag "ServiceFollow".
            new ServiceLib.Mobile.Service().SetFileID(e.FileID,"ServiceFollow");

            ReturnCode r = new ReturnCode();
            long ID = 0;

            if (e.ID == 0)
            {
                r = Add(e, ref ID);
                // If Add's query returned no row, ID stays 0 and the entity still looks new.
                e.ID = ID;
            }
            else
            {
                // The second statement refreshes the service's last-follow fields and clears
                // IsFollowDelay only when some service has this record as its LastFollowID.
                // Editing an older follow therefore leaves the summary alone.
                string sql = @"
                Update SR_Services_FollowAndFeedback
                Set 
                FollowType=@FollowType,
                ProcessInfo=@ProcessInfo,
                UnFinishiReason=@UnFinishiReason,
                FinishiTime=@FinishiTime,
                LinkCustomerID=@LinkCustomerID,
                LinkCustomerName=@LinkCustomerName,
                LinkPhone=@LinkPhone,
                FollowUserID=@FollowUserID,
                FollowUserName=@FollowUserName,
                FollowTime=@FollowTime,
                TreatmentLink=@TreatmentLink,
                FileID=@FileID,
                PurveyCompanyID=@PurveyCompanyID
                Where ID=@ID

                IF Exists(Select 1 From SR_Services  WITH(NOLOCK) Where LastFollowID=@ID)
                Begin
                    Update SR_Services
                    Set 
                    LastFollowProcessInfo=@ProcessInfo,
                    LastFollowUserID=@FollowUserID,
                    LastFollowTime=@FollowTime ,
                    IsFollowDelay=0 
                    Where ID=@BusinessID
                End
                ";

                ParameterList para = new ParameterList();
                para.addParameter("@BusinessID", System.Data.SqlDbType.BigInt, 0, e.BusinessID);
                para.addParameter("@FollowType", System.Data.SqlDbType.BigInt, 0, e.FollowType);
                para.addParameter("@ProcessInfo", System.Data.SqlDbType.VarChar, 0, e.ProcessInfo);
                para.addParameter("@UnFinishiReason", System.Data.SqlDbType.VarChar, 0, e.UnFinishiReason);
                para.addParameter("@FinishiTime", System.Data.SqlDbType.DateTime, 0, e.FinishiTime);
                para.addParameter("@LinkCustomerID", System.Data.SqlDbType.VarChar, 0, e.LinkCustomerID);
                para.addParameter("@LinkCustomerName", System.Data.SqlDbType.VarChar, 0, e.LinkCustomerName);
                para.addParameter("@LinkPhone", System.Data.SqlDbType.VarChar, 0, e.LinkPhone);
                // A FollowUserID of 0 or less falls back to SystemUsers.UserID.
                para.addParameter("@FollowUserID", System.Data.SqlDbType.BigInt, 0, e.FollowUserID > 0 ? e.FollowUserID : COSystemLib.Ado.SystemUsers.UserID);
                // A null or empty follower name falls back to SystemUsers.UserName. Add passes the
                // name through without this fallback.
                para.addParameter("@FollowUserName", System.Data.SqlDbType.VarChar, 0, PublicFuction.CNullToStr(e.FollowUserName) == "" ? COSystemLib.Ado.SystemUsers.UserName : PublicFuction.CNullToStr(e.FollowUserName));
                para.addParameter("@FileID", System.Data.SqlDbType.BigInt, 0, e.FileID);
                para.addParameter("@FollowTime", System.Data.SqlDbType.DateTime, 0, e.FollowTime);
                para.addParameter("@ID", System.Data.SqlDbType.BigInt, 0, e.ID);
                para.addParameter("@TreatmentLink", System.Data.SqlDbType.VarChar, 20,e.TreatmentLink);
                para.addParameter("@PurveyCompanyID", System.Data.SqlDbType.VarChar, 20, e.PurveyCompanyID);
                r = COSystemLib.DataSource.Execute(sql, para);
            }
            return r;
        }

        /// <summary>
        /// With ID 0 this goes through Add, which writes only follow columns, so the feedback
        /// fields in e are stored only when updating an existing record.
        /// </summary>
        public ReturnCode FollowFeedBack(ref Entity.FollowAndFeedback e)
        {
            ReturnCode r = new ReturnCode();
            long ID = 0;

            if (e.ID == 0)
            {
                r = Add(e, ref ID);
                e.ID = ID;
            }
            else
            {
                // Column references on the right of an UPDATE's SET see pre-update values.
                // @IsFeedBack therefore holds the old flag and @BusinessID is taken from the row,
                // not from e. The first feedback on a record (flag NULL or 0) raises FeedBackCount
                // by 1; later edits leave the count unchanged and only refresh the last-feedback
                // fields. If @ID matches no row, @BusinessID stays NULL and the service update
                // matches nothing.
                string sql = @"
Declare 
    @IsFeedBack int,
    @BusinessID bigint
Update SR_Services_FollowAndFeedback
Set 
FeedBackContent=@FeedBackContent,
FBCustomerID=@FBCustomerID,
FBCustomerName=@FBCustomerName,
FBPhone=@FBPhone,
FBUserID=@FBUserID,
FBUserName=@FBUserName,
FBTime=@FBTime,
TreatmentLink=@TreatmentLink,
@IsFeedBack=IsFeedBack,
@BusinessID=BusinessID,
IsFeedBack=1,
PurveyCompanyID=@PurveyCompanyID
Where ID=@ID


Update SR_Services
Set 
FeedBackCount=Case When IsNull(@IsFeedBack,0)=0 Then IsNull(FeedBackCount,0)+1 Else FeedBackCount End,
LastFeedBackContent=@FeedBackContent,
LastFeedBackUserID=@FBUserID,
LastFeedBackUserName=@FBUserName,
LastFeedBackTime=@FBTime,
LastFeedBackID=@ID

Where ID=@BusinessID


";

                ParameterList para = new ParameterList();
                para.addParameter("@FeedBackContent", System.Data.SqlDbType.VarChar, 0, e.FeedBackContent);
                para.addParameter("@FBCustomerID", System.Data.SqlDbType.VarChar, 0, e.FBCustomerID);
                para.addParameter("@FBCustomerName", System.Data.SqlDbType.VarChar, 0, e.FBCustomerName);
                para.addParameter("@FBPhone", System.Data.SqlDbType.VarChar, 0, e.FBPhone);
                para.addParameter("@FBUserID", System.Data.SqlDbType.BigInt, 0, e.FBUserID);
                para.addParameter("@FBUserName", System.Data.SqlDbType.VarChar, 0, e.FBUserName);
                para.addParameter("@FBTime", System.Data.SqlDbType.DateTime, 0, e.FBTime);
                para.addParameter("@ID", System.Data.SqlDbType.BigInt, 0, e.ID);
                para.addParameter("@TreatmentLink", System.Data.SqlDbType.VarChar, 20, e.TreatmentLink);
                para.addParameter("@PurveyCompanyID", System.Data.SqlDbType.VarChar, 20, e.PurveyCompanyID);
                r = COSystemLib.DataSource.Execute(sql, para);
            }
            return r;
        }

        public ReturnCode Add(Entity.FollowAndFeedback e, ref long ID)
        {
            ParameterList para = new ParameterList();
            para.addParameter("@BusinessID", System.Data.SqlDbType.BigInt, 0, e.BusinessID);
            para.addParameter("@FollowType", System.Data.SqlDbType.BigInt, 0, e.FollowType);
            para.addParameter("@ProcessInfo", System.Data.SqlDbType.VarChar, 0, e.ProcessInfo);
            para.addParameter("@UnFinishiReason", System.Data.SqlDbType.VarChar, 0, e.UnFinishiReason);
            para.addParameter("@FinishiTime", System.Data.SqlDbType.DateTime, 0, e.FinishiTime);
            para.addParameter("@LinkCustomerID", System.Data.SqlDbType.VarChar, 0, e.LinkCustomerID);
            para.addParameter("@LinkCustomerName", System.Data.SqlDbType.VarChar, 0, e.LinkCustomerName);
            para.addParameter("@LinkPhone", System.Data.SqlDbType.VarChar, 0, e.LinkPhone);
            // The same user-ID fallback as in Save's update path.
            para.addParameter("@FollowUserID", System.Data.SqlDbType.BigInt, 0, e.FollowUserID > 0 ? e.FollowUserID : COSystemLib.Ado.SystemUsers.UserID);
            para.addParameter("@FollowUserName", System.Data.SqlDbType.VarChar, 0, e.FollowUserName);
            para.addParameter("@FollowTime", System.Data.SqlDbType.DateTime, 0, e.FollowTime);
            para.addParameter("@FileID", System.Data.SqlDbType.BigInt, 0, e.FileID);

            para.addParameter("@TreatmentLink", System.Data.SqlDbType.VarChar, 20, e.TreatmentLink);
            para.addParameter("@PurveyCompanyID", System.Data.SqlDbType.VarChar, 20, e.PurveyCompanyID);

            string sql = @"
Declare @FollowID bigint
Insert Into SR_Services_FollowAndFeedback(
BusinessID,FollowType,ProcessInfo,UnFinishiReason,FinishiTime,
LinkCustomerID,LinkCustomerName,LinkPhone,FollowUserID,FollowUserName,
FollowTime,FileID,TreatmentLink,PurveyCompanyID
)
values
(
@BusinessID,@FollowType,@ProcessInfo,@UnFinishiReason,@FinishiTime,
@LinkCustomerID,@LinkCustomerName,@LinkPhone,@FollowUserID,@FollowUserName,
@FollowTime,@FileID,@TreatmentLink,@PurveyCompanyID
)
Select @FollowID=SCOPE_IDENTITY()

Update SR_Services
Set 
FollowCount=IsNull(FollowCount,0)+1,
LastFollowProcessInfo=@ProcessInfo,
LastFollowUserID=@FollowUserID,
LastFollowUserName=@FollowUserName,
LastFollowTime=@FollowTime,
LastFollowID=@FollowID,
IsFollowDelay=0
Where ID=@BusinessID

Select @FollowID As ID

exec Service_UpdateReplyOvertimeMinute @BusinessID=@BusinessID


";
            DataTable dt = new DataTable();
            ReturnCode r= COSystemLib.DataSource.Query(sql, para, dt);



            // ID is set, and the message sent, only when the batch returned a row. Inside Add, e
            // still carries its incoming ID, because callers write the new ID back only after Add
            // returns.
            if (dt.Rows.Count > 0){
                ID = PublicFuction.CNullToInt64(dt.Rows[0]["ID"]);

                //保存成功发送提示消息
                ServiceRemind remindserver = new ServiceRemind();
                remindserver.SendFollowMessage(e);    

            }

            return r;
        }

        /// <summary>
        /// 获取服务跟进记录
        /// </summary>
        public System.Data.DataTable GetFollow(long BusinessID)
        {
            // Returns every record for the service in ID order. FollowType 1 is given one label
            // and any other value a second label. UnFinishiReason is resolved to a name through
            // System_ParamValue under a fixed parameter type, and user names come from
            // System_Users joins.
            string sql = @"
Select 
A.*,
P.ParamValueName As UnFinishiReasonName,
Case When A.FollowType=1 Then '预约超时跟进'
Else '一般跟进' End As FollowTypeName,
U.UserName As FollowUserName,
U1.UserName As FBUserName

From SR_Services_FollowAndFeedback A WITH(NOLOCK) 
Left Join System_ParamValue P  WITH(NOLOCK) On P.ParamTypeID='60204003' And P.ParamValue=A.UnFinishiReason
Left Join System_Users U  WITH(NOLOCK) On A.FollowUserID=U.UserID
Left Join System_Users U1  WITH(NOLOCK) On A.FBUserID=U1.UserID
Where A.BusinessID=@BusinessID
Order By A.ID
";
            ParameterList para = new ParameterList();
            para.addParameter("@BusinessID",System.Data.SqlDbType.BigInt,0,BusinessID);
            System.Data.DataTable dt = new System.Data.DataTable();
            COSystemLib.DataSource.Query(sql, para, dt);
            return dt;
        }

        public System.Data.DataTable GetFlolowYGC(long BusinessID)
        {           
            ParameterList para = new ParameterList();
            para.addParameter("@BusinessID", System.Data.SqlDbType.BigInt, 0, BusinessID);
            System.Data.DataTable dt = new System.Data.DataTable();
            // Runs GetFollowAndFeedbackYGC with the service ID and returns its result set as-is.
            COSystemLib.DataSource.RunProc("GetFollowAndFeedbackYGC", para, dt);
            return dt;
        }



        /// <summary>
        /// 获取服务跟进记录
        /// </summary>
        public System.Data.DataTable GetFollowByID(long ID)
        {
            // Reads one record by its ID, with both user names and the agent company name from
            // CRM_PurveyCompany.
            string sql = @"
Select 
A.*,
U.UserName As FollowUserName,
U1.UserName As FBUserName,
c.CompanyName PurveyCompanyName
From SR_Services_FollowAndFeedback A WITH(NOLOCK) 
Left Join System_Users U  WITH(NOLOCK) On A.FollowUserID=U.UserID
Left Join System_Users U1  WITH(NOLOCK) On A.FBUserID=U1.UserID
left join CRM_PurveyCompany c WITH(NOLOCK) on a.PurveyCompanyID=c.ID 
Where A.ID=@ID

";
            ParameterList para = new ParameterList();
            para.addParameter("@ID", System.Data.SqlDbType.BigInt, 0, ID);
            System.Data.DataTable dt = new System.Data.DataTable();
            COSystemLib.DataSource.Query(sql, para, dt);
            return dt;
        }

        /// <summary>
        /// 根据搜索模糊搜索代理商名称
        /// </summary>
        public List<Entity.FollowPurveyCompany> GetPurveyCompanyByName(string HelpInput,long UserID)
        {
            ParameterList para = new ParameterList();
            // The typed text goes to SR_GetPureyListByInput as NVarChar(200), together with the
            // user ID.
            para.addParameter("@HelpInput", System.Data.SqlDbType.NVarChar, 200,HelpInput);
            para.addParameter("@UserId", System.Data.SqlDbType.BigInt, 8, UserID);
            DataTable dt=new DataTable();
            COSystemLib.DataSource.RunProc("SR_GetPureyListByInput", para, dt);
            List<Entity.FollowPurveyCompany> listentity = new List<Entity.FollowPurveyCompany>();
            // Each row's ID and CompanyName map to one entity; no rows gives an empty list, not
            // null.
            if (dt != null && dt.Rows.Count > 0)
            {
                Entity.FollowPurveyCompany entity;
                foreach (DataRow row in dt.Rows)
                {
                    entity = new Entity.FollowPurveyCompany();
                    entity.PurveyCompanyID = PublicFuction.CNullToInt64(row["ID"]);
                    entity.PurveyCompanyName = PublicFuction.CNullToStr(row["CompanyName"]);
                    listentity.Add(entity);
                }
            }
            return listentity;
        }


    }
}
