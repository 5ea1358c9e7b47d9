/*
 * Stores and loads coefficient records in the SR_RepairCoefficientMonth table, one
 * RepairExamineEntity per row, keyed by ID and looked up by ReportMenuID. Writes take three forms.
 * Save passes the entity's menu id, date, type and coefficient values to the SR_RepairExamine_Save
 * procedure with the current user's id. Insert and Update build SQL text from a Hashtable that
 * maps column names to values. Get reads rows by ReportMenuID, and the SR_RepairExamine_GetByQuery
 * procedure returns a page of rows in one result table and the total count in a second.
 * ConvertEntity turns rows from either read path into entities, so both must return the column
 * names it expects.
 */
using System;
using System.Data;
using System.Text;
using COSystemLib;
using COSystemLib.Base;
using System.Collections;
using System.Collections.Generic;
using Base = COSystemLib.Base;

namespace ServiceLib.RepairManagement
{
    /// <summary>
    /// Carries one row's values; when ConvertEntity finds a column empty, the matching field keeps
    /// its default.
    /// </summary>
    public class RepairExamineEntity
    {
        private long _ID;
        private string _ReportMenuID;
        /// <summary>
        /// Loaded from the raw HistoryRepairDay column; Get also returns a yyyy-mm-dd text copy
        /// named HistoryRepairDayFormat, which ConvertEntity does not copy into the entity.
        /// </summary>
        private DateTime _HistoryRepairDay;
        private int _ExamineType;
        private decimal _DayCoefficient;
        private long _MaxDay;
        /// <summary>
        /// Thirteen decimal coefficients, each read from its own column of the same name and sent
        /// by Save as its own Decimal parameter.
        /// </summary>
        private decimal _OneMonthCoefficient;
        private decimal _TwoMonthCoefficient;
        private decimal _ThreeMonthCoefficient;
        private decimal _FourMonthCoefficient;
        private decimal _FiveMonthCoefficient;
        private decimal _SixMonthCoefficient;
        private decimal _SevenMonthCoefficient;
        private decimal _EightMonthCoefficient;
        private decimal _NineMonthCoefficient;
        private decimal _TenMonthCoefficient;
        private decimal _ElevenMonthCoefficient;
        private decimal _TwelveMonthCoefficient;
        private decimal _ThirteenUpMonthCoefficient;
        /// <summary>
        /// ConvertEntity fills only the joined user names and the dates, never CreateUserID or
        /// UpdateUserID, so these ids stay 0 on loaded entities; Save does not send them either.
        /// </summary>
        private long _CreateUserID;
        private string _CreateUserName;
        private DateTime _CreateDate;
        private long _UpdateUserID;
        private string _UpdateUserName;
        private DateTime _UpdateDate;
        /// <summary>
        /// Used by ConvertEntity, which then sets only the columns that are not empty.
        /// </summary>
        public RepairExamineEntity()
        {

        }

