/*
 * Stores and reads inspection plans in CheckHouse_CheckPlan and maps each row to and from a
 * CCheckPlanBase object. IsCanAdd, IsCanDelete and IsCanDeleteBatch look for
 * CheckHouse_CheckResult rows and answer true only when none exist. Add goes through the
 * CheckHouse_CheckPlanAdd stored procedure and gets back the new key. Update, Delete, the two List
 * overloads and the smaller lookups build SQL text and run it through DataSource. Delete and both
 * List overloads append caller-written filter text to their statements. The three readers share
 * one row-to-object mapping, including a fallback that fills the DoUserIDs and DoUserNames lists
 * from the single DoUserID and the joined UserName.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using COSystemLib.Base;
using COSystemLib;

namespace ObteLix.CheckHouseLib
{
	/// <summary>
	/// Data access for check plans, built on CBase. It keeps no state of its own, so each call runs
	/// its own query.
	/// </summary>
	public class CCheckPlan:CBase
	{
		public CCheckPlan()
		{
		}

        /// <summary>
        /// Returns true when no check result exists for this class on the given house or on any
        /// house whose AncestorID contains it. For houseID 12 the pattern is '%|12|%', which
        /// matches an AncestorID of "|1|12|" but not one of "|112|".
        /// </summary>
        public bool IsCanAdd(long houseID, long classID)
        {
            string sql = "select a.ID from CheckHouse_CheckResult a  join CRM_HouseInfo b on a.HouseID = b.ID ";
            sql += "join CheckHouse_CheckPlan c on a.CheckPlanDetailID = c.ID ";
            // Result rows are joined to the plan through CheckPlanDetailID = c.ID. The class
            // filter applies to that plan's CheckClassID.
            sql += " where (b.AncestorID like '%|" + houseID.ToString()  + "|%' or a.HouseID= " + houseID.ToString() + " ) and c.CheckClassID = " + classID.ToString();
            DataSet ds = new DataSet();
            DataSource.Query(sql, ds);
            DataTable dt = ds.Tables[0];
            // Any single matching row is enough to refuse. The row values themselves are not read.
            if (dt.Rows.Count == 0)
            {
                return true;
            }
            else
            {
                return false;
            }

        }

        /// <summary>
        /// True only when no CheckHouse_CheckResult row points at this id through
        /// CheckPlanDetailID.
        /// </summary>
        public bool IsCanDelete(long checkPlanID)
        {
            string sql = "select ID from CheckHouse_CheckResult  where CheckPlanDetailID=" + checkPlanID.ToString();
            DataSet ds = new DataSet();
            DataSource.Query(sql, ds);
            DataTable dt = ds.Tables[0];
            if (dt.Rows.Count == 0)
            {
                return true;
            }
            else
            {
                return false;
            }

        }

        /// <summary>
        /// Batch form of IsCanDelete. It takes a comma-separated id list and answers true only when
        /// none of the ids has a result row.
        /// </summary>
        public bool IsCanDeleteBatch(string checkPlanIDs)
        {
            List<string> ids = new List<string>();
            // A null input is treated as an empty string. Parts that do not parse as a long are
            // dropped, so "3, x,7" becomes the list 3,7.
            foreach (string part in (checkPlanIDs ?? "").Split(','))
            {
                long value;
                if (long.TryParse(part.Trim(), out value))
                {
                    // Only re-formatted numbers reach the IN list. The raw text of each part never
                    // goes into the SQL.
                    ids.Add(value.ToString());
                }
            }
            string sql = "select ID from CheckHouse_CheckResult  where CheckPlanDetailID in (" + string.Join(",", ids.ToArray()) + ")";
            DataSet ds = new DataSet();
            DataSource.Query(sql, ds);
            DataTable dt = ds.Tables[0];
            if (dt.Rows.Count == 0)
            {
                return true;
            }
            else
            {
                return false;
            }

        }

		/// <summary>
		/// Inserts a plan through the stored procedure and returns true when it reports Code 0. id
		/// receives the first column of the first returned row. It stays 0 when the call fails or
		/// returns no rows, so a true result can still come with id 0.
		/// </summary>
		public bool Add(CCheckPlanBase x,out long id)
		{
            id = 0;
            ParameterList parms = new ParameterList();
            // Parameter names here carry no @ prefix. ID, CreateDate, UpdateDate and the
            // display-only name fields are not sent.
            SqlParameter parmPrecinctID = new SqlParameter("Title", SqlDbType.VarChar); parmPrecinctID.Value = x.Title;
            SqlParameter parmBeginDate = new SqlParameter("BeginDate", SqlDbType.DateTime); parmBeginDate.Value = x.BeginDate;
            SqlParameter parmEndDate = new SqlParameter("EndDate", SqlDbType.DateTime); parmEndDate.Value = x.EndDate;
            SqlParameter parmDoUserID = new SqlParameter("DoUserID", SqlDbType.BigInt); parmDoUserID.Value = x.DoUserID;
            SqlParameter parmHouseID = new SqlParameter("HouseID", SqlDbType.BigInt); parmHouseID.Value = x.HouseID;
            SqlParameter parmRemark = new SqlParameter("Remark", SqlDbType.VarChar); parmRemark.Value = x.Remark;
            SqlParameter parmCreateUserID = new SqlParameter("CreateUserID", SqlDbType.BigInt); parmCreateUserID.Value = x.CreateUserID;
            SqlParameter parmUpdateUserID = new SqlParameter("UpdateUserID", SqlDbType.BigInt); parmUpdateUserID.Value = x.UpdateUserID;
            SqlParameter parmCheckClassID = new SqlParameter("CheckClassID", SqlDbType.BigInt); parmCheckClassID.Value = x.CheckClassID;
            SqlParameter parmIsHasMaster = new SqlParameter("IsHasMaster", SqlDbType.Bit); parmIsHasMaster.Value = x.IsHasMaster;
            SqlParameter parmDoUserIDs = new SqlParameter("DoUserIDs", SqlDbType.VarChar); parmDoUserIDs.Value = x.DoUserIDs;
            SqlParameter parmDoUserNames = new SqlParameter("DoUserNames", SqlDbType.VarChar); parmDoUserNames.Value = x.DoUserNames;
            SqlParameter parmIsPublish = new SqlParameter("IsPublish", SqlDbType.Int); parmIsPublish.Value = x.IsPublish;
            SqlParameter prmCheckType = new SqlParameter("CheckType", SqlDbType.Int); prmCheckType.Value = x.CheckType;
            SqlParameter prmHouseAllIDs = new SqlParameter("HouseAllIDs", SqlDbType.VarChar); prmHouseAllIDs.Value = x.HouseAllIDs;
            SqlParameter prmHouseLeafIDs = new SqlParameter("HouseLeafIDs", SqlDbType.VarChar); prmHouseLeafIDs.Value = x.HouseLeafIDs;

            parms.addParameter(parmPrecinctID);
            parms.addParameter(parmBeginDate);
            parms.addParameter(parmEndDate);
            parms.addParameter(parmDoUserID);
            parms.addParameter(parmHouseID);
            parms.addParameter(parmRemark);
            parms.addParameter(parmCreateUserID);
            parms.addParameter(parmUpdateUserID);
            parms.addParameter(parmCheckClassID);
            parms.addParameter(parmIsHasMaster);
            parms.addParameter(parmDoUserIDs);
            parms.addParameter(parmDoUserNames);
            parms.addParameter(parmIsPublish);
            parms.addParameter(prmCheckType);
            parms.addParameter(prmHouseAllIDs);
            parms.addParameter(prmHouseLeafIDs);

            DataTable resultTable = new DataTable(); 
            // resultTable is filled by the procedure. Only its first cell is used, as the new key.
            ReturnCode rtn = COSystemLib.DataSource.RunProc("CheckHouse_CheckPlanAdd",parms ,resultTable);
            bool result = false;
            if (rtn.Code == 0)
            {
                result = true;
                if (resultTable.Rows.Count > 0)
                {
                    // CNullToInt64 turns the first cell into a long. This keeps a null or odd cell
                    // from throwing here.
                    id = PublicFuction.CNullToInt64(resultTable.Rows[0][0]);
                }
            }
            else
            {
                result = false;
            }
            return result;

		}

        /// <summary>
        /// Loads one plan by key together with the UserName of its DoUserID. When no row matches,
        /// it returns a fresh CCheckPlanBase with default values, never null, so callers must check
        /// ID rather than test for null.
        /// </summary>
        public CCheckPlanBase LoadCheckPlan(long ID)
        {
            CCheckPlanBase x = new CCheckPlanBase();

            string sql = "select a.*,c.UserName " +
            " from CheckHouse_CheckPlan a " +

            " left join System_Users c on a.DoUserID = c.UserID " +
            "  where  a.ID = " + ID.ToString();

            DataSet ds = new DataSet();
            DataSource.Query(sql, ds);
            DataTable dt = ds.Tables[0];
            if (dt.Rows.Count > 0)
            {
                DataRow dr = dt.Rows[0];
                // long.Parse and DateTime.Parse go through ToString(), so a database NULL in any
                // of these columns becomes "" and throws. Those columns must be non-null for a
                // load to succeed.
                x.ID = long.Parse(dr["ID"].ToString());
                x.PrecinctID = long.Parse(dr["PrecinctID"].ToString());
                x.Title = dr["Title"].ToString();
                x.BeginDate = DateTime.Parse(dr["BeginDate"].ToString());
                x.EndDate = DateTime.Parse(dr["EndDate"].ToString());
                x.DoUserID = long.Parse(dr["DoUserID"].ToString());
                x.HouseID = long.Parse(dr["HouseID"].ToString());
                x.Remark = dr["Remark"].ToString();
                x.CreateUserID = long.Parse(dr["CreateUserID"].ToString());
                x.CreateDate = DateTime.Parse(dr["CreateDate"].ToString());
                x.UpdateUserID = long.Parse(dr["UpdateUserID"].ToString());
                x.UpdateDate = DateTime.Parse(dr["UpdateDate"].ToString());
                x.CheckClassID = long.Parse(dr["CheckClassID"].ToString());

                // UserName comes from a left join. It is an empty string when DoUserID has no
                // match in System_Users.
                x.UserName = dr["UserName"].ToString();


                // CNullToInt is used for IsPublish and CheckType, so NULLs in these two columns do
                // not throw the way the Parse calls above do.
                x.IsPublish = PublicFuction.CNullToInt(dr["IsPublish"]);

                x.CheckType = PublicFuction.CNullToInt(dr["CheckType"]);
                x.HouseAllIDs = dr["HouseAllIDs"].ToString();
                x.HouseLeafIDs = dr["HouseLeafIDs"].ToString();
                // bool.Parse accepts the "True"/"False" text of a bit column. If IsHasMaster is
                // NULL the parse throws, and the catch then resets all three fields, even when
                // DoUserIDs and DoUserNames held values.
                try
                {
                    x.IsHasMaster = bool.Parse(dr["IsHasMaster"].ToString());
                    x.DoUserIDs = dr["DoUserIDs"].ToString();
                    x.DoUserNames = dr["DoUserNames"].ToString();

                }
                catch
                {
                    x.IsHasMaster = false;
                    x.DoUserIDs = "";
                    x.DoUserNames = "";
                }

                // The fallback makes the lists hold at least the single DoUserID. For example,
                // DoUserID 5 with empty DoUserIDs yields "5", and DoUserNames then takes the
                // joined UserName.
                if (x.DoUserIDs == "")
                {
                    x.DoUserIDs = x.DoUserID.ToString();
                }
                if (x.DoUserNames == "")
                {
                    x.DoUserNames = x.UserName;
                }

            }


            return x;
        }

		/// <summary>
		/// Rewrites the editable columns of the row whose ID is x.ID. It returns true when Execute
		/// reports a Code above 0, which is read here as the count of affected rows. PrecinctID,
		/// HouseID, IsPublish, CreateUserID and CreateDate are left untouched.
		/// </summary>
		public bool Update(CCheckPlanBase x)
		{
			string sql="";
			int rowsAffected=0;


			sql="Update CheckHouse_CheckPlan set ";
            // Text fields go in as parameters. Dates, ids, CheckType and the flag are formatted
            // straight into the statement, with the dates using the current culture's DateTime
            // text. IsHasMaster is written as 1 or 0.
            sql += string.Format("Title=@Title,BeginDate='{0}',EndDate='{1}',DoUserID={2},Remark=@Remark,UpdateUserID={3},UpdateDate='{4}',CheckClassID={5},IsHasMaster={6},DoUserIDs=@DoUserIDs,DoUserNames=@DoUserNames ,CheckType={7} ,HouseAllIDs=@HouseAllIDs ,HouseLeafIDs=@HouseLeafIDs",
				x .BeginDate,
				x .EndDate,x .DoUserID,x . UpdateUserID,x .UpdateDate,x .CheckClassID,x.IsHasMaster ? 1 : 0, x.CheckType);
				sql+= " where ID=" + x.ID.ToString(); 

            ParameterList parms = new ParameterList();
            // Null strings are sent as "" so each parameter always has a value.
            SqlParameter parmTitle = new SqlParameter("@Title", SqlDbType.VarChar); parmTitle.Value = x.Title ?? "";
            SqlParameter parmRemark = new SqlParameter("@Remark", SqlDbType.VarChar); parmRemark.Value = x.Remark ?? "";
            SqlParameter parmDoUserIDs = new SqlParameter("@DoUserIDs", SqlDbType.VarChar); parmDoUserIDs.Value = x.DoUserIDs ?? "";
            SqlParameter parmDoUserNames = new SqlParameter("@DoUserNames", SqlDbType.VarChar); parmDoUserNames.Value = x.DoUserNames ?? "";
            SqlParameter prmHouseAllIDs = new SqlParameter("@HouseAllIDs", SqlDbType.VarChar); prmHouseAllIDs.Value = x.HouseAllIDs ?? "";
            SqlParameter prmHouseLeafIDs = new SqlParameter("@HouseLeafIDs", SqlDbType.VarChar); prmHouseLeafIDs.Value = x.HouseLeafIDs ?? "";
            parms.addParameter(parmTitle);
            parms.addParameter(parmRemark);
            parms.addParameter(parmDoUserIDs);
            parms.addParameter(parmDoUserNames);
            parms.addParameter(prmHouseAllIDs);
            parms.addParameter(prmHouseLeafIDs);

			// Whatever Code Execute returns is the only success signal. 0 means no row had this
			// ID.
			ReturnCode rtn = COSystemLib.DataSource.Execute(sql,parms);
			rowsAffected=rtn.Code;
			if (rowsAffected>0)
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// Runs a DELETE on CheckHouse_CheckPlan with where appended verbatim. The caller must
		/// supply the whole clause including the WHERE keyword, and an empty string applies the
		/// delete to the entire table. No check is made against CheckHouse_CheckResult, so callers
		/// pair this with IsCanDelete or IsCanDeleteBatch.
		/// </summary>
		public bool Delete(string where)
		{
			string sql="delete from CheckHouse_CheckPlan "+  where;
			int rowsAffected = 0;


			ReturnCode rtn = COSystemLib.DataSource.Execute(sql, new ParameterList());
			// Code is taken as the affected-row count. True means at least one plan row was
			// removed.
			rowsAffected = rtn.Code;
			if (rowsAffected>0)
			{
				return true;
			}
			else
			{
				return false;
			}
		}


		/// <summary>
		/// Returns all plans matching the caller's filter, newest ID first, with the responsible
		/// user's name, the house name and the project name. where must not be null because Replace
		/// is called on it. Every '?' in it is turned into '_', which in a LIKE pattern matches any
		/// one character.
		/// </summary>
		public List<CCheckPlanBase> List(string where)
		{
            where = where.Replace('?', '_');
            List<CCheckPlanBase> xblist = new List<CCheckPlanBase>();
            // Aliases e (plan detail) and f (detail house) are joined so the filter can test the
            // houses a plan covers. The inner JOIN on f only matches when an e row exists, so
            // plans without detail rows are left out. DISTINCT folds the repeat rows produced when
            // a plan has several details.
            string sql = "select distinct a.* " +
            " ,c.UserName,b.HouseName,d.HouseName as ProjectName " +
            " from CheckHouse_CheckPlan a " +
            " join CRM_HouseInfo b on a.HouseID = b.ID " +

            " left join System_Users c on a.DoUserID = c.UserID " +
            " left join CRM_HouseInfo d on a.PrecinctID = d.ID " +
            " left join CheckHouse_CheckPlanDetail e on a.ID = e.CheckPlanID JOIN CRM_HouseInfo f on e.HouseID = f.ID " +
            where + " Order by a.ID desc";
            DataSet ds = new DataSet();
            DataSource.Query(sql, ds);
            DataTable dt = ds.Tables[0];
            // An empty result yields an empty list, never null.
            if (dt.Rows.Count > 0)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    CCheckPlanBase x = new CCheckPlanBase();
                    x.ID = long.Parse(dr["ID"].ToString());
                    x.PrecinctID = long.Parse(dr["PrecinctID"].ToString());
                    x.Title = dr["Title"].ToString();
                    x.BeginDate = DateTime.Parse(dr["BeginDate"].ToString());
                    x.EndDate = DateTime.Parse(dr["EndDate"].ToString());
                    x.DoUserID = long.Parse(dr["DoUserID"].ToString());
                    x.HouseID = long.Parse(dr["HouseID"].ToString());
                    x.Remark = dr["Remark"].ToString();
                    x.CreateUserID = long.Parse(dr["CreateUserID"].ToString());
                    x.CreateDate = DateTime.Parse(dr["CreateDate"].ToString());
                    x.UpdateUserID = long.Parse(dr["UpdateUserID"].ToString());
                    x.UpdateDate = DateTime.Parse(dr["UpdateDate"].ToString());
                    x.CheckClassID = long.Parse(dr["CheckClassID"].ToString());

                    x.UserName = dr["UserName"].ToString();
                    x.ProjectName = dr["ProjectName"].ToString();
                    x.HouseName = dr["HouseName"].ToString();


                    x.IsPublish = PublicFuction.CNullToInt(dr["IsPublish"]);
                    x.CheckType = PublicFuction.CNullToInt(dr["CheckType"]);
                    x.HouseAllIDs = dr["HouseAllIDs"].ToString();
                    x.HouseLeafIDs = dr["HouseLeafIDs"].ToString();

                    // Same IsHasMaster and DoUserIDs handling as in LoadCheckPlan. A NULL flag
                    // resets all three fields before the fallbacks run.
                    try
                    {
                        x.IsHasMaster = bool.Parse(dr["IsHasMaster"].ToString());
                        x.DoUserIDs = dr["DoUserIDs"].ToString();
                        x.DoUserNames = dr["DoUserNames"].ToString();

                    }
                    catch
                    {
                        x.IsHasMaster = false;
                        x.DoUserIDs = "";
                        x.DoUserNames = "";
                    }

                    // Empty lists fall back to the single DoUserID and the joined UserName.
                    if (x.DoUserIDs == "")
                    {
                        x.DoUserIDs = x.DoUserID.ToString();
                    }
                    if (x.DoUserNames == "")
                    {
                        x.DoUserNames = x.UserName;
                    }

                    xblist.Add(x);
                }
            }

			return xblist;
		}

        /// <summary>
        /// Paged form of List. DataSource fetches page currentPage of size pageSize and reports the
        /// full match count through totalCount, which stays 0 only if the query sets nothing. The
        /// same '?' to '_' rewrite is applied, and where must not be null.
        /// </summary>
        public List<CCheckPlanBase> List(int pageSize, int currentPage, string where, out int totalCount)
        {
            where = where.Replace('?', '_');
            List<CCheckPlanBase> xblist = new List<CCheckPlanBase>();

            totalCount = 0;
            string sql = "";

            // Unlike the unpaged List, alias f is joined to the plan's own HouseID rather than to
            // its detail rows. Filters that name f therefore test the plan's house, and no alias e
            // exists here.
            sql = "select distinct a.* " +
        ",c.UserName,b.HouseName,d.HouseName as ProjectName " +
        " from CheckHouse_CheckPlan a " +
        " join CRM_HouseInfo b on a.HouseID = b.ID " +

        " left join System_Users c on a.DoUserID = c.UserID " +
        " left join CRM_HouseInfo d on a.PrecinctID = d.ID " +

        "  left  JOIN CRM_HouseInfo f on a.HouseID = f.ID " +
        where + " Order by a.ID desc";

            DataTable dt;
            // The paging overload fills dt itself. The code reads dt.Rows right after, so it
            // relies on dt being set.
            DataSource.Query(sql, currentPage, pageSize, out dt, out totalCount);
            if (dt.Rows.Count > 0)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    CCheckPlanBase x = new CCheckPlanBase();
                    x.ID = long.Parse(dr["ID"].ToString());
                    x.PrecinctID = long.Parse(dr["PrecinctID"].ToString());
                    x.Title = dr["Title"].ToString();
                    x.BeginDate = DateTime.Parse(dr["BeginDate"].ToString());
                    x.EndDate = DateTime.Parse(dr["EndDate"].ToString());
                    x.DoUserID = long.Parse(dr["DoUserID"].ToString());
                    x.HouseID = long.Parse(dr["HouseID"].ToString());
                    x.Remark = dr["Remark"].ToString();
                    x.CreateUserID = long.Parse(dr["CreateUserID"].ToString());
                    x.CreateDate = DateTime.Parse(dr["CreateDate"].ToString());
                    x.UpdateUserID = long.Parse(dr["UpdateUserID"].ToString());
                    x.UpdateDate = DateTime.Parse(dr["UpdateDate"].ToString());
                    x.CheckClassID = long.Parse(dr["CheckClassID"].ToString());

                    x.UserName = dr["UserName"].ToString();
                    x.ProjectName = dr["ProjectName"].ToString();
                    x.HouseName = dr["HouseName"].ToString();

                    // Mapping, NULL rules and fallbacks match LoadCheckPlan. These columns follow
                    // the same Parse and CNullToInt behaviour.
                    x.IsPublish = PublicFuction.CNullToInt(dr["IsPublish"]);
                    x.CheckType =  PublicFuction.CNullToInt(dr["CheckType"]);
                    x.HouseAllIDs = dr["HouseAllIDs"].ToString();
                    x.HouseLeafIDs = dr["HouseLeafIDs"].ToString();

                    try
                    {
                        x.IsHasMaster = bool.Parse(dr["IsHasMaster"].ToString());
                        x.DoUserIDs = dr["DoUserIDs"].ToString();
                        x.DoUserNames = dr["DoUserNames"].ToString();

                    }
                    catch
                    {
                        x.IsHasMaster = false;
                        x.DoUserIDs = "";
                        x.DoUserNames = "";
                    }

                    // When DoUserIDs came back empty, the single DoUserID stands in for it, as in
                    // the other readers.
                    if (x.DoUserIDs == "")
                    {
                        x.DoUserIDs = x.DoUserID.ToString();
                    }
                    if (x.DoUserNames == "")
                    {
                        x.DoUserNames = x.UserName;
                    }

                    xblist.Add(x);
                }
            }

            return xblist;
        }

        /// <summary>
        /// Returns only ID and Title of the plans under one PrecinctID, newest first, as a raw
        /// DataTable rather than mapped objects.
        /// </summary>
        public DataTable GetPlanByPrecinctID(long PrecinctID)
        {
            string sql = "SELECT ID,Title FROM CheckHouse_CheckPlan WHERE PrecinctID=" + PrecinctID + " Order by ID desc";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }

        /// <summary>
        /// 发布自查计划
        /// </summary>
        /// <param name="checkPlanID"></param>
        /// <returns></returns>
        public ReturnCode PublishPlan(long checkPlanID)
        {
            // Sets IsPublish to 1 without checking whether results already exist. The ReturnCode
            // from Execute is passed back unchanged, so the caller reads its Code.
            string sql = "update CheckHouse_CheckPlan set IsPublish=1 where ID=" + checkPlanID;
            return DataSource.Execute(sql, null);
        }

	}



	/// <summary>
	/// Plain property bag for one plan row. HouseName, UserName and ProjectName are filled only by
	/// the readers from joined tables and are never written back by Add or Update. After any read,
	/// DoUserIDs and DoUserNames are non-empty whenever DoUserID or UserName supplies a value.
	/// </summary>
	public class CCheckPlanBase
	{
        private long _ID;
        private long _PrecinctID;
        /// <summary>
        /// Sent as a parameter by Add and Update. Update replaces null with "".
        /// </summary>
        private string _Title;
        private DateTime _BeginDate;
        private DateTime _EndDate;
        private long _DoUserID;
        private long _HouseID;
        private string _Remark;
        private long _CreateUserID;
        private DateTime _CreateDate;
        private long _UpdateUserID;
        private DateTime _UpdateDate;
        private long _CheckClassID;
        private string _HouseName;
        private string _UserName;
        private string _ProjectName;

        /// <summary>
        /// Read through CNullToInt, so a NULL column gives the CNullToInt result. PublishPlan sets
        /// this column to 1 in the database.
        /// </summary>
        private int _IsPublish;

        /// <summary>
        /// False whenever the column is NULL or unreadable, because the readers' catch resets it.
        /// </summary>
        private bool _IsHasMaster;
        /// <summary>
        /// Text list of user ids stored as one string. Readers fall back to DoUserID's text when it
        /// comes back empty.
        /// </summary>
        private string _DoUserIDs;
        /// <summary>
        /// Name list matching DoUserIDs. Readers fall back to the joined UserName when it is empty.
        /// </summary>
        private string _DoUserNames;
        private int _CheckType;
        /// <summary>
        /// Stored as one text value and passed through unchanged by every method here.
        /// </summary>
        private string _HouseAllIDs;
        /// <summary>
        /// Stored and read the same way as HouseAllIDs. No method here parses its contents.
        /// </summary>
        private string _HouseLeafIDs;

        public long ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        public long PrecinctID
        {
            get { return _PrecinctID; }
            set { _PrecinctID = value; }
        }

        public string Title
        {
            get { return _Title; }
            set { _Title = value; }
        }

        public DateTime BeginDate
        {
            get { return _BeginDate; }
            set { _BeginDate = value; }
        }

        public DateTime EndDate
        {
            get { return _EndDate; }
            set { _EndDate = value; }
        }

        public long DoUserID
        {
            get { return _DoUserID; }
            set { _DoUserID = value; }
        }

        public long HouseID
        {
            get { return _HouseID; }
            set { _HouseID = value; }
        }

        public string Remark
        {
            get { return _Remark; }
            set { _Remark = value; }
        }

        public long CreateUserID
        {
            get { return _CreateUserID; }
            set { _CreateUserID = value; }
        }

        public DateTime CreateDate
        {
            get { return _CreateDate; }
            set { _CreateDate = value; }
        }

        public long UpdateUserID
        {
            get { return _UpdateUserID; }
            set { _UpdateUserID = value; }
        }

        public DateTime UpdateDate
        {
            get { return _UpdateDate; }
            set { _UpdateDate = value; }
        }

        public long CheckClassID
        {
            get { return _CheckClassID; }
            set { _CheckClassID = value; }
        }

        public string HouseName
        {
            get { return _HouseName; }
            set { _HouseName = value; }
        }

        public string UserName
        {
            get { return _UserName; }
            set { _UserName = value; }
        }

        public string ProjectName
        {
            get { return _ProjectName; }
            set { _ProjectName = value; }
        }

        public int IsPublish
        {
            get { return _IsPublish; }
            set { _IsPublish = value; }
        }

        public bool IsHasMaster
        {
            get { return _IsHasMaster; }
            set { _IsHasMaster = value; }
        }

        public string DoUserIDs
        {
            get { return _DoUserIDs; }
            set { _DoUserIDs = value; }
        }

        public string DoUserNames
        {
            get { return _DoUserNames; }
            set { _DoUserNames = value; }
        }

        /// <summary>
        /// Written by Update into the statement as a formatted integer, not as a parameter.
        /// </summary>
        public int CheckType
        {
            get { return _CheckType; }
            set { _CheckType = value; }
        }

        public string HouseAllIDs
        {
            get { return _HouseAllIDs; }
            set { _HouseAllIDs = value; }
        }

        public string HouseLeafIDs
        {
            get { return _HouseLeafIDs; }
            set { _HouseLeafIDs = value; }
        }


	}
}
