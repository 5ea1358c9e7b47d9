/*
 * Reads and writes land records in the ProjectExpand_LandData table of SQL Server through
 * SqlHelper, and passes every caller-supplied value as a SqlParameter. Each query method builds
 * its SQL text and parameter array locally and runs it with one shared connection string, so no
 * other state carries over between calls. Insert and update save the first element of a model
 * list, and lookups return either a DataTable or the list that MLandData.Init builds from a data
 * reader. The paged search and the count query build the same optional filters, so a caller pairs
 * GetLandDataByCount with GetLandDataByPage to work out page totals.
 */
using System;
using System.Data;
using System.Configuration;
using System.Data.SqlClient;
using System.Text;
using COSystemLib.Base;
using System.Collections.Generic;

namespace Zalbevo.SqlServer
{
    /// <summary>
    /// Instances carry no fields, so the instance methods (insert, update, delete) behave the same
    /// on any object, and the static methods need no object at all.
    /// </summary>
    public class DLandData
    {
        /// <summary>
        /// Read from the ConnectionString app setting and passed through PublicFuction.Decrypt
        /// once, when the type is first used; every query below reuses this value, and an exception
        /// thrown here surfaces as a TypeInitializationException on the first call into the class.
        /// </summary>
        private static string PubConnStr = COSystemLib.Base.PublicFuction.Decrypt(ConfigurationSettings.AppSettings["ConnectionString"]);
        //默认构造函数
        public DLandData()
        { }
        /// <summary>
        /// The finalizer and Dispose both have empty bodies, because the class keeps no resource of
        /// its own to release.
        /// </summary>
        ~DLandData()
        { }
        public virtual void Dispose()
        {
        }