        /// <summary>
        /// Assigns each argument to the field of the same name; nothing is checked or derived.
        /// </summary>
        public RepairExamineEntity(long iD, string reportMenuID, DateTime historyRepairDay, int examineType, decimal dayCoefficient, long maxDay, decimal oneMonthCoefficient, decimal twoMonthCoefficient, decimal threeMonthCoefficient, decimal fourMonthCoefficient, decimal fiveMonthCoefficient, decimal sixMonthCoefficient, decimal sevenMonthCoefficient, decimal eightMonthCoefficient, decimal nineMonthCoefficient, decimal tenMonthCoefficient, decimal elevenMonthCoefficient, decimal twelveMonthCoefficient, decimal thirteenUpMonthCoefficient, long createUserID, string createUserName, DateTime createDate, long updateUserID, string updateUserName, DateTime updateDate)
        {
            _ID = iD;
            _ReportMenuID = reportMenuID;
            _HistoryRepairDay = historyRepairDay;
            _ExamineType = examineType;
            _DayCoefficient = dayCoefficient;
            _MaxDay = maxDay;
            _OneMonthCoefficient = oneMonthCoefficient;
            _TwoMonthCoefficient = twoMonthCoefficient;
            _ThreeMonthCoefficient = threeMonthCoefficient;
            _FourMonthCoefficient = fourMonthCoefficient;
            _FiveMonthCoefficient = fiveMonthCoefficient;
            _SixMonthCoefficient = sixMonthCoefficient;
            _SevenMonthCoefficient = sevenMonthCoefficient;
            _EightMonthCoefficient = eightMonthCoefficient;
            _NineMonthCoefficient = nineMonthCoefficient;
            _TenMonthCoefficient = tenMonthCoefficient;
            _ElevenMonthCoefficient = elevenMonthCoefficient;
            _TwelveMonthCoefficient = twelveMonthCoefficient;
            _ThirteenUpMonthCoefficient = thirteenUpMonthCoefficient;
            _CreateUserID = createUserID;
            _CreateUserName = createUserName;
            _CreateDate = createDate;
            _UpdateUserID = updateUserID;
            _UpdateUserName = updateUserName;
            _UpdateDate = updateDate;

        }

        public long ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        public string ReportMenuID
        {
            get { return _ReportMenuID; }
            set { _ReportMenuID = value; }
        }

        public DateTime HistoryRepairDay
        {
            get { return _HistoryRepairDay; }
            set { _HistoryRepairDay = value; }
        }

        public int ExamineType
        {
            get { return _ExamineType; }
            set { _ExamineType = value; }
        }

        public decimal DayCoefficient
        {
            get { return _DayCoefficient; }
            set { _DayCoefficient = value; }
        }

        public long MaxDay
        {
            get { return _MaxDay; }
            set { _MaxDay = value; }
        }

        public decimal OneMonthCoefficient
        {
            get { return _OneMonthCoefficient; }
            set { _OneMonthCoefficient = value; }
        }

        public decimal TwoMonthCoefficient
        {
            get { return _TwoMonthCoefficient; }
            set { _TwoMonthCoefficient = value; }
        }

        public decimal ThreeMonthCoefficient
        {
            get { return _ThreeMonthCoefficient; }
            set { _ThreeMonthCoefficient = value; }
        }

        public decimal FourMonthCoefficient
        {
            get { return _FourMonthCoefficient; }
            set { _FourMonthCoefficient = value; }
        }

        public decimal FiveMonthCoefficient
        {
            get { return _FiveMonthCoefficient; }
            set { _FiveMonthCoefficient = value; }
        }

        public decimal SixMonthCoefficient
        {
            get { return _SixMonthCoefficient; }
            set { _SixMonthCoefficient = value; }
        }

        public decimal SevenMonthCoefficient
        {
            get { return _SevenMonthCoefficient; }
            set { _SevenMonthCoefficient = value; }
        }

        public decimal EightMonthCoefficient
        {
            get { return _EightMonthCoefficient; }
            set { _EightMonthCoefficient = value; }
        }

        public decimal NineMonthCoefficient
        {
            get { return _NineMonthCoefficient; }
            set { _NineMonthCoefficient = value; }
        }

        public decimal TenMonthCoefficient
        {
            get { return _TenMonthCoefficient; }
            set { _TenMonthCoefficient = value; }
        }

        public decimal ElevenMonthCoefficient
        {
            get { return _ElevenMonthCoefficient; }
            set { _ElevenMonthCoefficient = value; }
        }

        public decimal TwelveMonthCoefficient
        {
            get { return _TwelveMonthCoefficient; }
            set { _TwelveMonthCoefficient = value; }
        }

        public decimal ThirteenUpMonthCoefficient
        {
            get { return _ThirteenUpMonthCoefficient; }
            set { _ThirteenUpMonthCoefficient = value; }
        }

        public long CreateUserID
        {
            get { return _CreateUserID; }
            set { _CreateUserID = value; }
        }

