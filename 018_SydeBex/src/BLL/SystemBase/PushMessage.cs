/*
 * Manages app push messages kept in System_MobileMsgPush and the per-device rows in
 * System_MobileTokenKey. A device is found either by a UserIDMac key, built as the user ID, an
 * underscore and the device Mac, or by PushClientID together with UserID. Queries run as SQL text
 * or stored procedures through DataSource. One SendMessage overload inserts directly for the
 * current user's devices; the other hands an account to a procedure. PushMessageEntity carries the
 * fields for the direct insert and stamps PushDate when constructed.
 */
using System;
using System.Linq;
using System.Data.SqlClient;
using COSystemLib;
using COSystemLib.Base;
using COSystemLib.Ado;
using SydeBex.Entity.System;
using System.Data;

namespace SydeBex.BLL.SystemBase
{
    /// <summary>
    /// 用户消息处理
    /// </summary>
    public class PushMessage
    {
        private string _PushClientID;

        /// <summary>
        /// 推送定位
        /// </summary>
        public string PushClientID
        {
            get { return _PushClientID; }
            set { _PushClientID = value; }
        }

        private string _Mac;

        /// <summary>
        /// Mac设备编号
        /// </summary>
        public string Mac
        {
            get { return _Mac; }
            set { _Mac = value; }
        }

        private int _UserID;

        /// <summary>
        /// 用户ID
        /// </summary>
        public int UserID
        {
            get { return _UserID; }
            set { _UserID = value; }
        }

        /// <summary>
        /// 全部设置已读
        /// </summary>
        /// <returns></returns>
        public ReturnCode ReadAllPushMessage()
        {

            // Two statements run in one batch: the device's BadgeCount is reset to 0 and every
            // message for that client and user is marked read. Both rely on PushClientID and
            // UserID having been set on this object first.
            string sql = @"update System_MobileTokenKey set BadgeCount=0 where PushClientID=@PushClientID and UserID=@UserID
                update System_MobileMsgPush set IsRead = 1 where PushClientID=@PushClientID and UserID=@UserID
            ";

            ParameterList param = new ParameterList();
            param.addParameter("@PushClientID", SqlDbType.VarChar, 500, PushClientID);
            param.addParameter("@UserID", SqlDbType.BigInt, 8, UserID);

            ReturnCode rt = DataSource.Execute(sql, param);
            return rt;
        }