        /// <summary>
        /// 保存土地数据
        /// </summary>
        /// <param name="_MLandData"></param>
        /// <returns></returns>
        public int AddLandData(List<Zalbevo.Model.MLandData> _MLandData)
        {
            // Only _MLandData[0] is written; further elements are ignored, and an empty list
            // throws ArgumentOutOfRangeException at the first index assignment. The result starts
            // at 0 and is replaced by the identity of the inserted row.
            int ineffectiveRows = 0;
            string strSQL = "";
            // The assignments below fill these parameters by index, so a parameter added or
            // reordered here must be matched there and in the INSERT column list.
            SqlParameter[] parameters ={
                       new SqlParameter ( "@StateID",     SqlDbType.VarChar, 20),
                       new SqlParameter ( "@ProvinceID",  SqlDbType.VarChar, 20),
                       new SqlParameter ( "@CityID",      SqlDbType.VarChar, 20),
                       new SqlParameter ( "@CountyID",    SqlDbType.VarChar, 20),
                       new SqlParameter ( "@LandType",    SqlDbType.VarChar, 50 ),
                       new SqlParameter ( "@LandNo",      SqlDbType.VarChar, 50 ),
                       new SqlParameter ( "@Title",       SqlDbType.VarChar, 50 ),
                       new SqlParameter ( "@SignDate",    SqlDbType.DateTime ),
                       new SqlParameter ( "@TransferDate",SqlDbType.DateTime ),
                       new SqlParameter ( "@CautionMoney",SqlDbType.Float ),
                       new SqlParameter ( "@Address",     SqlDbType.VarChar, 200 ),
                       new SqlParameter ( "@TransferArea",SqlDbType.Float ),
                       new SqlParameter ( "@TransferArea2", SqlDbType.Float ),
                       new SqlParameter ( "@UseType",       SqlDbType.VarChar, 50 ),
                       new SqlParameter ( "@FAR",           SqlDbType.VarChar, 50 ),
                       new SqlParameter ( "@PriceStarting",     SqlDbType.Float ),
                       new SqlParameter ( "@PriceTransfer",     SqlDbType.Float ),
                       new SqlParameter ( "@ToPriceStarting",   SqlDbType.Float ),
                       new SqlParameter ( "@ConstructionArea",  SqlDbType.Float ),
                       new SqlParameter ( "@CompanyName",       SqlDbType.VarChar, 100 ),
                       new SqlParameter ( "@Status",            SqlDbType.VarChar, 50 ),
                       new SqlParameter ( "@PublishTime",       SqlDbType.DateTime ),
                       new SqlParameter ( "@CreateUserID",      SqlDbType.Int, 4 ),
                       new SqlParameter ( "@CreateDate",        SqlDbType.DateTime ),
                       new SqlParameter ( "@latlng",            SqlDbType.NVarChar, 500 ),
                       new SqlParameter ( "@isGarvaNor",      SqlDbType.Int, 4 ) 
                                       };
            //---------------------------------------------------------
            parameters[0].Value  =  _MLandData[0].StateID ;
            parameters[1].Value  =  _MLandData[0].ProvinceID ;
            parameters[2].Value  =  _MLandData[0].CityID ;
            parameters[3].Value  =  _MLandData[0].CountyID ;
            parameters[4].Value  =  _MLandData[0].LandType ;
            parameters[5].Value  =  _MLandData[0].LandNo ;
            parameters[6].Value  =  _MLandData[0].Title ;
            parameters[7].Value  =  _MLandData[0].SignDate ;
            parameters[8].Value  =  _MLandData[0].TransferDate ;
            parameters[9].Value  =  _MLandData[0].CautionMoney ;
            parameters[10].Value =  _MLandData[0].Address ;
            parameters[11].Value =  _MLandData[0].TransferArea ;
            parameters[12].Value =  _MLandData[0].TransferArea2 ;
            parameters[13].Value =  _MLandData[0].UseType ;
            parameters[14].Value =  _MLandData[0].FAR ;
            parameters[15].Value =  _MLandData[0].PriceStarting ;
            parameters[16].Value =  _MLandData[0].PriceTransfer ;
            parameters[17].Value =  _MLandData[0].ToPriceStarting ;
            parameters[18].Value =  _MLandData[0].ConstructionArea ; 
            parameters[19].Value =  _MLandData[0].CompanyName ;
            parameters[20].Value =  _MLandData[0].Status ;
            parameters[21].Value =  _MLandData[0].PublishTime ;
            parameters[22].Value =  _MLandData[0].CreateUserID ;
            parameters[23].Value =  _MLandData[0].CreateDate ;
            parameters[24].Value =  _MLandData[0].latlng;
            // The model property isGreentTown supplies the value for the isGarvaNor column.
            parameters[25].Value = _MLandData[0].isGreentTown;
            //------------------SQL 语句-------------------------------
            strSQL = @"INSERT INTO [ProjectExpand_LandData]
                    ([StateID] ,[ProvinceID] ,[CityID] ,[CountyID] ,[LandType] ,[LandNo] ,[Title] ,[SignDate] ,[TransferDate] ,[CautionMoney] ,[Address] ,[TransferArea] ,[TransferArea2] ,[UseType] ,[FAR] ,[PriceStarting] ,[PriceTransfer] ,[ToPriceStarting] ,[ConstructionArea] ,[CompanyName] ,[Status] ,[PublishTime] ,[CreateUserID] ,[CreateDate] ,[latlng] ,[isGarvaNor])
                    VALUES
                    (@StateID  ,@ProvinceID  ,@CityID  ,@CountyID  ,@LandType  ,@LandNo  ,@Title  ,@SignDate  ,@TransferDate  ,@CautionMoney  ,@Address  ,@TransferArea  ,@TransferArea2  ,@UseType  ,@FAR  ,@PriceStarting  ,@PriceTransfer   ,@ToPriceStarting ,@ConstructionArea  ,@CompanyName  ,@Status  ,@PublishTime  ,@CreateUserID  ,@CreateDate   ,@latlng  ,@isGarvaNor )
                    SELECT @@IDENTITY AS LandID ";
            //-------------------执行 SQL 语句------------------------------
            DataTable results = new DataTable();
            // The INSERT yields no result set, so Tables[0] is the one produced by SELECT
            // @@IDENTITY: a single row whose LandID cell holds the identity value the insert
            // generated.
            results = SqlHelper.ExecuteDataset(PubConnStr, CommandType.Text, strSQL, parameters).Tables[0];
            // If no table row comes back, ineffectiveRows stays 0, so a caller can read 0 as no
            // identity returned.
            if (results != null && results.Rows.Count > 0)
            {
                // The identity arrives as a numeric value; converting it to its string and parsing
                // it turns, for example, 1234 into the int 1234 that the caller receives.
                ineffectiveRows = Int32.Parse(results.Rows[0]["LandID"].ToString());
            }
            return ineffectiveRows;
        }  