        public string CreateUserName
        {
            get { return _CreateUserName; }
            set { _CreateUserName = value; }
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

        public string UpdateUserName
        {
            get { return _UpdateUserName; }
            set { _UpdateUserName = value; }
        }

        public DateTime UpdateDate
        {
            get { return _UpdateDate; }
            set { _UpdateDate = value; }
        }
    }

    /// <summary>
    /// Holds no fields and does all its work through DataSource, so one instance can serve any
    /// number of calls.
    /// </summary>
    public class RepairExamine
    {
        public Base.ReturnCode Save(RepairExamineEntity o, out long id)
        {
            DataTable dt = new DataTable();
            Base.ParameterList par = new Base.ParameterList();
            par.addParameter("@ReportMenuID", SqlDbType.VarChar, 16, o.ReportMenuID);
            par.addParameter("@ExamineType", SqlDbType.Int, 10, o.ExamineType);
            par.addParameter("@HistoryRepairDay", SqlDbType.DateTime, 10, o.HistoryRepairDay);
            par.addParameter("@DayCoefficient", SqlDbType.Decimal, 18, o.DayCoefficient);
            par.addParameter("@MaxDay", SqlDbType.BigInt, 10, o.MaxDay);
            par.addParameter("@OneMonthCoefficient", SqlDbType.Decimal, 18, o.OneMonthCoefficient);
            par.addParameter("@TwoMonthCoefficient", SqlDbType.Decimal, 18, o.TwoMonthCoefficient);
            par.addParameter("@ThreeMonthCoefficient", SqlDbType.Decimal, 18, o.ThreeMonthCoefficient);
            par.addParameter("@FourMonthCoefficient", SqlDbType.Decimal, 18, o.FourMonthCoefficient);
            par.addParameter("@FiveMonthCoefficient", SqlDbType.Decimal, 18, o.FiveMonthCoefficient);
            par.addParameter("@SixMonthCoefficient", SqlDbType.Decimal, 18, o.SixMonthCoefficient);
            par.addParameter("@SevenMonthCoefficient", SqlDbType.Decimal, 18, o.SevenMonthCoefficient);
            par.addParameter("@EightMonthCoefficient", SqlDbType.Decimal, 18, o.EightMonthCoefficient);
            par.addParameter("@NineMonthCoefficient", SqlDbType.Decimal, 18, o.NineMonthCoefficient);
            par.addParameter("@TenMonthCoefficient", SqlDbType.Decimal, 18, o.TenMonthCoefficient);
            par.addParameter("@ElevenMonthCoefficient", SqlDbType.Decimal, 18, o.ElevenMonthCoefficient);
            par.addParameter("@TwelveMonthCoefficient", SqlDbType.Decimal, 18, o.TwelveMonthCoefficient);
            par.addParameter("@ThirteenUpMonthCoefficient", SqlDbType.Decimal, 18, o.ThirteenUpMonthCoefficient);
            // Taken from COSystemLib.Ado.SystemUsers at call time, not from the entity's
            // CreateUserID or UpdateUserID.
            par.addParameter("@UserID", SqlDbType.BigInt, 8, COSystemLib.Ado.SystemUsers.UserID);

            Base.ReturnCode rc = DataSource.RunProc("SR_RepairExamine_Save", par, dt);
            // The id comes from the first column of the first returned row, or is 0 with no row;
            // it is set whatever rc holds.
            if (dt.Rows.Count > 0)
            {
                id = PublicFuction.CNullToInt64(dt.Rows[0][0]);
            }
            else
            {
                id = 0;
            }

            return rc;
        }
        /// <summary>
        /// Rebuilds the id list, keeping only the pieces that parse as long, so the statement gets
        /// only the decimal forms of parsed numbers and commas. Example: " 12,'34', x ,56" splits
        /// into four pieces. " 12" trims to 12 and "'34'" loses its quotes to give 34. "x" fails to
        /// parse and is dropped, which leaves "12,34,56".
        /// </summary>
        public Base.ReturnCode Delete(string ids)
        {
            Base.ReturnCode rc = new Base.ReturnCode();

            StringBuilder sbIds = new StringBuilder();
            // A null ids is split as an empty string instead of throwing.
            foreach (string part in (ids ?? string.Empty).Split(','))
            {
                long value;
                if (long.TryParse(part.Trim().Trim('\''), out value))
                {
                    // Puts a comma only between ids, never at the start or end.
                    if (sbIds.Length > 0)
                        sbIds.Append(",");
                    sbIds.Append(value);
                }
            }

            // Removes rows by ID from SR_RepairCoefficientMonth, the same table that Insert,
            // Update and Get use.
            rc = DataSource.Execute("Delete from SR_RepairCoefficientMonth where id in(" + sbIds.ToString() + ")", null);
            return rc;
        }


