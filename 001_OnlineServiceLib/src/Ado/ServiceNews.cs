/*
 * Reads and maintains announcements in Service_News. Query returns the announcements one company
 * may see, where CanViewCustomers is '-1' for everyone or a comma-separated list of company IDs,
 * and NSList can slice the result into a range. Add and Edit go through stored procedures. Delete
 * checks the caller's role, removes the row, and then removes related messages through
 * ServiceMessage. ServiceNewsEntity carries one announcement, with ShortTitle and
 * CanViewCustomerList derived lazily and cached.
 */
using System;
using System.Collections.Generic;
using COSystemLib.Base;
using COSystemLib.Ado;
using System.Data;
using System.Data.SqlClient;
using OnlineServiceLib.GlobalVar;
using COSystemLib;
namespace OnlineServiceLib.Ado
{
    public class ServiceNews : NSDAOBase
    {
        public ServiceNews()
        {
            TableName = "Service_News";
        }

        /// <summary>
        /// 根据用户取得最后5条公告
        /// </summary>
        /// <param name="uc"></param>
        /// <returns></returns>
        public NSList<ServiceNewsEntity> QueryLastest(UserContext uc)
        {
            // Passes the user's CompanyId with beginIndex 1 and endIndex 5, so NSList returns a
            // slice of the ordered result.
            return Query(uc.CompanyId,1,5);
        }


        public NSList<ServiceNewsEntity> Query(int companyID)
        {
            // An endIndex of 0 makes the ranged Query return all rows unsliced.
            return Query(companyID, 0, 0);
        }
        /// <summary>
        /// 查询公告
        /// </summary>
        /// <param name="companyID"></param>
        /// <returns></returns>
        public NSList<ServiceNewsEntity> Query(int companyID, int beginIndex, int endIndex)
        {
            RoleType roleType = Utility.GetCurrRoleType();
            // A row is visible when CanViewCustomers is '-1', when it contains the ID wrapped in
            // commas, or always for company ID 0. ID 12 searches for ',12,', so the stored list
            // must start and end with commas: ',5,12,' matches but '12' alone does not. Unexpired
            // rows sort first by ClosingDate, then rows without a ClosingDate, then expired ones,
            // with newer UpdateDateTime first inside each group.
            string sql =
                 @" SELECT * FROM Service_News 
                 WHERE CanViewCustomers='-1' 
                        OR @CompanyID=0
                        OR (CanViewCustomers<>'-1' 
                            AND CHARINDEX(','+CONVERT(VARCHAR,@CompanyID)+',',CanViewCustomers)>0)
                            order by case when isnull(ClosingDate,'')='' then 1 when ClosingDate>=CONVERT(varchar(20), GETDATE(),23) then 0 else 2 end ,CASE WHEN ClosingDate>=CONVERT(VARCHAR(20), GETDATE(),23) THEN ClosingDate ELSE '1' END,UpdateDateTime desc ";//过期不显示公告又在公告中倒数显示
            ParameterList pl = new ParameterList();
            pl.addParameter("@CompanyID", SqlDbType.Int, 0, companyID);
            DataTable dt = new DataTable();
            DataSource.Query(sql, pl, dt);
            // An endIndex above zero picks the ranged NSList constructor; zero or less keeps every
            // row.
            if (endIndex > 0)
            {
                return new NSList<ServiceNewsEntity>(dt, beginIndex, endIndex);
            }
            else
                return new NSList<ServiceNewsEntity>(dt);
        }

        /// <summary>
        /// 新增公告
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        public ReturnCode Add(ServiceNewsEntity entity, UserContext userContext)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@Title", SqlDbType.NVarChar, 256, entity.Title);
            // Content's size is its length plus one, so Content must be set before Add is called.
            // An empty CanViewCustomers is stored as '-1', which Query treats as visible to every
            // company.
            pl.addParameter("@Content", SqlDbType.NVarChar, entity.Content.Length + 1, entity.Content);
            pl.addParameter("@IsRemindCustomer", SqlDbType.Int, 0, entity.IsRemindCustomer);
            pl.addParameter("@CanViewCustomers", SqlDbType.VarChar, 512, string.IsNullOrEmpty(entity.CanViewCustomers) ? "-1" : entity.CanViewCustomers);
            pl.addParameter("@ClosingDate", SqlDbType.VarChar, 512, entity.ClosingDate);
            pl.addParameter("@CreateUserID", SqlDbType.BigInt, 0, entity.CreateUserID);
            pl.addParameter("@UpdateUserID", SqlDbType.BigInt, 0, entity.UpdateUserID);
            return DataSource.RunProc("Service_News_Add", pl);
        }