        /// <summary>
        /// 根据ID查询土地数据信息
        /// </summary>
        /// <param name="LandID"></param>
        /// <returns></returns>
        public static List<Zalbevo.Model.MLandData> GetLandDataByID (int LandID)
        {
            // Selects the row whose LandID equals the argument and, unlike the paged search, also
            // reads latlng and isGarvaNor.
            string strSQL = "";
            SqlParameter[] parameters = {
                                            new SqlParameter("@LandID",        SqlDbType.Int,          4 )
                                        };
            //------------------------------------------------------
            parameters[0].Value  =   LandID ;
            //---------------SQL 语句------------------------------
            strSQL  =  @"SELECT [LandID] ,[StateID] ,[ProvinceID] ,[CityID] ,[CountyID] ,[LandType] ,[LandNo] ,[Title] ,[SignDate] ,[TransferDate] ,[CautionMoney] ,[Address] ,[TransferArea] ,[TransferArea2] ,[UseType] ,[FAR] ,[PriceStarting] ,[PriceTransfer]  ,[ToPriceStarting] ,[ConstructionArea] ,[CompanyName] ,[Status] ,[PublishTime] ,[CreateUserID] ,[CreateDate] ,[UpdateUserID] ,[UpdateDate] ,[latlng] ,[isGarvaNor]
                         FROM [ProjectExpand_LandData]
                        WHERE LandID = @LandID ";
            // The reader is handed to Init while still open, and whatever list Init builds from
            // the matching row, if there is one, is returned as is.
            SqlDataReader results = SqlHelper.ExecuteReader(PubConnStr, CommandType.Text, strSQL, parameters);
            //------------执行 SQL 语句--------------------------------
            return Zalbevo.Model.MLandData.Init(results);
        }
        
        
        /// <summary>
        /// 根据ID更新土地数据信息
        /// </summary>
        /// <param name="LandID"></param>
        /// <returns></returns>
        public bool UpdateLandDataByID(int LandID ,List<Zalbevo.Model.MLandData> _MLandData)
        {
            // Overwrites the listed columns of the row whose LandID equals the argument with
            // values from _MLandData[0]; the model's own LandID plays no part. PublishTime,
            // CreateDate and CreateUserID are not in the SET list and keep their stored values.
            // Returns true when at least one row changed and false when no row has that LandID.
            string strSQL = "";
            // As in AddLandData, the index assignments below depend on this order; @LandID sits
            // last, at index 25.
            SqlParameter[] parameters = {
                       new SqlParameter ( "@StateID",         SqlDbType.VarChar, 20),
                       new SqlParameter ( "@ProvinceID",      SqlDbType.VarChar, 20),
                       new SqlParameter ( "@CityID",          SqlDbType.VarChar, 20),
                       new SqlParameter ( "@CountyID",        SqlDbType.VarChar, 20),
                       new SqlParameter ( "@LandType",        SqlDbType.VarChar, 50 ),
                       new SqlParameter ( "@LandNo",          SqlDbType.VarChar, 50 ),
                       new SqlParameter ( "@Title",           SqlDbType.VarChar, 50 ),
                       new SqlParameter ( "@SignDate",        SqlDbType.DateTime ),
                       new SqlParameter ( "@TransferDate",    SqlDbType.DateTime ),
                       new SqlParameter ( "@CautionMoney",    SqlDbType.Float ),
                       new SqlParameter ( "@Address",         SqlDbType.VarChar, 200 ),
                       new SqlParameter ( "@TransferArea",    SqlDbType.Float ),
                       new SqlParameter ( "@TransferArea2",   SqlDbType.Float ),
                       new SqlParameter ( "@UseType",         SqlDbType.VarChar, 50 ),
                       new SqlParameter ( "@FAR",             SqlDbType.VarChar, 50 ),
                       new SqlParameter ( "@PriceStarting",   SqlDbType.Float ),
                       new SqlParameter ( "@PriceTransfer",   SqlDbType.Float ),
                       new SqlParameter ( "@ToPriceStarting", SqlDbType.Float ),
                       new SqlParameter ( "@ConstructionArea",SqlDbType.Float ),
                       new SqlParameter ( "@CompanyName",     SqlDbType.VarChar, 100 ),
                       new SqlParameter ( "@Status",          SqlDbType.VarChar, 50 ),
                       new SqlParameter ( "@UpdateUserID",    SqlDbType.Int, 4 ),
                       new SqlParameter ( "@CreateDate",      SqlDbType.DateTime ),
                       new SqlParameter ( "@latlng",          SqlDbType.NVarChar, 500 ),
                       new SqlParameter ( "@isGarvaNor",    SqlDbType.Int, 4 ),
                       new SqlParameter ( "@LandID",          SqlDbType.Int, 4 )
                          
                                     };
            //---------------------------------------------------------
            parameters[0].Value  =  _MLandData[0].StateID ;
            parameters[1].Value  =  _MLandData[0].ProvinceID ;
            parameters[2].Value  =  _MLandData[0].CityID ;
            parameters[3].Value  =  _MLandData[0].CountyID ;
            parameters[4].Value  =  _MLandData[0].LandType ;
            parameters[5].Value  =  _MLandData[0].LandNo ;
            parameters[6].Value  =  _MLandData[0].Title ;
            parameters[7].Value  =  _MLandData[0].SignDate ;
            parameters[8].Value  =  _MLandData[0].TransferDate ;
            parameters[9].Value  =  _MLandData[0].CautionMoney ;
            parameters[10].Value =  _MLandData[0].Address ;
            parameters[11].Value =  _MLandData[0].TransferArea ;
            parameters[12].Value =  _MLandData[0].TransferArea2 ;
            parameters[13].Value =  _MLandData[0].UseType ;
            parameters[14].Value =  _MLandData[0].FAR ;
            parameters[15].Value =  _MLandData[0].PriceStarting ;
            parameters[16].Value =  _MLandData[0].PriceTransfer ;
            parameters[17].Value =  _MLandData[0].ToPriceStarting ;
            parameters[18].Value =  _MLandData[0].ConstructionArea ; 
            parameters[19].Value =  _MLandData[0].CompanyName ;
            parameters[20].Value =  _MLandData[0].Status ;
            parameters[21].Value =  _MLandData[0].CreateUserID ;
            // The model's UpdateDate is bound to the parameter named @CreateDate, which the SET
            // clause writes into the UpdateDate column.
            parameters[22].Value =  _MLandData[0].UpdateDate ;
            parameters[23].Value =  _MLandData[0].latlng;
            parameters[24].Value = _MLandData[0].isGreentTown;
            // The key comes from the method argument, not from the list element.
            parameters[25].Value =  LandID ;
            //-----------SQL 语句--------------------------------
            strSQL = @"UPDATE  [ProjectExpand_LandData]
                           SET [StateID]            =   @StateID 
                              ,[ProvinceID]         =   @ProvinceID
                              ,[CityID]             =   @CityID
                              ,[CountyID]           =   @CountyID
                              ,[LandType]           =   @LandType
                              ,[LandNo]             =   @LandNo
                              ,[Title]              =   @Title 
                              ,[SignDate]           =   @SignDate
                              ,[TransferDate]       =   @TransferDate
                              ,[CautionMoney]       =   @CautionMoney
                              ,[Address]            =   @Address
                              ,[TransferArea]       =   @TransferArea
                              ,[TransferArea2]      =   @TransferArea2
                              ,[UseType]            =   @UseType
                              ,[FAR]                =   @FAR
                              ,[PriceStarting]      =   @PriceStarting
                              ,[PriceTransfer]      =   @PriceTransfer
                              ,[ToPriceStarting]    =   @ToPriceStarting
                              ,[ConstructionArea]   =   @ConstructionArea
                              ,[CompanyName]        =   @CompanyName
                              ,[Status]             =   @Status
                              ,[UpdateUserID]       =   @UpdateUserID
                              ,[UpdateDate]         =   @CreateDate
                              ,[latlng]             =   @latlng
                              ,[isGarvaNor]       =   @isGarvaNor    
                         WHERE LandID = @LandID";
            //------------------执行 SQL 语句-------------------------
            return SqlHelper.ExecuteNonQuery ( PubConnStr,CommandType.Text, strSQL, parameters ) > 0 ? true : false;
        }
 