        /// <summary>
        /// A single id goes through the same parsing as a list.
        /// </summary>
        public Base.ReturnCode Delete(long id)
        {
            return Delete(id.ToString());
        }

        /// <summary>
        /// Returns only the first row Get finds for the menu id; when there is no row, dt.Rows[0]
        /// throws IndexOutOfRangeException rather than returning null.
        /// </summary>
        public RepairExamineEntity GetEntity(string menuID)
        {
            DataTable dt = Get(menuID);
            return ConvertEntity(dt.Rows[0]);
        }


        /// <summary>
        /// Converts one page of rows in the order the procedure returns them; totalCount is the
        /// procedure's total across all pages, not the length of the list.
        /// </summary>
        public List<RepairExamineEntity> GetListByQuery(int pageSize, int currentPage, string condition, string orderby,
            out int totalCount)
        {
            DataTable dt = GetByQuery(pageSize, currentPage, condition, orderby, out totalCount);

            List<RepairExamineEntity> resulte = new List<RepairExamineEntity>();
            RepairExamineEntity o;
            foreach (DataRow dr in dt.Rows)
            {
                o = ConvertEntity(dr);
                resulte.Add(o);
            }

            return resulte;
        }

        public List<RepairExamineEntity> GetListByQuery(int pageSize, int currentPage, string condition,string HouseIDs, string orderby,
           out int totalCount)
        {
            DataTable dt = GetByQuery(pageSize, currentPage, condition,HouseIDs, orderby, out totalCount);

            List<RepairExamineEntity> resulte = new List<RepairExamineEntity>();
            RepairExamineEntity o;
            foreach (DataRow dr in dt.Rows)
            {
                o = ConvertEntity(dr);
                resulte.Add(o);
            }

            return resulte;
        }

