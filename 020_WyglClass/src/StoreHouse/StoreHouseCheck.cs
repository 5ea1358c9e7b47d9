/*
 * Reads and writes stock-check schemes and their result rows in SQL Server through
 * COSystemLib.DataSource. The query methods start from a "Where 1=1" base, append the caller's
 * strWhere fragment as written, then add a fixed ORDER BY. Query and QueryToCheck also limit rows
 * to departments the current user holds rights to, through @UserID. add and update each build a
 * single batch that is wrapped in SET XACT_ABORT ON and an explicit transaction, so a failing
 * statement rolls back the whole batch. Per-row values arrive as '&'-separated strings whose
 * fields pass through SqlNumber or SqlText before being concatenated.
 */
using System;
using System.Data;
using COSystemLib.Base;

namespace WyglClass.StoreHouse
{
    public class StoreHouseCheck : COSystemLib.BusinessBase
	{
		
		/// <summary>
		/// Hands the base class the scheme table name; nothing else is set up here.
		/// </summary>
		public StoreHouseCheck():base("SH_CheckScheme")
		{
		}

        #region 查询
        public DataTable Query(string strWhere)
        {
            // The join to d matches every storehouse whose code falls in the scheme's From..To
            // code range, so one scheme can repeat once per storehouse; since no column of d is
            // selected, DISTINCT over the selected columns folds those repeats back into one row.
            string Sql = @" SELECT DISTINCT(a.ID), a.*,b.UserName as CreateUserName,c.UserName as UpdateUserName "+
                " FROM SH_CheckScheme a   with (nolock)"+
                "  LEFT JOIN System_Users b   with (nolock) ON a.CreateUserID=b.UserID"+
                "  LEFT JOIN System_Users c   with (nolock) ON a.UpdateUserID=c.UserID"+
                "  LEFT JOIN SH_StoreHouse d   with (nolock) ON d.StoreHouseCode BETWEEN a.FromStoreHouseCode AND a.ToStoreHouseCode";
            // A scheme is kept when a matched storehouse has no department or a department the
            // user has rights to; because d comes from a LEFT JOIN, a scheme whose range matches
            // no storehouse also passes through the "is null" branch.
            Sql += " Where 1=1 and (d.DepartmentID is null or d.DepartmentID in (select DepartmentID from System_UserDepartmentRight   with (nolock) where UserID=@UserID))";
            // strWhere is appended raw after the base condition, so it has to begin with its own
            // connector such as " and ..."; null adds nothing.
            if (strWhere != null)
            {
                Sql += strWhere;
            }
            Sql += " Order By A.ID ";
            DataTable dt = new DataTable();
            ParameterList parms = new ParameterList();
            parms.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, COSystemLib.Ado.SystemUsers.UserID);
            COSystemLib.DataSource.Query(Sql, parms, dt);
            return dt;
        }
        