        /// <summary>
        /// 高级搜索土地数据列表
        /// </summary>
        /// <param name="province"></param>
        /// <param name="city"></param>
        /// <returns></returns>
        public static List<Zalbevo.Model.MLandData> GetLandDataByPage(string state, string province, string city, string landType, string title,string landNo ,DateTime beginDate, DateTime endDate ,string companyName,int currentPage , int pageSize )
        {
            // Builds a derived table that numbers the filtered rows, then keeps only the positions
            // that belong to the requested page.
            StringBuilder strSQL = new StringBuilder();
            // All eleven parameters are attached on every call; only those referenced by the
            // clauses appended below take part in filtering.
            SqlParameter[] parameters = {
                             new SqlParameter("@state",           SqlDbType.VarChar,    20 ),
                             new SqlParameter("@province",        SqlDbType.VarChar,    20 ),
                             new SqlParameter("@city",            SqlDbType.VarChar,    20 ),
                             new SqlParameter("@landType",        SqlDbType.VarChar,    50 ),
                             new SqlParameter("@title",           SqlDbType.VarChar,    50 ),
                             new SqlParameter("@landNo",          SqlDbType.VarChar,    50 ),
                             new SqlParameter("@beginDate",       SqlDbType.DateTime ),
                             new SqlParameter("@endDate",         SqlDbType.DateTime ),
                             new SqlParameter("@companyName",     SqlDbType.VarChar, 100 ),
                             new SqlParameter("@currentPage",     SqlDbType.Int,        4 ),
                             new SqlParameter("@pageSize",        SqlDbType.Int,        4 ) 
                                      };
            //-------------------------------------------------------
            parameters[0].Value = state;
            parameters[1].Value = province;
            parameters[2].Value = city;
            parameters[3].Value = landType;
            parameters[4].Value = title;
            parameters[5].Value = landNo;
            parameters[6].Value = beginDate;
            parameters[7].Value = endDate;
            parameters[8].Value = companyName;
            parameters[9].Value = currentPage;
            parameters[10].Value = pageSize;
            //------------------SQL 语句------------------------------
            strSQL.Append(@"SELECT [LandID] ,[StateID] ,[ProvinceID] ,[CityID] ,[CountyID] ,[LandType] ,[LandNo] ,[Title] ,[SignDate] ,[TransferDate] ,[CautionMoney] ,[Address] ,[TransferArea] ,[TransferArea2] ,[UseType] ,[FAR] ,[PriceStarting] ,[PriceTransfer] ,[ToPriceStarting] ,[ConstructionArea] ,[CompanyName] ,[Status] ,[PublishTime] ,[CreateUserID] ,[CreateDate] ,[UpdateUserID] ,[UpdateDate] FROM ");
            strSQL.Append("( ");
            // row_number numbers the filtered rows 1, 2, 3 and so on in descending LandID order,
            // so pos 1 is the highest LandID that passes the filters; the inner WHERE runs before
            // the numbering.
            strSQL.Append("     SELECT  [LandID] ,[StateID] ,[ProvinceID] ,[CityID] ,[CountyID] ,[LandType] ,[LandNo] ,[Title] ,[SignDate] ,[TransferDate] ,[CautionMoney] ,[Address] ,[TransferArea] ,[TransferArea2] ,[UseType] ,[FAR] ,[PriceStarting] ,[PriceTransfer] ,[ToPriceStarting] ,[ConstructionArea] ,[CompanyName] ,[Status] ,[PublishTime] ,[CreateUserID] ,[CreateDate] ,[UpdateUserID] ,[UpdateDate] ,row_number() OVER(ORDER BY LandID DESC) pos ");
            strSQL.Append("     FROM	[ProjectExpand_LandData] ");
            // WHERE 1 = 1 gives the optional clauses a fixed base, so each can begin with AND
            // whichever of them are present.
            strSQL.Append("     WHERE	1	=	1 ");
            //-------------------------------------------------------
            if (!string.IsNullOrEmpty(state) && state != "0")
            {
                // For state, province, city and land type, both an empty string and "0" mean no
                // filter; any other value must match exactly.
                strSQL.Append("     AND StateID = @state ");
            }
            if (!string.IsNullOrEmpty(province) && province != "0")
            {
                strSQL.Append("     AND ProvinceID = @province ");
            }
            if (!string.IsNullOrEmpty(city) && city != "0")
            {
                strSQL.Append("     AND CityID = @city ");
            }
            if (!string.IsNullOrEmpty(landType) && landType != "0" )
            {
                strSQL.Append("     AND LandType = @landType ");
            }
            if (!string.IsNullOrEmpty(title))
            {
                // Title, land number and company name are skipped only when null or empty, so "0"
                // here is a real value to match; matching is by equality, not by pattern.
                strSQL.Append("     AND Title = @title ");
            }
            if (!string.IsNullOrEmpty(landNo))
            {
                strSQL.Append("     AND LandNo = @landNo ");
            }
            if (!string.IsNullOrEmpty(companyName))
            {
                strSQL.Append("     AND CompanyName = @companyName ");
            }
            // Style 120 renders both sides as yyyy-mm-dd text, which drops the time of day and
            // makes the range inclusive by calendar day at both ends: a row created late on the
            // end day still matches. This clause is always applied, so callers must pass a real
            // range.
            strSQL.Append("     AND (CONVERT(VARCHAR(10) ,[CreateDate],120)	BETWEEN CONVERT(CHAR(10), @beginDate ,120) AND CONVERT(CHAR(10), @endDate ,120)) ");
            strSQL.Append(") tempTable ");
            // Keeps one page of positions. For currentPage 3 and pageSize 10 the window is pos >
            // 20 and pos <= 30, which is rows 21 to 30; page 1 gives rows 1 to 10, and currentPage
            // 0 gives an empty window.
            strSQL.Append("WHERE	pos > (@currentPage - 1) * @pageSize ");
            strSQL.Append("AND		pos <= @currentPage * @pageSize ");
            //----------------执行 SQL 语句-----------------------
            SqlDataReader results = SqlHelper.ExecuteReader(PubConnStr, CommandType.Text, strSQL.ToString(), parameters);
            // The outer select drops pos and does not include latlng or isGarvaNor; the reader
            // goes to MLandData.Init, which builds the returned list.
            return Zalbevo.Model.MLandData.Init(results);
        }