        /// <summary>
        /// Builds one INSERT in which each key becomes a bracketed column name and each value a
        /// quoted literal. Keys and values are appended in the same loop, so they stay paired even
        /// though Hashtable order is not fixed. Example: {ExamineType: "1", MaxDay: ""} gives
        /// ([ExamineType],[MaxDay]) values ('1',Null), or both lists in reverse order.
        /// </summary>
        public Base.ReturnCode Insert(Hashtable ht, out long id)
        {
            IDictionaryEnumerator idEnumerator = ht.GetEnumerator();

            StringBuilder sbInsert = new StringBuilder();
            StringBuilder sbKey = new StringBuilder();
            StringBuilder sbValue = new StringBuilder();

            while (idEnumerator.MoveNext())
            {
                // Column names pass through CStrToSqlStr, lose every space and have ] doubled
                // before being wrapped in brackets; Update does not remove spaces.
                sbKey.Append("[" + PublicFuction.CStrToSqlStr(idEnumerator.Key.ToString()).Replace(" ", "").Replace("]", "]]") + "],");
                // Only an exactly empty string becomes Null here, so a value made of spaces is
                // stored as quoted spaces, unlike in Update.
                if (!idEnumerator.Value.ToString().Equals(""))
                {
                    sbValue.Append("'" + PublicFuction.CStrToSqlStr(idEnumerator.Value.ToString()) + "',");
                }
                else
                {
                    sbValue.Append("Null" + ",");
                }
            }
            if (sbKey.Length > 0)
            {
                sbInsert.AppendLine("Insert into SR_RepairCoefficientMonth ");
                sbInsert.AppendLine("(");
                // Substring drops the trailing comma left by the loop; this runs only after at
                // least one key was added, so the builder is never empty here.
                sbInsert.AppendLine(sbKey.ToString().Substring(0, sbKey.ToString().Length - 1));
                sbInsert.AppendLine(")");
                sbInsert.AppendLine("values");
                sbInsert.AppendLine("(");
                sbInsert.AppendLine(sbValue.ToString().Substring(0, sbValue.ToString().Length - 1));
                sbInsert.AppendLine(")");
                // SCOPE_IDENTITY in the same batch returns the identity value generated by this
                // insert, which becomes the method's id.
                sbInsert.AppendLine("select SCOPE_IDENTITY()");
            }

            DataTable dt=new DataTable();
            // With an empty Hashtable, sbInsert stays empty and an empty command text is passed;
            // id then ends as 0 if no row comes back.
            Base.ReturnCode rc = DataSource.Query(sbInsert.ToString(), null, dt);
            id = dt.Rows.Count > 0 ? PublicFuction.CNullToInt64(dt.Rows[0][0]) : 0;

            return rc;
        }

