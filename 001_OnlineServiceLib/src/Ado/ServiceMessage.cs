using System;
using COSystemLib.Base;
using System.Data.SqlClient;
using System.Data;
using COSystemLib.Ado;
using OnlineServiceLib.GlobalVar;
using COSystemLib;
namespace OnlineServiceLib.Ado
{
    public class ServiceMessage : NSDAOBase
    {
        #region 构造函数

        public ServiceMessage()
        {
            TableName = "Service_Message";
        }

        #endregion

        #region 方法

        /// <summary>
        /// 取得未读消息数
        /// </summary>
        /// <param name="customerID"></param>
        /// <returns></returns>
        public int GetCountByUser(long customerID, int companyID)
        {
            string sql = "select count(*) as MessageCount from Service_Message a where  a.ReceiveUserID = @CustomerID and  ReceiveCompanyID = @CompanyID and IsReaded=0 and IsDeleted=0";

            ParameterList pl = new ParameterList();
            pl.addParameter("@CustomerID", SqlDbType.Int, 0, customerID);
            pl.addParameter("@CompanyID", SqlDbType.Int, 0, companyID);
            DataTable table = new DataTable();
            DataSource.Query(sql, pl, table);
            return PublicFuction.CNullToInt(table.Rows[0]["MessageCount"]);

        }

        /// <summary>
        /// 生成系统消息
        /// </summary>
        /// <param name="questID"></param>
        /// <param name="replyID"></param>
        /// <param name="opType"></param>
        /// <param name="opUserID"></param>
        /// <param name="opCompanyID"></param>
        /// <returns></returns>
        public ReturnCode CreateMessage(long questID, long replyID, int opType, long opUserID, long opCompanyID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@QuestID", System.Data.SqlDbType.BigInt, 0, questID);
            pl.addParameter("@ReplyID", System.Data.SqlDbType.BigInt, 0, replyID);
            pl.addParameter("@OpType", System.Data.SqlDbType.Int, 0, opType);
            pl.addParameter("@OpUserID", System.Data.SqlDbType.BigInt, 0, opUserID);
            pl.addParameter("@OpCompanyID", System.Data.SqlDbType.BigInt, 0, opCompanyID);
            ReturnCode rc = DataSource.RunProc("Serivce_Message_Add", pl);
            return rc;
        }

        public NSList<ServiceMessageEntity> QueryByUser(long userID, long companyID, int pageSize, int beginIndex)
        {
            string sql = "select top (@PageSize) m.*,u1.UserName as CreateUserName,u2.UserName as ReceiveUserName from Service_Message m left join System_Users u1 on m.CreateUserID = u1.ID left join System_Users u2 on m.ReceiveUserID = u2.UserID and m.ReceiveCompanyID = u2.CompanyID where m.ReceiveUserID = @ReceiveUserID and m.ReceiveCompanyID=@ReceiveCompanyID and m.ID not in (select  top (@BeginIndex) ID from Service_Message m1 where m1.ReceiveUserID = @ReceiveUserID and m1.ReceiveCompanyID=@ReceiveCompanyID  order by m1.IsReaded,m1.CreateTime desc ) order by m.IsReaded,m.CreateTime desc";
            ParameterList pl = new ParameterList();
            pl.addParameter("@ReceiveUserID", SqlDbType.BigInt, 0, userID);
            pl.addParameter("@ReceiveCompanyID", SqlDbType.BigInt, 0, companyID);
            pl.addParameter("@PageSize", SqlDbType.Int, 0, pageSize);
            pl.addParameter("@BeginIndex", SqlDbType.Int, 0, beginIndex);
            DataTable table = new DataTable();
            DataSource.Query(sql, pl, table);
            return new NSList<ServiceMessageEntity>(table);
        }
        /// <summary>
        /// 阅读标题
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public ReturnCode ReadMessage(long id, ReadState state)
        {
            string sql = "update Service_Message set IsReaded=@IsReaded where ID = @ID";
            ParameterList pl = new ParameterList();
            pl.addParameter("@IsReaded", SqlDbType.Int, 0, state);
            pl.addParameter("@ID", SqlDbType.BigInt, 0, id);
            ReturnCode rc = DataSource.Execute(sql, pl);
            return rc;
        }


        public ReturnCode DeleteAll(long userID)
        {
            string sql = "delete " + TableName + " where ReceiveUserID=@UserID";
            ParameterList pl = new ParameterList();
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, userID);
            return DataSource.Execute(sql, pl);
        }

        internal ReturnCode DeleteByNews(long newId)
        {
            string sql = "delete " + TableName + " where QuestID=@BusinessID and MessageType = @MessageType";
            ParameterList pl = new ParameterList();
            pl.addParameter("@BusinessID", SqlDbType.BigInt, 0, newId);
            pl.addParameter("@MessageType", SqlDbType.Int, 0, MessageType.News);
            return DataSource.Execute(sql, pl);
        }

        #endregion
    }

    public class ServiceMessageEntity : NSEntityBase
    {
        private long _questID;
        private DateTime _createTime;
        private long _createUserID;
        private long _createCompanyID;
        private long _receiveUserID;
        private long _receiveCompanyID;
        private int _isReaded;
        private int _messageType;
        private string _messageContent;
        private int _isDeleted;
        /// <summary>
        /// 发送人
        /// </summary>
        public string CreateUserName
        {
            get { return _createUserName; }
            set { _createUserName = value; }
        }

        public int IsDeleted
        {
            get { return _isDeleted; }
            set { _isDeleted = value; }
        }
        /// <summary>
        /// 消息内容
        /// </summary>
        public string MessageContent
        {
            get { return _messageContent; }
            set { _messageContent = value; }
        }
        /// <summary>
        /// 问题提交类型
        /// </summary>
        public int MessageType
        {
            get { return _messageType; }
            set { _messageType = value; }
        }
        /// <summary>
        /// 是否阅读
        /// </summary>
        public int IsReaded
        {
            get { return _isReaded; }
            set { _isReaded = value; }
        }
        /// <summary>
        /// 发送给
        /// </summary>
        public long ReceiveUserID
        {
            get { return _receiveUserID; }
            set { _receiveUserID = value; }
        }
        private string _createUserName;
        /// <summary>
        /// 发送人ID
        /// </summary>
        public long CreateUserID
        {
            get { return _createUserID; }
            set { _createUserID = value; }
        }

        /// <summary>
        /// 发送时间
        /// </summary>
        public DateTime CreateTime
        {
            get { return _createTime; }
            set { _createTime = value; }
        }
        /// <summary>
        /// 问题ID
        /// </summary>
        public long QuestID
        {
            get { return _questID; }
            set { _questID = value; }
        }

        /// <summary>
        /// 发送人企业ID
        /// </summary>
        public long CreateCompanyID
        {
            get { return _createCompanyID; }
            set { _createCompanyID = value; }
        }

        /// <summary>
        /// 接收人企业ID
        /// </summary>
        public long ReceiveCompanyID
        {
            get { return _receiveCompanyID; }
            set { _receiveCompanyID = value; }
        }

        public string ReceiveUserName
        {
            get { return _receiveUserName; }
            set { _receiveUserName = value; }
        }
        public string MessageRemark
        {
            get
            {
                return _messageRemark;
            }
            set
            {
                _messageRemark = value;
            }
        }
        private string _receiveUserName;
        private string _messageRemark;
    }
}