        /// <summary>
        /// 高级搜索土地数据的数量
        /// </summary>
        /// <param name="province"></param>
        /// <param name="city"></param>
        /// <returns></returns>
        public static int GetLandDataByCount(string state, string province, string city, string landType, string title, string landNo, DateTime beginDate, DateTime endDate, string companyName)
        {
            // Counts rows under the same filters as GetLandDataByPage, clause for clause, so a
            // page count derived from it lines up with the pages returned; a change to one filter
            // set needs the same change in the other. For example, a total of 45 with pageSize 10
            // means pages 1 to 5, the last holding 5 rows.
            StringBuilder strSQL = new StringBuilder();
            SqlParameter[] parameters = {
                             new SqlParameter("@state",           SqlDbType.VarChar,    20 ),
                             new SqlParameter("@province",        SqlDbType.VarChar,    20 ),
                             new SqlParameter("@city",            SqlDbType.VarChar,    20 ),
                             new SqlParameter("@landType",        SqlDbType.VarChar,    50 ),
                             new SqlParameter("@title",           SqlDbType.VarChar,    50 ),
                             new SqlParameter("@landNo",          SqlDbType.VarChar,    50 ),
                             new SqlParameter("@beginDate",       SqlDbType.DateTime ),
                             new SqlParameter("@endDate",         SqlDbType.DateTime ),
                             new SqlParameter("@companyName",     SqlDbType.VarChar, 100 )
                                      };
            //------------------------------------------------------
            parameters[0].Value = state;
            parameters[1].Value = province;
            parameters[2].Value = city;
            parameters[3].Value = landType;
            parameters[4].Value = title;
            parameters[5].Value = landNo;
            parameters[6].Value = beginDate;
            parameters[7].Value = endDate;
            parameters[8].Value = companyName;
            //---------------------SQL 语句--------------------------
            strSQL.Append("SELECT COUNT(*) FROM [ProjectExpand_LandData] ");
            // These clauses lack the leading spaces of the paged query's text, but they produce
            // the same filters and the same "0" and empty rules.
            strSQL.Append("WHERE	1	=	1 ");
            //-------------------------------------------------------
            if (!string.IsNullOrEmpty(state) && state != "0")
            {
                strSQL.Append("AND StateID = @state ");
            }
            if (!string.IsNullOrEmpty(province) && province != "0")
            {
                strSQL.Append("AND ProvinceID = @province ");
            }
            if (!string.IsNullOrEmpty(city) && city != "0")
            {
                strSQL.Append("AND CityID = @city ");
            }
            if (!string.IsNullOrEmpty(landType) && landType != "0")
            {
                strSQL.Append("AND LandType = @landType ");
            }
            if (!string.IsNullOrEmpty(title))
            {
                strSQL.Append("AND Title = @title ");
            }
            if (!string.IsNullOrEmpty(landNo))
            {
                strSQL.Append("AND LandNo = @landNo ");
            }
            if (!string.IsNullOrEmpty(companyName))
            {
                strSQL.Append("AND CompanyName = @companyName ");
            }
            // This is the same inclusive, day-level date clause as in the paged query. The
            // COUNT(*) result that follows is turned into text and parsed back into an int.
            strSQL.Append("AND (CONVERT(VARCHAR(10) ,[CreateDate],120)	BETWEEN CONVERT(CHAR(10), @beginDate ,120) AND CONVERT(CHAR(10), @endDate ,120)) ");
            //-----------------------执行 SQL 语句--------------------------
            return Int32.Parse(SqlHelper.ExecuteScalar(PubConnStr, CommandType.Text, strSQL.ToString(), parameters).ToString());
        }
 