        /// <summary>
        /// Builds one UPDATE for the row with this ID, setting each Hashtable key to its value.
        /// Non-blank values are quoted with their single quotes doubled, and empty or
        /// whitespace-only values become Null.
        /// </summary>
        public Base.ReturnCode Update(Hashtable ht, long id)
        {
            StringBuilder sbUpdate = new StringBuilder();
            
            IDictionaryEnumerator idEnumerator = ht.GetEnumerator();
            sbUpdate.AppendLine("Update SR_RepairCoefficientMonth Set");
            // count works as a first-item flag: the first pair gets no comma and raises count to
            // 2, and every later pair is preceded by a comma. Example: three entries give Set
            // [A]='x',[B]=Null,[C]='y'.
            int count = 1;
            while (idEnumerator.MoveNext())
            {
                if (count > 1)
                    sbUpdate.Append(",");
                else
                {
                    count++;
                }
                // The key has ] doubled so it stays inside its brackets; the name is not changed
                // in any other way.
                sbUpdate.Append("[" + idEnumerator.Key.ToString().Replace("]", "]]") + "]=");
                if (!idEnumerator.Value.ToString().Trim().Equals(""))
                {
                    sbUpdate.Append("'" + idEnumerator.Value.ToString().Replace("'", "''") + "'");
                }
                else
                {
                    sbUpdate.Append("Null");
                }
            }

            // The header line already makes the builder non-empty, so the where clause is appended
            // on every call.
            if (sbUpdate.Length > 0)
            {
                // id is a long, so only its number is concatenated.
                sbUpdate.AppendLine(" where ID=" + id);
            }
            

            Base.ReturnCode rc = DataSource.Execute(sbUpdate.ToString(), null);
            return rc;
        }
        /// <summary>
        /// Reads every row for one ReportMenuID. It adds a yyyy-mm-dd text form of HistoryRepairDay
        /// (style 120 cut to 10 characters) and the creator's and updater's names from
        /// System_Users.
        /// </summary>
        public DataTable Get(string menuID)
        {
            StringBuilder sbQuery = new StringBuilder();

            // with(nolock) reads without taking shared locks, so rows from uncommitted
            // transactions can be returned.
            sbQuery.AppendLine("select convert(varchar(10),a.HistoryRepairDay,120) HistoryRepairDayFormat,a.*,a4.UserName as CreateUserName,a6.UserName as UpdateUserName from SR_RepairCoefficientMonth a with(nolock) ");
            // Left joins keep rows whose user id has no System_Users match; the name is then null
            // and ConvertEntity stores it as an empty string.
            sbQuery.AppendLine("          left join System_Users a4 with(nolock) on a.CreateUserID=a4.UserID ");
            sbQuery.AppendLine("          left join System_Users a6 with(nolock) on a.UpdateUserID=a6.UserID ");
            sbQuery.AppendLine("where a.ReportMenuID=@ReportMenuID ");

            Base.ParameterList par = new Base.ParameterList();
            par.addParameter("@ReportMenuID", SqlDbType.VarChar, 16, menuID);

            DataTable dt = new DataTable();
            DataSource.Query(sbQuery.ToString(), par, dt);

            return dt;
        }
        /// <summary>
        /// Copies a row into a new entity by column name, so the row must contain every column read
        /// below or the indexer throws. DBNull turns into an empty string, so a null column leaves
        /// the field at its default. Values are parsed from text in the current culture's format.
        /// </summary>
        private RepairExamineEntity ConvertEntity(DataRow dr)
        {
            RepairExamineEntity o = new RepairExamineEntity();

            if (dr["ID"].ToString() != "")
            {
                o.ID = long.Parse(dr["ID"].ToString());
            }

            if (dr["ReportMenuID"].ToString() != "")
            {
                o.ReportMenuID = dr["ReportMenuID"].ToString();
            }

            if (dr["HistoryRepairDay"].ToString() != "")
            {
                // The stored DateTime is turned into text and parsed back, which works when
                // formatting and parsing use the same culture.
                o.HistoryRepairDay = DateTime.Parse(dr["HistoryRepairDay"].ToString());
            }

            if (dr["ExamineType"].ToString() != "")
            {
                o.ExamineType = int.Parse(dr["ExamineType"].ToString());
            }

            if (dr["DayCoefficient"].ToString() != "")
            {
                o.DayCoefficient = decimal.Parse(dr["DayCoefficient"].ToString());
            }

            if (dr["MaxDay"].ToString() != "")
            {
                o.MaxDay = long.Parse(dr["MaxDay"].ToString());
            }

            if (dr["OneMonthCoefficient"].ToString() != "")
            {
                o.OneMonthCoefficient = decimal.Parse(dr["OneMonthCoefficient"].ToString());
            }

            if (dr["TwoMonthCoefficient"].ToString() != "")
            {
                o.TwoMonthCoefficient = decimal.Parse(dr["TwoMonthCoefficient"].ToString());
            }

            if (dr["ThreeMonthCoefficient"].ToString() != "")
            {
                o.ThreeMonthCoefficient = decimal.Parse(dr["ThreeMonthCoefficient"].ToString());
            }

            if (dr["FourMonthCoefficient"].ToString() != "")
            {
                o.FourMonthCoefficient = decimal.Parse(dr["FourMonthCoefficient"].ToString());
            }

            if (dr["FiveMonthCoefficient"].ToString() != "")
            {
                o.FiveMonthCoefficient = decimal.Parse(dr["FiveMonthCoefficient"].ToString());
            }

            if (dr["SixMonthCoefficient"].ToString() != "")
            {
                o.SixMonthCoefficient = decimal.Parse(dr["SixMonthCoefficient"].ToString());
            }

            if (dr["SevenMonthCoefficient"].ToString() != "")
            {
                o.SevenMonthCoefficient = decimal.Parse(dr["SevenMonthCoefficient"].ToString());
            }

            if (dr["EightMonthCoefficient"].ToString() != "")
            {
                o.EightMonthCoefficient = decimal.Parse(dr["EightMonthCoefficient"].ToString());
            }

            if (dr["NineMonthCoefficient"].ToString() != "")
            {
                o.NineMonthCoefficient = decimal.Parse(dr["NineMonthCoefficient"].ToString());
            }

            if (dr["TenMonthCoefficient"].ToString() != "")
            {
                o.TenMonthCoefficient = decimal.Parse(dr["TenMonthCoefficient"].ToString());
            }

            if (dr["ElevenMonthCoefficient"].ToString() != "")
            {
                o.ElevenMonthCoefficient = decimal.Parse(dr["ElevenMonthCoefficient"].ToString());
            }

            if (dr["TwelveMonthCoefficient"].ToString() != "")
            {
                o.TwelveMonthCoefficient = decimal.Parse(dr["TwelveMonthCoefficient"].ToString());
            }

            if (dr["ThirteenUpMonthCoefficient"].ToString() != "")
            {
                o.ThirteenUpMonthCoefficient = decimal.Parse(dr["ThirteenUpMonthCoefficient"].ToString());
            }


            // Names are always assigned, so a null name becomes an empty string rather than
            // staying null.
            o.CreateUserName = dr["CreateUserName"].ToString();
            if (dr["CreateDate"].ToString() != "")
            {
                o.CreateDate = DateTime.Parse(dr["CreateDate"].ToString());
            }

            o.UpdateUserName = dr["UpdateUserName"].ToString();
            if (dr["UpdateDate"].ToString() != "")
            {
                o.UpdateDate = DateTime.Parse(dr["UpdateDate"].ToString());
            }

            return o;
        }

