/*
 * Reads change records for tenant customers from Wygl_Tenement_CustomerChangeDetail into a list of
 * CustomerChangeDetailEntity objects. QueryByCondition builds one SELECT, left-joins the name of
 * the user who made each change, adds an optional filter from the caller, sorts newest first and
 * runs it through DataSource.Query into a DataTable that feeds the NSList. Query binds a customer
 * ID and a business ID as SQL parameters and hands the filter to QueryByCondition. The entity
 * class is a plain set of properties whose names match the selected columns.
 */
using System;
using System.Data;
using COSystemLib.Base;
using COSystemLib;

namespace WyglClass.Tenement
{
    /// <summary>
    /// 租屋客户修改记录类
    /// </summary>
    public class CustomerChangeDetail
    {
       /// <summary> 
        /// 根据查询条件查询
        /// </summary>
        /// <param name="condition">查询条件,如：Age = 25</param>
        /// <param name="param">参数列表,如果需要参数查询</param>
        /// <returns>满足条件的租屋客户修改记录列表</returns>
        public NSList<CustomerChangeDetailEntity> QueryByCondition(string condition, ParameterList param)
        {
            // The left join keeps change rows whose UserID has no System_Users match, and
            // OpUserName is then null for them. The trailing where 1=1 lets any filter be added
            // with a leading and, whether or not one is present.
            string sql = "select a.CustomerID,a.ChangeDetail,a.OpDate,a.UserID,a.BusinessID,a.InitialValue, uOpUserName.UserName  as OpUserName from Wygl_Tenement_CustomerChangeDetail a with(nolock) "
                         + " left join  System_Users uOpUserName with(nolock) on  uOpUserName.UserID = a.UserID "
                         + " left join  Sales_CustomerClue cc with(nolock) " 
                         + " on  cc.CustomerID = a.CustomerID and cc.ID=a.BusinessID "
                         +" where 1=1";

            // A null or empty condition means no filter, so every change row is returned, still
            // sorted by date.
            if (!string.IsNullOrEmpty(condition))
            {
                // The condition is inserted as written, so it must use the aliases a, uOpUserName
                // or cc and name only placeholders that param defines.
                sql = sql + " and " + condition;
            }
            // The sort is added after the filter so it stays last in the statement; rows with
            // equal OpDate come back in no fixed order.
            sql += " order by OpDate desc";

            DataTable dt = new DataTable();
            DataSource.Query(sql, param, dt);

            return new NSList<CustomerChangeDetailEntity>(dt);
        }

        /// <summary>
        /// Fetches the change history for one customer within one business record, matching clueID
        /// against BusinessID. Example: Query(5, 12) returns rows with BusinessID 5 and CustomerID
        /// 12, newest first.
        /// </summary>
        public NSList<CustomerChangeDetailEntity> Query(long clueID, long customerID)
        {
            ParameterList param = new ParameterList();
            // Both BigInt parameters are passed with size 0, and their names must match the
            // placeholders in the condition text below.
            param.addParameter("@CustomerID", System.Data.SqlDbType.BigInt,0,customerID);
            param.addParameter("@BusinessID", System.Data.SqlDbType.BigInt,0,clueID);

            return QueryByCondition("  a.BusinessID=@BusinessID and a.CustomerID=@CustomerID", param);
        }
    }
 

    /// <summary>
    /// 租屋客户修改记录实体类
    /// </summary>
    public class CustomerChangeDetailEntity : NSEntityBase
    {
                
        #region 字段属性
            
        private long _customerID;        
        private String _business;        
        private String _changeDetail;        
        private DateTime _opDate;
        private long _userID;
        private String _opUserName;
        private long _businessID;
        private String _initialValue;

        #endregion

        #region 属性
        
        /// <summary>
        /// 客户ID
        /// </summary>
        public long CustomerID
        {
            get
            {
                return _customerID;
            }

            set
            {
                _customerID = value;
            }
        }
        
        /// <summary>
        /// 业务类型：1、客户清洗 2、销售执行 3、售后服务 4、客户管理 5、租赁管理 6、租赁诚意金 7、租赁合同 8、租赁账单
        /// </summary>
        public String Business
        {
            get
            {
                return _business;
            }

            set
            {
                _business = value;
            }
        }
        
        /// <summary>
        /// 修改明细
        /// </summary>
        public String ChangeDetail
        {
            get
            {
                return _changeDetail;
            }

            set
            {
                _changeDetail = value;
            }
        }

        /// <summary>
        /// 修改日期
        /// </summary>
        public DateTime OpDate
        {
            get
            {
                return _opDate;
            }

            set
            {
                _opDate=value;
            }
        }
        /// <summary>
        /// ID of the user who made the change; it is the join key to System_Users.
        /// </summary>
        public long UserID
        {
            get
            {
                return _userID;
            }

            set
            {
                _userID = value;
            }
        }
        /// <summary>
        /// Comes from System_Users.UserName under the alias OpUserName, not from a column of the
        /// change table.
        /// </summary>
        public String OpUserName
        {
            get
            {
                return _opUserName;
            }

            set
            {
                _opUserName = value;
            }
        }
        /// <summary>
        /// Matched against the clueID argument of Query and joined to Sales_CustomerClue.ID.
        /// </summary>
        public long BusinessID
        {
            get
            {
                return _businessID;
            }

            set
            {
                _businessID = value;
            }
        }
        public String InitialValue
        {
            get
            {
                return _initialValue;
            }

            set
            {
                _initialValue = value;
            }
        }
        #endregion
    }
}