        /// <summary>
        /// 根据ID删除土地数据
        /// </summary>
        /// <param name="ids"></param>
        public void DeleteLandData(string ids)
        {
            // ids is a comma-separated list of LandID values, such as "5,,7". A null ids throws at
            // .Length, and an empty one does nothing.
            if (ids.Length > 0)
            {
                StringBuilder strSQL = new StringBuilder();
                List<SqlParameter> parameters = new List<SqlParameter>();
                // Split(',') keeps empty pieces, so leading, trailing or doubled commas yield
                // empty strings, which the Length check below drops.
                foreach (string id in ids.Split(','))
                {
                    if (id.Length > 0)
                    {
                        // Reading Count before Add numbers the parameters from zero, so "5,,7"
                        // gives @LandID0 = 5 and @LandID1 = 7; the empty piece between the commas
                        // uses no number.
                        string parameterName = "@LandID" + parameters.Count;
                        SqlParameter parameter = new SqlParameter(parameterName, SqlDbType.Int, 4);
                        // The trimmed text goes into an Int parameter, so conversion to int
                        // happens when the command runs; a piece that is not a whole number makes
                        // that call throw.
                        parameter.Value = id.Trim();
                        parameters.Add(parameter);
                        // Each id adds its own DELETE statement, ending with a space, so all
                        // deletions reach the server as one batch in a single ExecuteNonQuery
                        // call.
                        strSQL.Append("DELETE FROM [ProjectExpand_LandData] WHERE LandID = " + parameterName + " ");
                    }
                }
                // When ids holds only commas, the batch text is empty and nothing is run.
                if (strSQL.Length > 0)
                    SqlHelper.ExecuteNonQuery(PubConnStr, CommandType.Text,  strSQL.ToString(), parameters.ToArray() );
            }
        }

