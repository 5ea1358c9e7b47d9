/*
 * Reads plan rows from the CheckHouse_CheckPlan table and turns each row into a
 * CCheckHouse_CheckPlanBase. CCheckHouse_CheckPlan.List builds the SQL, runs it through the
 * inherited Query into a DataSet and copies a fixed set of columns from each row into the property
 * bag that CCheckHouse_CheckPlanBase provides.
 */
using System.Collections.Generic;
using System.Linq;
using System.Data;
using COSystemLib;
using COSystemLib.Base;
using static COSystemLib.DataSource;
namespace ObteLix.CheckHouseLib
{
    public class CCheckHouse_CheckPlan : CBase
    {
        /// <summary>
        /// 初始化调用
        /// </summary>
        public CCheckHouse_CheckPlan()
        {
        }

        #region 取项目计划信息
        /// <summary>
        /// Where is appended verbatim after the table name and a space, so it must be empty (all
        /// rows) or a complete clause such as "where HouseID=5" or "order by ID"; when no row
        /// matches, an empty list is returned.
        /// </summary>
        public List<CCheckHouse_CheckPlanBase> List(string Where)
        {
            string sql = "select * from CheckHouse_CheckPlan " + Where;
            List<CCheckHouse_CheckPlanBase> CCheckHouse_CheckPlanBases = new List<CCheckHouse_CheckPlanBase>();
            DataSet ds = new DataSet();
            Query(sql, ds);
            DataTable dt = ds.Tables[0];
            if (dt.Rows.Count > 0)
            {
                CCheckHouse_CheckPlanBase CCheckHouse_CheckPlanBase;
                foreach (DataRow dr in dt.Rows)
                {
                    CCheckHouse_CheckPlanBase = new CCheckHouse_CheckPlanBase();
                    // long.Parse throws for a NULL column, because DBNull prints as an empty
                    // string, so ID, PrecinctID, DoUserID and HouseID must be present in every
                    // row.
                    CCheckHouse_CheckPlanBase.ID = long.Parse(dr["ID"].ToString());
                    CCheckHouse_CheckPlanBase.PrecinctID = long.Parse(dr["PrecinctID"].ToString());
                    CCheckHouse_CheckPlanBase.Title = dr["Title"].ToString();
                    // Dates are copied as the column's text form, not parsed, so their format is
                    // whatever ToString produces for the stored value.
                    CCheckHouse_CheckPlanBase.BeginDate = dr["BeginDate"].ToString();
                    CCheckHouse_CheckPlanBase.EndDate = dr["EndDate"].ToString();
                    CCheckHouse_CheckPlanBase.DoUserID = long.Parse((dr["DoUserID"].ToString()));
                    CCheckHouse_CheckPlanBase.HouseID = long.Parse(dr["HouseID"].ToString());
                    // CreateUserID, CreateDate and UpdateUserID are not read here and keep their
                    // defaults (0 or null) on every returned item.
                    CCheckHouse_CheckPlanBase.Remark = dr["Remark"].ToString();
                    CCheckHouse_CheckPlanBases.Add(CCheckHouse_CheckPlanBase);
                }
            }
            return CCheckHouse_CheckPlanBases;
        }
        #endregion
    }

    /// <summary>
    /// 量房计划部件
    /// </summary>
    public class CCheckHouse_CheckPlanBase : CBase
    {
        private long id;
        private long precinctID;
        private string title;
        private string beginDate;
        private string endDate;
        private long doUserID;
        private long houseID;
        private string remark;
        private long createUserID;
        private string createDate;
        /// <summary>
        /// UpdateUserID is a string here, while CreateUserID is a long.
        /// </summary>
        private string updateUserID;

        public long ID
        {
            get { return id; }
            set { id = value; }
        }
        public long PrecinctID
        {
            get { return precinctID; }
            set { precinctID = value; }
        }
        public string Title
        {
            get { return title; }
            set { title = value; }
        }
        public string BeginDate
        {
            get { return beginDate; }
            set { beginDate = value; }
        }
        public string EndDate
        {
            get { return endDate; }
            set { endDate = value; }
        }
        public long DoUserID
        {
            get { return doUserID; }
            set { doUserID = value; }
        }
        public long HouseID
        {
            get { return houseID; }
            set { houseID = value; }
        }
        public string Remark
        {
            get { return remark; }
            set { remark = value; }
        }
        public long CreateUserID
        {
            get { return createUserID; }
            set { createUserID = value; }
        }
        public string CreateDate
        {
            get { return createDate; }
            set { createDate = value; }
        }
        public string UpdateUserID
        {
            get { return updateUserID; }
            set { updateUserID = value; }
        } 
    }
}