        public DataTable QueryToCheck(string strWhere)
        {
            // Returns material balance rows joined to material, storehouse and unit name for
            // choosing what to count.
            string Sql = " SELECT a.*,b.MaterialCode,b.MaterialName,b.Spec,c.StoreHouseName,a1.ParamValueName as UnitName"+
                " FROM SH_MaterialBalance a   with (nolock)"+
                " LEFT JOIN SH_Material b   with (nolock) ON a.MaterialID=b.ID"+
                " LEFT JOIN SH_StoreHouse c   with (nolock) ON a.StoreHouseID=c.ID"+    
                "  Left join System_ParamValue a1 with (nolock) on b.Unit=convert(varchar(20),a1.ParamValueID) and a1.ParamTypeID = 1060 "+
                " LEFT JOIN dbo.SH_StoreHouseBill shb WITH(NOLOCK) ON shb.BillNo=a.BatchNo ";
            // Testing c.DepartmentID in the WHERE clause drops balances whose storehouse is
            // missing or has a null department, even though c is a LEFT JOIN.
            Sql += " Where 1=1 AND A.BatchNo IS NOT NULL AND A.Amount<>0 and c.DepartmentID in (select DepartmentID from System_UserDepartmentRight  with (nolock)  where UserID=@UserID)";
            if (strWhere != null)
            {
                Sql += strWhere;
            }
            Sql += " Order By A.StoreHouseID,A.MaterialID,A.CreateDate";
            DataTable dt = new DataTable();
            ParameterList parms = new ParameterList();
            parms.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, COSystemLib.Ado.SystemUsers.UserID);
            COSystemLib.DataSource.Query(Sql, parms, dt);
            return dt;
        }

        public DataTable QueryCheckResult(string strWhere)
        {
            // Unlike the other two queries there is no department filter here, and no parameters
            // are passed.
            string Sql = " SELECT a.*,b.MaterialCode,b.MaterialName,b.Spec,c.StoreHouseName,d.BillNo as StoreHouseBillNo,a1.ParamValueName as UnitName"+
                " FROM SH_CheckResult a   with (nolock)"+
                " LEFT JOIN SH_Material b   with (nolock) ON a.MaterialID=b.ID"+
                " LEFT JOIN SH_StoreHouse c  with (nolock)  ON a.StoreHouseID=c.ID"+
                " LEFT JOIN SH_StoreHouseBill d   with (nolock) ON d.ID=a.StoreHouseBillID"+
                "  Left join System_ParamValue a1 with (nolock) on b.Unit=convert(varchar(20),a1.ParamValueID) and a1.ParamTypeID = 1060 " ;
            Sql += " Where 1=1 ";
            if (strWhere != null)
            {
                Sql += strWhere;
            }
            Sql += " Order By A.StoreHouseID,A.MaterialID ";
            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(Sql, null, dt);
            return dt;
        }

        public ReturnCode InsertCheckDetail(string CheckSchemeID, string StoreHouseID, string MaterialCode,string Price, string Amount)
        {
            // INSERT ... SELECT takes the material ID from SH_Material by code: no matching code
            // inserts nothing, and several materials with the same code insert one row each;
            // AccountAmount and AccountBalance are fixed at 0.
            string strSql =
                @" INSERT INTO SH_CheckResult
                (CheckSchemeID,MaterialID,StoreHouseID,AccountAmount,UpdateUserID,UpdateDate,AccountPrice,AccountBalance,ActualAmount,AdjustBalance)
                SELECT @CheckSchemeID,A.ID,@StoreHouseID,0,@UpdateUserID,GETDATE(),@AccountPrice,0,@ActualAmount,@AdjustBalance FROM SH_Material A WHERE MaterialCode = @MaterialCode";
            ParameterList parms = new ParameterList();
            parms.addParameter("@CheckSchemeID", System.Data.SqlDbType.BigInt, 50, CheckSchemeID);
            parms.addParameter("@MaterialCode",System.Data.SqlDbType.VarChar,50,MaterialCode);
            parms.addParameter("@StoreHouseID", System.Data.SqlDbType.BigInt, 50, StoreHouseID);
            parms.addParameter("@ActualAmount", System.Data.SqlDbType.Decimal, 50, Amount);
            parms.addParameter("@UpdateUserID", System.Data.SqlDbType.VarChar, 50, COSystemLib.Ado.SystemUsers.UserID);
            parms.addParameter("@AccountPrice", System.Data.SqlDbType.Decimal, 50, Price);
            // Convert.ToDecimal uses the current culture, turns null into 0 and throws on
            // non-numeric text; e.g. Price "2.5" and Amount "4" give AdjustBalance 10.0.
            parms.addParameter("@AdjustBalance", System.Data.SqlDbType.Decimal, 50, Convert.ToDecimal(Price) * Convert.ToDecimal(Amount));
            return COSystemLib.DataSource.Execute(strSql, parms);
        }

        public int add(string SchemeName, string ToDate, string FromStoreHouseCode, string ToStoreHouseCode, string FromMaterialCode, string ToMaterialCode, string CreateUserID, string UpdateUserID, string Remark, string[] CheckResult)
        {
            // The scheme row is inserted first so that SCOPE_IDENTITY in the detail block picks up
            // its new ID.
            string strSql = "INSERT INTO SH_CheckScheme(SchemeName,ToDate,FromStoreHouseCode,ToStoreHouseCode,FromMaterialCode,ToMaterialCode,CreateUserID,UpdateUserID,Remark) VALUES('" + SqlText(SchemeName) +
            "','" + SqlText(ToDate) + "','" + SqlText(FromStoreHouseCode) + "','" + SqlText(ToStoreHouseCode) + "','" + SqlText(FromMaterialCode) + "','" + SqlText(ToMaterialCode) + "'," + SqlNumber(CreateUserID) + "," + SqlNumber(UpdateUserID) + ",'" + SqlText(Remark) + "') ";

            string strInsert;
            string strDetail = "declare @CheckSchemeID bigint \r\ndeclare @MaterialID bigint \r\ndeclare @StoreHouseID bigint \r\n";
            // Every detail INSERT reads @CheckSchemeID, so this assignment must stay between the
            // header insert and the first detail row.
            strDetail += " SELECT @CheckSchemeID=SCOPE_IDENTITY() ";
            if (CheckResult != null)
            {
                string temp;
                string StoreHouseID; string MaterialID; string BatchNo; string Price; string Balance; string AccountAmount; string ActualAmount; string AdjustBalance; string LossProfitRemark;
                // Field layout of each entry: 0 row ID (not read here), 1 StoreHouseID, 2
                // MaterialID, 3 BatchNo, 4 Price, 5 AccountBalance, 6 AccountAmount, 7
                // ActualAmount, 8 AdjustBalance, 9 LossProfitRemark; an entry with fewer than ten
                // fields throws IndexOutOfRangeException.
                foreach (string res in CheckResult)
                {
                    temp = res;
                    StoreHouseID = SqlNumber(temp.Split('&')[1]);
                    MaterialID = SqlNumber(temp.Split('&')[2]);
                    BatchNo = SqlText(temp.Split('&')[3]);
                    Price = SqlNumber(temp.Split('&')[4]);
                    Balance = SqlNumber(temp.Split('&')[5]);
                    AccountAmount = SqlNumber(temp.Split('&')[6]);
                    ActualAmount = SqlNumber(temp.Split('&')[7]);
                    AdjustBalance = SqlNumber(temp.Split('&')[8]);
                    LossProfitRemark = SqlText(temp.Split('&')[9]);
                    strInsert = " INSERT INTO SH_CheckResult(" +
                    "CheckSchemeID,MaterialID,BatchNo,StoreHouseID,AccountAmount,ActualAmount,UpdateUserID,AccountPrice,AccountBalance,AdjustBalance,LossProfitRemark )" +
                    "Values(@CheckSchemeID," + MaterialID + ",'" + BatchNo + "'," + StoreHouseID + "," + AccountAmount + "," + ActualAmount + "," + SqlNumber(UpdateUserID) + "," + Price + "," + Balance + "," + AdjustBalance + ",'" + LossProfitRemark + "') ";
                    strDetail += strInsert;
                }
            }
            strSql += strDetail;
            // With XACT_ABORT on, any runtime error aborts and rolls back the header and every
            // detail row together.
            strSql = "SET XACT_ABORT ON \r\nBEGIN TRANSACTION \r\n" + strSql + " \r\nCOMMIT TRANSACTION";
            return COSystemLib.DataSource.Execute(strSql, null).Code;

        }

        public int update(string ID, string UpdateUserID, string UpdateDate, string[] CheckResult)
        {
            string strCount = " declare @CheckResultCount int \r\n";
            // The count is taken once, before any row statement runs, so inserts made later in the
            // same batch do not switch later rows to the UPDATE branch.
            strCount += " SELECT @CheckResultCount=count(ID) FROM SH_CheckResult WHERE CheckSchemeID=" + SqlNumber(ID);
            string strUpdate = "";
            if (CheckResult != null)
            {
                string temp;
                string ID3; string StoreHouseID; string MaterialID; string BatchNo; string Price; string Balance; string AccountAmount; string ActualAmount; string AdjustBalance; string LossProfitRemark;
                foreach (string res in CheckResult)
                {
                    temp = res;
                    ID3 = SqlNumber(temp.Split('&')[0]);
                    StoreHouseID = SqlNumber(temp.Split('&')[1]);
                    MaterialID = SqlNumber(temp.Split('&')[2]);
                    BatchNo = SqlText(temp.Split('&')[3]);
                    Price = SqlNumber(temp.Split('&')[4]);
                    Balance = SqlNumber(temp.Split('&')[5]);
                    AccountAmount = SqlNumber(temp.Split('&')[6]);
                    ActualAmount = SqlNumber(temp.Split('&')[7]);
                    AdjustBalance = SqlNumber(temp.Split('&')[8]);
                    LossProfitRemark = SqlText(temp.Split('&')[9]);
                    // If the scheme already has result rows, each entry updates the row whose ID
                    // is in field 0; if it has none, each entry is inserted under this scheme ID,
                    // using the same field layout as add.
                    strUpdate += " IF @CheckResultCount>0  UPDATE SH_CheckResult SET StoreHouseID=" + StoreHouseID + ",MaterialID=" + MaterialID + ",BatchNo='" + BatchNo + "',AccountAmount=" + AccountAmount + ",ActualAmount=" + ActualAmount + ",AccountPrice=" + Price + ",AccountBalance=" + Balance + ",AdjustBalance=" + AdjustBalance + ",LossProfitRemark='" + LossProfitRemark + "' WHERE ID=" + ID3 +
                        " \r\n ELSE  INSERT INTO SH_CheckResult(CheckSchemeID,MaterialID,BatchNo,StoreHouseID,AccountAmount,ActualAmount,UpdateUserID,AccountPrice,AccountBalance,AdjustBalance,LossProfitRemark)" +
                        "Values(" + SqlNumber(ID) + "," + MaterialID + ",'" + BatchNo + "'," + StoreHouseID + "," + AccountAmount + "," + ActualAmount + "," + SqlNumber(UpdateUserID) + "," + Price + "," + Balance + "," + AdjustBalance + ",'" + LossProfitRemark + "') ";
                }
            }
            strCount += strUpdate;
            strCount = "SET XACT_ABORT ON \r\nBEGIN TRANSACTION \r\n" + strCount + " \r\nCOMMIT TRANSACTION";
            return COSystemLib.DataSource.Execute(strCount, null).Code;
        }

         public int delete(string CID)//批量删除方法
        {
            // Each comma-separated piece goes through SqlNumber, so numeric IDs stay bare and
            // anything else becomes a quoted literal; CID must not be null, because the loop below
            // splits safeCID.
            string safeCID = CID == null ? null : string.Join(",", Array.ConvertAll<string, string>(CID.Split(','), SqlNumber));
            string strCount = "declare @countofnotnullresult int declare @count int";
            // @count starts as the number of listed schemes that exist, so subtracting the count
            // left afterwards gives the number actually deleted.
            strCount += " Select @count= Count(*) From SH_CheckScheme   with (nolock) Where ID IN( " + safeCID + ") \n";
            foreach (string strID in safeCID.Split(','))
            {
                // Only result rows with a non-zero StoreHouseBillID block deletion; rows where it
                // is NULL fail the <> test and do not count.
                strCount += " SELECT  @countofnotnullresult=count(ID) FROM SH_CheckResult   with (nolock) WHERE StoreHouseBillID <>0 AND CheckSchemeID=" + strID + " \n";
                // A scheme and its results are removed together only when no result row is linked
                // to a bill; e.g. IDs "5,6,7" where 6 has a bill give 3 - 1 = 2.
                strCount +=
                    " IF  @countofnotnullresult<1  BEGIN  DELETE SH_CheckResult WHERE CheckSchemeID=" + strID + " DELETE SH_CheckScheme WHERE ID=" + strID + " END";
            }
            strCount += " Select @count=@count- Count(*) From SH_CheckScheme   with (nolock) Where ID IN( " + safeCID + ") \n";
            strCount += " Select @count \n";
            strCount = "SET XACT_ABORT ON \r\nBEGIN TRANSACTION \r\n" + strCount + " \r\nCOMMIT TRANSACTION";
            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(strCount, null, dt);
            // Variable assignments return no result sets, so the first table holds only the final
            // Select @count.
            return PublicFuction.CNullToInt(dt.Rows[0][0]);
        }

        public int CheckInOutBill(string UpdateUserID, string UpdateDate, string[] CheckResult, out string result)
        {
            int successAmount = 0;
            int failAmount = 0;
            string failId = "";
            string temp; string ID3; string ActualAmount;
            // Each non-empty entry runs its own procedure call and no transaction spans the loop,
            // so rows that succeed stay adjusted when a later row fails.
            foreach (string res in CheckResult)
            {
                if (string.IsNullOrEmpty(res)) continue;
                temp = res;
                ID3 = temp.Split('&')[0];
                // Here field 6 is what is sent as the actual amount, and field 0 is the result row
                // ID.
                ActualAmount = temp.Split('&')[6];
                COSystemLib.Base.ReturnCode rc = AdjustingInventory(ID3, ActualAmount, UpdateUserID, UpdateDate);
                if (rc.Code < 0)
                {
                    failAmount++;
                    // Failures collect as "ID|summary&"; the trailing '&' is cut off after the
                    // loop.
                    failId += ID3 + "|" + rc.Summary + "&";
                    continue;
                }
                else
                {
                    successAmount++;
                }
            }
            if (failId.Length > 0)
                failId = failId.Substring(0, failId.Length - 1);
            // The text is a summary message with the success and failure counts, then '#' and the
            // failure list; the return value is only the success count.
            result = "盘亏盘赢，" + successAmount + "条成功，" + failAmount + "条失败#" + failId;
            return successAmount;
        }

        public ReturnCode AdjustingInventory(string id, string actualAmount, string opUserID, string inOutOpdate)
        {
            ParameterList parms = new ParameterList();

            parms.addParameter("@ID",System.Data.SqlDbType.BigInt,8,id);
            parms.addParameter("@ActualAmount",System.Data.SqlDbType.Decimal,9,actualAmount);
            parms.addParameter("@OpUserID", System.Data.SqlDbType.BigInt, 8, opUserID);
            parms.addParameter("@InOutOpdate", System.Data.SqlDbType.DateTime, 8, inOutOpdate);
            // SH_AdjustingInventory does the adjustment; the known negative codes below get a
            // fixed message, and any other code keeps whatever summary RunProc set.
            ReturnCode rt = COSystemLib.DataSource.RunProc("SH_AdjustingInventory",parms);
            if (rt.Code == -9100)
                rt.Summary = "帐存数量与库存数量一致";
            if (rt.Code == -9200)
                rt.Summary = "已经存在盘亏盘盈单";
            if (rt.Code == -9300)
                rt.Summary = "该月已月结";
            if (rt.Code == -9400)
                rt.Summary = "上月未月结";
            if (rt.Code == -9900)
                rt.Summary = "没有足够剩余的数量";
            // -9004 and -9003 get the same messages as -9400 and -9300.
            if (rt.Code == -9004)
                rt.Summary = "上月未月结";
            if (rt.Code == -9003)
                rt.Summary = "该月已月结";
            return rt;
        }

        public bool IsCheck(long Id)
        {
            // ISNULL makes an unset flag read as 0; Id is a long, so the concatenation can only
            // add digits.
            string Sql = "SELECT  ISNULL(IsCheck,0) as IsCheck FROM SH_CheckScheme   with (nolock) WHERE ID=" + Id + " \r\n";
            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(Sql, null, dt);
            // A missing scheme and any flag other than 1 both return false.
            if (dt.Rows.Count > 0)
            {
                if (dt.Rows[0]["IsCheck"].ToString() == "1")
                {
                    return true;
                }
            }
            return false;
           
        }

        public int SchemeCheck(long Id, long CheckUserId)
        {
            // No current-state guard: checking an already checked scheme overwrites CheckUserId
            // and CheckDate.
            string Sql = "update SH_CheckScheme set IsCheck=1,CheckUserId=@CheckUserId,CheckDate=GETDATE() where ID=@ID";
            ParameterList parms = new ParameterList();
            parms.addParameter("@CheckUserId",System.Data.SqlDbType.BigInt,0,CheckUserId);
            parms.addParameter("@ID", System.Data.SqlDbType.BigInt, 0, Id);
            ReturnCode rc = COSystemLib.DataSource.Execute(Sql, parms);
            return rc.Code;
        }


        public bool IsUnCheck(long Id)
        {
            string Sql = "SELECT  ISNULL(IsCheck,0) as IsCheck FROM SH_CheckScheme   with (nolock) WHERE ID=" + Id + " \r\n";
            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(Sql, null, dt);
            if (dt.Rows.Count > 0)
            {
                // True only for a flag of 0 or NULL; a missing ID returns false, so IsCheck and
                // IsUnCheck are both false for an unknown scheme.
                if (dt.Rows[0]["IsCheck"].ToString() == "0")
                {
                    return true;
                }
            }
            return false;
        }

        public int SchemeUnCheck(long Id)
        {
            // nullif('','') yields NULL, so CheckDate is cleared; IsCheck!=0 leaves schemes that
            // are already 0 or NULL untouched.
            string Sql = "update SH_CheckScheme set IsCheck=0,CheckUserId='',CheckDate=cast(nullif('','') as datetime)  where ID=@ID AND IsCheck!=0";
            ParameterList parms = new ParameterList();
            parms.addParameter("@ID", System.Data.SqlDbType.BigInt, 0, Id);
            ReturnCode rc = COSystemLib.DataSource.Execute(Sql, parms);
            return rc.Code;
        }

        /// <summary>
        /// Doubles single quotes so the value sits inside a quoted literal, e.g. a'b becomes a''b;
        /// null stays null, and concatenating it produces the empty literal ''.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Null or empty becomes the keyword NULL; text that parses as an invariant-culture decimal
        /// with sign, point or exponent goes in bare ("12.5", "-3e2"); anything else, such as
        /// "1,5", becomes a quoted literal with quotes doubled.
        /// </summary>
        private static string SqlNumber(string value)
        {
            decimal number;
            if (string.IsNullOrEmpty(value))
                return "NULL";
            if (decimal.TryParse(value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out number))
                return value;
            return "'" + value.Replace("'", "''") + "'";
        }
        
        #endregion
	}
}