        /// <summary>
        /// 自主查询土地数据
        /// </summary>
        /// <param name="province"></param>
        /// <param name="city"></param>
        /// <returns></returns>
        public static DataTable GetLandData(string province, string city ,int year)
        {
            // Returns land rows whose TransferDate falls in the given year, joined to
            // System_ParamValue so that each row carries ParamName: the ParamValueName whose
            // ParamValueID equals the row's UseType under a fixed ParamTypeID. Rows with no such
            // match are left out.
            DataTable results = new DataTable();
            string strSQL = "";
            SqlParameter[] parameters = {
                             new SqlParameter("@province",        SqlDbType.VarChar,    20 ),
                             new SqlParameter("@city",            SqlDbType.VarChar,    20 ),
                             new SqlParameter("@year",            SqlDbType.Int,        4 )
                                      };
            //-----------------------------------------------------
            parameters[0].Value = province;
            parameters[1].Value = city;
            parameters[2].Value = year;
            //-----------------------------------------------------
            if (province == "")
            {
                // When province is exactly "", the result is capped at the ten highest LandIDs of
                // that year across all provinces, and city is ignored even if it is set.
                strSQL = @"SELECT TOP 10 [LandID],[StateID],[ProvinceID],[CityID],[CountyID],[LandType],[LandNo] ,[Title]
			                            ,[SignDate],[TransferDate],[CautionMoney],[Address],[TransferArea],[TransferArea2]
			                            ,[UseType],[FAR],[PriceStarting],[PriceTransfer],[ToPriceStarting] ,[ConstructionArea]
			                            ,[CompanyName] ,[Status] ,[PublishTime] ,[System_ParamValue].ParamValueName AS ParamName
                               FROM		[ProjectExpand_LandData] ,System_ParamValue
                              WHERE		[ProjectExpand_LandData].[UseType] = [System_ParamValue].ParamValueID
	                            AND		[System_ParamValue].ParamTypeID = 60501001
	                            AND		YEAR(TransferDate) = @year
	                            ORDER	BY	LandID DESC";
            }
            else
            {
                // Any other province value, null included, takes this branch: there is no TOP cap,
                // and the province and city filters are added only when non-empty, so a null
                // province with a city value filters by city alone.
                strSQL = @"SELECT	[LandID],[StateID],[ProvinceID],[CityID],[CountyID],[LandType],[LandNo] ,[Title]
		                            ,[SignDate],[TransferDate],[CautionMoney],[Address],[TransferArea],[TransferArea2]
		                            ,[UseType],[FAR],[PriceStarting],[PriceTransfer],[ToPriceStarting] ,[ConstructionArea]
		                            ,[CompanyName] ,[Status] ,[PublishTime] ,[System_ParamValue].ParamValueName AS ParamName
                          FROM	    [ProjectExpand_LandData] ,System_ParamValue
                          WHERE     [ProjectExpand_LandData].[UseType] = [System_ParamValue].ParamValueID
	                        AND     [System_ParamValue].ParamTypeID = 60501001 ";
                if (!string.IsNullOrEmpty(province))
                {
                    strSQL += "AND  [ProvinceID] = @province ";
                }
                if (!string.IsNullOrEmpty(city))
                {
                    strSQL += "AND  [CityID] = @city ";
                }
                // The year test applies in both branches; a row with a null TransferDate never
                // matches it.
                strSQL += "AND	    YEAR(TransferDate) = @year  ";
                strSQL += "ORDER BY LandID DESC ";
            }
            //-------------------执行 SQL 语句------------------------------
            results = SqlHelper.ExecuteDataset(PubConnStr, CommandType.Text, strSQL, parameters).Tables[0];
            return results;
        }