        /// <summary>
        ///  执行分页奇数的查询，查询结果保存到DataTable。
        /// </summary>
        /// <param name="pageSize">页大小</param>
        /// <param name="currentPage">第几页（0，1，2...）</param>
        /// <param name="condition">查询条件</param>
        /// <param name="orderby">排序字段（多个字段用逗号分隔）</param>
        /// <param name="totalCount">总记录数</param>
        /// <returns>返回查询的数据集</returns>
        public DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            //设置存储过程的参数列表
            Base.ParameterList par = new Base.ParameterList();
            // currentPage is passed unchanged as @PageIndex; no offset is computed here.
            par.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            par.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            par.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            par.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);

            //执行存储过程
            DataSet dataSet = new DataSet();
            // Reading Tables[1] needs the procedure to return two result sets, the page first and
            // the count second.
            Base.ReturnCode rc = DataSource.RunProc("SR_RepairExamine_GetByQuery", par, dataSet);

            //返回总记录数
            totalCount = PublicFuction.CNullToInt(dataSet.Tables[1].Rows[0][0]);

            return dataSet.Tables[0];
        }

        public DataTable GetByQuery(int pageSize, int currentPage, string condition,string HouseIDs, string orderby, out int totalCount)
        {
            //设置存储过程的参数列表
            Base.ParameterList par = new Base.ParameterList();
            par.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            par.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            par.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            par.addParameter("@HouseIDs", SqlDbType.NVarChar, 0, HouseIDs);
            par.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);

            //执行存储过程
            DataSet dataSet = new DataSet();
            Base.ReturnCode rc = DataSource.RunProc("SR_RepairExamine_GetByQuery", par, dataSet);

            //返回总记录数
            totalCount = PublicFuction.CNullToInt(dataSet.Tables[1].Rows[0][0]);

            return dataSet.Tables[0];
        }

        /// <summary>
        /// Shorter form that discards the total count.
        /// </summary>
        private DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby)
        {
            int totalCount = 0;
            return GetByQuery(pageSize, currentPage, condition, orderby, out totalCount);
        }

        /// <summary>
        ///  执行查询，返回总记录数。
        /// </summary>
        /// <param name="condition">查询条件</param>
        /// <returns>返回总记录数</returns>
        private int GetByQueryCount(string condition)
        {
            //设置存储过程的参数列表
            Base.ParameterList par = new Base.ParameterList();
            par.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);

            //执行存储过程
            DataSet dataSet = new DataSet();
            // Here the count is in the first result table, whereas GetByQuery reads it from the
            // second.
            Base.ReturnCode rc = DataSource.RunProc("SR_RepairExamine_GetByQueryCount", par, dataSet);

            //返回总记录数
            return PublicFuction.CNullToInt(dataSet.Tables[0].Rows[0][0]);
        }


    }
}