        /// <summary>
        /// 搜索系统消息
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="o"></param>
        /// <returns></returns>
        public NSList<PushMsgE> Query(long UserID, PushMsgQueryE o)
        {
            ParameterList param = new ParameterList();
            // The UserID argument hides the UserID property, so the value passed in is the one
            // sent, not the property.
            param.addParameter("@UserID", SqlDbType.BigInt, 8, UserID);
            param.addParameter("@Mac", SqlDbType.VarChar, 508, o.Mac);
            param.addParameter("@PageSize", SqlDbType.Int, 8, o.PageSize);
            param.addParameter("@PageIndex", SqlDbType.Int, 8, o.PageIndex);
            param.addParameter("@OrderBy", SqlDbType.Int, 8, o.OrderBy);
            param.addParameter("@IsRead", SqlDbType.VarChar, 20, o.IsRead);
            param.addParameter("@BusinessKind", SqlDbType.VarChar, 100, o.BusinessKind);
            DataSet ds = new DataSet();
            ReturnCode rc = COSystemLib.DataSource.RunProc("System_MobilePushMsg_Query", param, ds);

            // The procedure is expected to return the page in table 0 and the total count in table
            // 1. Any other table count makes this method return null instead of a list.
            // RecodeCount is the first cell of table 1, so that table must have at least one row.
            if (ds.Tables.Count == 2)
            {
                return new NSList<PushMsgE>(ds.Tables[0])
                {
                    RecodeCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0])
                };
            }
            return null;
        }

        /// <summary>
        /// 通过Mac获取未读消息数
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="Mac"></param>
        /// <returns></returns>
        public int GetUnReadCount(long UserID, string Mac)
        {
            // The batch first looks up the device's PushClientID from its UserIDMac key, then
            // counts unread messages for that client and user. If no device matches, @PushClientID
            // stays NULL, the equality test matches no row, and the count is 0.
            string sql = @"
            declare @PushClientID varchar(500)
            select @PushClientID = PushClientID from System_MobileTokenKey WITH(NOLOCK) where UserIDMac=@UserIDMac
            select Count(1)
	        from System_MobileMsgPush a WITH(NOLOCK) 
	        where a.PushClientID=@PushClientID and a.UserID=" + UserID + " and IsRead=0 ";
            ParameterList param = new ParameterList();
            // The key is the user ID, an underscore, then Mac; user 42 with Mac AB12 gives
            // 42_AB12.
            param.addParameter("@UserIDMac", SqlDbType.VarChar, 500, UserID + "_" + Mac);
            DataTable dt = new DataTable();
            DataSource.Query(sql, param, dt);
            if (dt.Rows.Count > 0)
            {
                return PublicFuction.CNullToInt(dt.Rows[0][0]);
            }
            return 0;
        }

        /// <summary>
        /// 设置消息为已读
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public ReturnCode SetPushMsgRead(long id, long userID, string Mac)
        {
            SystemMobileMsgPush ado = new SystemMobileMsgPush();
            return ado.SetPushMsgRead(id, userID);
        }

        /// <summary>
        /// 设置为是否接受推送消息
        /// </summary>
        /// <param name="IsReceivePush"></param>
        /// <param name="userID"></param>
        /// <param name="Mac"></param>
        /// <returns></returns>
        public ReturnCode SetIsReceivePush(int IsReceivePush, long userID, string Mac)
        {
            // IsReceivePush is written into the SQL as a number and sets the flag on the device
            // found by the same user-underscore-Mac key as GetUnReadCount.
            // SendMessage(PushMessageEntity) inserts only for devices where this flag is 1.
            string sql = "update System_MobileTokenKey set IsReceivePush=" + IsReceivePush + " where UserIDMac=@UserIDMac";
            ParameterList param = new ParameterList();
            param.addParameter("@UserIDMac", SqlDbType.VarChar, 500, userID + "_" + Mac);
            return DataSource.Execute(sql, param);
        }

        /// <summary>
        /// 发户推送消息
        /// </summary>
        /// <param name="account"></param>
        /// <param name="msgTitle"></param>
        /// <param name="msgText"></param>
        /// <returns></returns>
        public ReturnCode AddByAccount(string account, string msgTitle, string msgText)
        {
            ParameterList param = new ParameterList();
            // Title, Content and Account go to System_MobileMsgPush_AddByAccount with declared
            // sizes 20, 500 and 20. The procedure's ReturnCode is passed back as is.
            param.addParameter("@Title", SqlDbType.NVarChar, 20, msgTitle);
            param.addParameter("@Content", SqlDbType.NVarChar, 500, msgText);
            param.addParameter("@Account", SqlDbType.NVarChar, 20, account);
            ReturnCode rc = DataSource.RunProc("System_MobileMsgPush_AddByAccount", param);

            return rc;
        }

        /// <summary>
        /// 业主消息推送（隐方法，调用者在业主)
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        public ReturnCode SendMessage(PushMessageEntity entity)
        {
            #region MyRegion
            // Inserts one message per device of the user that accepts push. The UserID column is
            // always the device's user, and Title fills both Ticker and Title.
            string sql = @"
INSERT INTO dbo.System_MobileMsgPush (PushKind,UserID,Ticker,Title,Text,PushClientID,BusinessKind,BusinessID,PushDate)
SELECT @PushKind,a.UserID,@Title,@Title,@Content,PushClientID,@BusinessKind,@BusinessID,@PushDate
FROM System_MobileTokenKey a WHERE a.UserID = @UserID AND IsReceivePush = 1";
            #endregion

            ParameterList param = new ParameterList();
            param.addParameter("@PushKind", SqlDbType.Int, 1, entity.PushKind);
            param.addParameter("@Title", SqlDbType.NVarChar, 20, entity.Title);
            param.addParameter("@Content", SqlDbType.NVarChar, 500, entity.Content);
            param.addParameter("@BusinessKind", SqlDbType.NVarChar, 500, entity.BusinessKind);
            param.addParameter("@BusinessID", SqlDbType.NVarChar, 500, entity.BusinessID);
            param.addParameter("@PushDate", SqlDbType.NVarChar, 500, entity.PushDate);
            // The receiving user comes from SystemUsers.UserID, because PushMessageEntity has no
            // user field. All message fields come from the entity, and Title is bound once but
            // fills two columns.
            param.addParameter("@UserID", SqlDbType.BigInt, 8, SystemUsers.UserID);
            ReturnCode rc = DataSource.Execute(sql, param);
            return rc;
        }

        /// <summary>
        /// 根据账号发送消息
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        public ReturnCode SendMessage(PushMsgE_Send entity)
        {
            ParameterList p = new ParameterList();

            // @ErrMsg must stay the first parameter, because getParameter(0) below reads the
            // procedure's message from it.
            p.addParameter("@ErrMsg", SqlDbType.NVarChar, 50);
            p.addParameter("@PushKind", SqlDbType.Int, 8, entity.PushKind);
            p.addParameter("@Account", SqlDbType.NVarChar, 20, entity.Account);
            p.addParameter("@AccountKind", SqlDbType.Int, 8, entity.AccountKind);
            p.addParameter("@Title", SqlDbType.NVarChar, 200, entity.Title);
            p.addParameter("@Text", SqlDbType.NVarChar, 2000, entity.Text);
            p.addParameter("@BusinessUrl", SqlDbType.NVarChar, 500, entity.BusinessUrl);
            p.addParameter("@BusinessID", SqlDbType.BigInt, 500, entity.BusinessID);
            p.addParameter("@BusinessKind", SqlDbType.Int, 500, entity.BusinessKind);
            p.addParameter("@FromUserID", SqlDbType.BigInt, 8, entity.FromUserID);

            ReturnCode rc = DataSource.RunProc("System_MobileMsgPush_Send", p);

            // Same rule as the location save: at -9010 or lower the Summary becomes the @ErrMsg
            // text; higher codes keep the Summary RunProc set.
            if (rc.Code <= -9010)
            {
                rc.Summary = p.getParameter(0).Value.ToString();
            }
            return rc;
        }

    }

    /// <summary>
    /// app推送消息实体
    /// </summary>
    public class PushMessageEntity
    {
        /// <summary>
        /// 构造方法
        /// </summary>
        public PushMessageEntity()
        {
            // PushDate defaults to the local time at construction, so a message sent without
            // setting it is dated when the entity was created, not when it is sent.
            PushDate = DateTime.Now;
        }


        private int _PushKind;

        /// <summary>
        /// 推送消息，通知
        /// </summary>
        public int PushKind
        {
            get { return _PushKind; }
            set { _PushKind = value; }
        }

        private string _Title;

        /// <summary>
        /// 消息标题
        /// </summary>
        public string Title
        {
            get { return _Title; }
            set { _Title = value; }
        }

        private string _Content;

        /// <summary>
        /// 推送消息内容
        /// </summary>
        public string Content
        {
            get { return _Content; }
            set { _Content = value; }
        }

        private int _BusinessKind;

        /// <summary>
        /// 相关业务单据
        /// </summary>
        public int BusinessKind
        {
            get { return _BusinessKind; }
            set { _BusinessKind = value; }
        }

        private int _BusinessID;


        /// <summary>
        /// 相关业务单据ID
        /// </summary>
        public int BusinessID
        {
            get { return _BusinessID; }
            set { _BusinessID = value; }
        }

        private DateTime _PushDate;

        /// <summary>
        /// 推送时间
        /// </summary>
        public DateTime PushDate
        {
            get { return _PushDate; }
            set { _PushDate = value; }
        }
    }
}