        /// <summary>
        /// 搜索地图开发用地数据
        /// </summary>
        /// <returns></returns>
        public static DataTable SearchMapLandData(int isGarvaNor)
        {
            // Returns at most one row per CityID: the one with the highest LandID among rows in
            // that city whose latlng is neither empty nor the one fixed value excluded below, and
            // whose isGarvaNor equals the argument.
            DataTable results = new DataTable();
            StringBuilder strSQL = new StringBuilder();
            SqlParameter[] parameters = {
                                            new SqlParameter ( "@isGarvaNor",     SqlDbType.Int,     4 )
                                        };
            //----------------------------------------------
            parameters[0].Value  =  isGarvaNor ;
            //----------------------SQL 语句----------------
            strSQL.Append(@"SELECT * FROM ProjectExpand_LandData A WHERE [LandID] IN ");
            strSQL.Append("( ");
            strSQL.Append("     SELECT TOP 1 [LandID] FROM ProjectExpand_LandData  ");
            // The inner query is correlated to the outer row A by CityID, and an outer row
            // survives only when its own LandID is the one the inner TOP 1 picks. For example, if
            // a city has rows 8, 12 and 15 and row 15 has an empty latlng, 12 is picked and only
            // row 12 comes back for that city.
            strSQL.Append("     WHERE	A.[CityID] =    [CityID] ");
            // Rows holding exactly this latlng text are excluded, as are rows with empty latlng
            // text.
            strSQL.Append("     AND		[latlng] <>	'34.5970420837402, 103.7109375|4' ");
            strSQL.Append("     AND     [latlng] <>   '' ");
            strSQL.Append("     AND     [isGarvaNor] = @isGarvaNor ");
            strSQL.Append("     ORDER BY [LandID] DESC ");
            strSQL.Append(") ");
            //-----------------执行 SQL 语句--------------------
            results = SqlHelper.ExecuteDataset(PubConnStr, CommandType.Text, strSQL.ToString(), parameters).Tables[0];
            return results;
        }

        /// <summary>
        /// 根据经纬度获取土地数据
        /// </summary>
        /// <param name="latlng"></param>
        /// <returns></returns>
        public static DataTable GetLandDataByLatlng(string latlng,int isGarvaNor)
        {
            // Returns the row with the highest LandID whose latlng contains the given text
            // anywhere and whose isGarvaNor matches, with only the first nine columns, or an empty
            // table when no row matches.
            DataTable results = new DataTable();
            string strSQL = "";
            SqlParameter[] parameters = {
                                            new SqlParameter ( "@latlng",           SqlDbType.NVarChar,     100 ),
                                            new SqlParameter ( "@isGarvaNor",     SqlDbType.Int,          4   )
                                        };
            //----------------------------------------------
            parameters[0].Value = latlng;
            parameters[1].Value = isGarvaNor;
            //----------------------SQL 语句----------------
            strSQL = @"SELECT TOP 1 [LandID] ,[StateID] ,[ProvinceID] ,[CityID] ,[CountyID] ,[LandType] ,[LandNo] ,[Title] ,[SignDate] FROM [ProjectExpand_LandData]
                        WHERE latlng LIKE '%'+ @latlng + '%'
                          AND isGarvaNor = @isGarvaNor
                        ORDER BY [LandID] DESC ";
            //-----------------执行 SQL 语句--------------------
            results = SqlHelper.ExecuteDataset(PubConnStr, CommandType.Text, strSQL.ToString(), parameters).Tables[0];
            return results;
        }
    }
}