        /// <summary>
        /// 修改公告
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="userContext"></param>
        /// <returns></returns>
        public ReturnCode Edit(ServiceNewsEntity entity, UserContext userContext)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@NewsId", SqlDbType.BigInt, 0, entity.ID);
            pl.addParameter("@Title", SqlDbType.NVarChar, 256, entity.Title);
            pl.addParameter("@Content", SqlDbType.NVarChar, entity.Content.Length + 1, entity.Content);
            pl.addParameter("@IsRemindCustomer", SqlDbType.Int, 0, entity.IsRemindCustomer);
            // The same '-1' default as in Add applies, so clearing the customer list opens the
            // announcement to all companies.
            pl.addParameter("@CanViewCustomers", SqlDbType.VarChar, 512, string.IsNullOrEmpty(entity.CanViewCustomers) ? "-1" : entity.CanViewCustomers);
            pl.addParameter("@ClosingDate", SqlDbType.VarChar, 512, entity.ClosingDate);
            // The updater comes from the current user rather than the entity, and no creator is
            // sent, so Edit does not change the creator.
            pl.addParameter("@UpdateUserID", SqlDbType.BigInt, 0, userContext.UserId);
            return DataSource.RunProc("Service_News_Edit", pl);
        }


        public ReturnCode Delete(long newId, UserContext userContext)
        {
            ReturnCode rc = new ReturnCode();
            //1、判断用户权限
            if (userContext.RoleType != RoleType.ObteLixServicer)
            {
                rc.Summary = "您无权删除该公告！";
                rc.Code = -95000000;
                return rc;
            }

            string sql = "delete Service_News where id=@NewId";
            ParameterList pl = new ParameterList();
            pl.addParameter("@NewId", SqlDbType.BigInt, 0, newId);
            rc = DataSource.Execute(sql, pl);
            // Code 100 counts as success, and only then are the announcement's messages removed.
            // The caller then receives ServiceMessage's result in place of the delete's result.
            if (rc.Code == 100)
            {
                ServiceMessage sm = new ServiceMessage();
                rc = sm.DeleteByNews(newId);
            }
            return rc;
        }
    }

    public class ServiceNewsEntity : NSEntityBase
    {
        private string _title;
        /// <summary>
        /// 在《服务公告》主页面显示的标题文字。
        /// </summary>
        public string Title
        {
            get { return _title; }
            set { _title = value; }
        }
        /// <summary>
        /// 短短一点的标题
        /// </summary>
        public string ShortTitle
        {
            get
            {
                if (_shortTitle == null)
                {
                    // Titles longer than 30 characters are cut to 27 plus '...', so a 40-character
                    // title becomes its first 27 characters followed by '...'. Title must be set
                    // before the first read. The result is cached, so later Title changes do not
                    // update it unless the setter is used.
                    _shortTitle = this.Title.Length > 30 ? this.Title.Substring(0, 27) + "..." : this.Title;
                }
                return _shortTitle;
            }
            set { _shortTitle = value; }
        }
        private string _content;
        /// <summary>
        /// 所需要发布的全文。
        /// </summary>
        public string Content
        {
            get { return _content; }
            set { _content = value; }
        }
        private int isRemindCustomer;
        /// <summary>
        /// 是否要通知企业人员
        /// </summary>
        public int IsRemindCustomer
        {
            get { return isRemindCustomer; }
            set { isRemindCustomer = value; }
        }

        private string _canViewCustomers;
        /// <summary>
        /// 可查看该公告的客户代码。（每个客户代码以逗号分隔）
        /// </summary>
        public string CanViewCustomers
        {
            get { return _canViewCustomers; }
            set { _canViewCustomers = value; }
        }
        private string _ClosingDate;
        /// <summary>
        /// 要求公告过期
        /// </summary>
        public string ClosingDate
        {
            get { return _ClosingDate; }
            set { _ClosingDate = value; }
        }
        private List<int> _canViewCustomerList;

        /// <summary>
        /// Parsed from CanViewCustomers on first read and then cached. Each comma-separated piece
        /// goes through CNullToInt, including the empty pieces at the ends of a list like ',5,12,'.
        /// A value of '-1' yields a single entry.
        /// </summary>
        public List<int> CanViewCustomerList
        {
            get
            {
                if (_canViewCustomerList == null)
                {
                    _canViewCustomerList = new List<int>();
                    if (!string.IsNullOrEmpty(this.CanViewCustomers))
                    {
                        string[] sCustomers = this.CanViewCustomers.Split(',');
                        for (int i = 0; i < sCustomers.Length; i++)
                        {
                            _canViewCustomerList.Add(PublicFuction.CNullToInt(sCustomers[i]));
                        }
                    }
                }
                return _canViewCustomerList;
            }
        }

        private DateTime _createDateTime;
        /// <summary>
        /// 该公告发布的时间点。
        /// </summary>
        public DateTime CreateDateTime
        {
            get { return _createDateTime; }
            set { _createDateTime = value; }
        }
        private long _createUserID;
        public long CreateUserID
        {
            get { return _createUserID; }
            set { _createUserID = value; }
        }
        private DateTime _updateDateTime;
        public DateTime UpdateDateTime
        {
            get { return _updateDateTime; }
            set { _updateDateTime = value; }
        }
        private long _updateUserID;
        public long UpdateUserID
        {
            get { return _updateUserID; }
            set { _updateUserID = value; }
        }
        /// <summary>
        /// Backing field for ShortTitle; null means the short form has not been computed or set
        /// yet.
        /// </summary>
        private string _shortTitle;
    }
}
