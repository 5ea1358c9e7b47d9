/*
 * Reads and writes rows of the ProjectExpand_StatisticalBulletin table in SQL Server, using
 * parameterised SQL text sent through SqlHelper with a connection string held in one static field.
 * The insert, update and delete methods are instance methods and report success by the
 * affected-row count. The select methods are static and hand their SqlDataReader to
 * MStatisticalBulletin.Init to build a list. Paged queries number the filtered rows by descending
 * BulleinID and keep one page's window. Each paged query has a count partner with the same
 * filters, so a caller can work out the number of pages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using COSystemLib.Base;
using System.Data.SqlClient;
using System.Data;
using System.Configuration;
using Zalbevo.Model;
using System.Text; 

namespace Zalbevo.SqlServer
{
    /// <summary>
    /// Keeps no instance state, so every method can run on its own and in any order.
    /// </summary>
    public class DStatisticalBulletin
    {
        /// <summary>
        /// Read from the ConnectionString app setting and passed through PublicFuction.Decrypt
        /// once, when the class is first used; every query here uses it. An exception thrown while
        /// doing this surfaces as a TypeInitializationException on first use of the class.
        /// </summary>
        private static string PubConnStr = PublicFuction.Decrypt(ConfigurationSettings.AppSettings["ConnectionString"]);

        public DStatisticalBulletin()
        {
        }

        ~DStatisticalBulletin()
        {
        }

        /// <summary>
        /// Has nothing to release, because the class holds no connection or reader between calls.
        /// </summary>
        public virtual void Dispose()
        {

        }


        #region 基本操作

        #region 添加 

        /// <summary>
        /// Only the first element of the list is written, and any other elements are ignored. An
        /// empty list throws ArgumentOutOfRangeException at the first [0], and a null list throws
        /// NullReferenceException, both before any SQL runs.
        /// </summary>
        public bool AddStatisticalBulletin(List<MStatisticalBulletin> _MStatisticalBulletin)
        {
            string sql = string.Empty;
            // Each Size caps the length of the value that is sent. ADO.NET cuts a longer string to
            // that length, so a Summary of 700 characters reaches the table as its first 600.
            SqlParameter[] para ={   new SqlParameter{ ParameterName="@BulleinCode",SqlDbType=SqlDbType.VarChar,Size=50,Value= _MStatisticalBulletin[0].BulleinCode },
                                             new SqlParameter{ ParameterName="@StateID",SqlDbType=SqlDbType.VarChar,Size=20,Value= _MStatisticalBulletin[0].StateID },
                                             new SqlParameter{ ParameterName="@ProvinceID",SqlDbType=SqlDbType.VarChar,Size=20,Value= _MStatisticalBulletin[0].ProvinceID },
                                             new SqlParameter{ ParameterName="@CityID",SqlDbType=SqlDbType.VarChar,Size=20,Value= _MStatisticalBulletin[0].CityID },
                                             new SqlParameter{ ParameterName="@CountyID",SqlDbType=SqlDbType.VarChar,Size=20,Value= _MStatisticalBulletin[0].CountyID },
                                             new SqlParameter{ ParameterName="@TypeID",SqlDbType=SqlDbType.VarChar,Size=50,Value= _MStatisticalBulletin[0].TypeID },
                                             new SqlParameter{ ParameterName="@Title",SqlDbType=SqlDbType.VarChar,Size=200,Value= _MStatisticalBulletin[0].Title },
                                             new SqlParameter{ ParameterName="@Title2",SqlDbType=SqlDbType.VarChar,Size=200,Value= _MStatisticalBulletin[0].Title2 },
                                             new SqlParameter{ ParameterName="@Images",SqlDbType=SqlDbType.VarChar,Size=200,Value= _MStatisticalBulletin[0].Images },
                                             new SqlParameter{ ParameterName="@Author",SqlDbType=SqlDbType.VarChar,Size=50,Value= _MStatisticalBulletin[0].Author },
                                             new SqlParameter{ ParameterName="@Source",SqlDbType=SqlDbType.VarChar,Size=50,Value= _MStatisticalBulletin[0].Source },
                                             new SqlParameter{ ParameterName="@Summary",SqlDbType=SqlDbType.VarChar,Size=600,Value= _MStatisticalBulletin[0].Summary },
                                             new SqlParameter{ ParameterName="@FilePath",SqlDbType=SqlDbType.VarChar,Size=200,Value= _MStatisticalBulletin[0].FilePath },
                                             new SqlParameter{ ParameterName="@FlashPath",SqlDbType=SqlDbType.VarChar,Size=200,Value= _MStatisticalBulletin[0].FlashPath },
                                             new SqlParameter{ ParameterName="@ChangeStatus",SqlDbType=SqlDbType.VarChar,Size=50,Value= _MStatisticalBulletin[0].ChangeStatus },
                                             new SqlParameter{ ParameterName="@OrderID",SqlDbType=SqlDbType.Int,Size=4,Value= _MStatisticalBulletin[0].OrderID },
                                             new SqlParameter{ ParameterName="@Status",SqlDbType=SqlDbType.VarChar,Size=50,Value= _MStatisticalBulletin[0].Status },
                                             new SqlParameter{ ParameterName="@Veiws",SqlDbType=SqlDbType.Int,Size=4,Value= _MStatisticalBulletin[0].Veiws },
                                             new SqlParameter{ ParameterName="@VeiwUsers",SqlDbType=SqlDbType.Int,Size=4,Value= _MStatisticalBulletin[0].VeiwUsers },
                                             new SqlParameter{ ParameterName="@Recommend",SqlDbType=SqlDbType.VarChar,Size=100,Value= _MStatisticalBulletin[0].Recommend },
                                             new SqlParameter{ ParameterName="@PublishTime",SqlDbType=SqlDbType.DateTime,Value= _MStatisticalBulletin[0].PublishTime },
                                             new SqlParameter{ ParameterName="@CreateUserID",SqlDbType=SqlDbType.Int,Size=4,Value= _MStatisticalBulletin[0].CreateUserID },
                                             new SqlParameter{ ParameterName="@CreateDate",SqlDbType=SqlDbType.DateTime,Value= _MStatisticalBulletin[0].CreateDate },
                                             new SqlParameter{ ParameterName="@UpdateUserID",SqlDbType=SqlDbType.Int,Size=4,Value= _MStatisticalBulletin[0].UpdateUserID },
                                             new SqlParameter{ ParameterName="@UpdateDate",SqlDbType=SqlDbType.DateTime,Value= _MStatisticalBulletin[0].UpdateDate },
                                             new SqlParameter{ ParameterName="@statisticalType",SqlDbType=SqlDbType.NVarChar,Size=50,Value= _MStatisticalBulletin[0].statisticalType }
                                     };

            // Veiws, VeiwUsers, UpdateUserID and UpdateDate are not in the column list, so the
            // INSERT does not set them from the model. BulleinID is also absent, so its value
            // comes from the table.
            sql = @"INSERT INTO [ProjectExpand_StatisticalBulletin]
                    ([BulleinCode] ,[StateID] ,[ProvinceID] ,[CityID] ,[CountyID] ,[TypeID] ,[Title] ,[Title2] ,[Images] ,[Author] ,[Source] ,[Summary] ,[FilePath] ,[FlashPath] ,[ChangeStatus] ,[OrderID] ,[Status]  ,[Recommend] ,[PublishTime] ,[CreateUserID] ,[CreateDate] ,[statisticalType] )
                    VALUES
                    (@BulleinCode  ,@StateID  ,@ProvinceID  ,@CityID  ,@CountyID  ,@TypeID  ,@Title  ,@Title2  ,@Images  ,@Author  ,@Source  ,@Summary  ,@FilePath  ,@FlashPath  ,@ChangeStatus  ,@OrderID  ,@Status   ,@Recommend  ,@PublishTime  ,@CreateUserID  ,@CreateDate  ,@statisticalType  )";

            // True when at least one row was inserted.
            return (SqlHelper.ExecuteNonQuery(PubConnStr, CommandType.Text, sql, para) > 0);
        }
        #endregion

        #region 查询（List<>） 


        /// <summary>
        /// Looks up one row by BulleinID. The result is still a list, which is empty when no row
        /// has that ID, as far as Init reflects the reader's rows.
        /// </summary>
        public static List<MStatisticalBulletin> SelectStatisticalBulletin(int bulleinID)
        {
            string sql = string.Empty;
            SqlParameter[] para ={  new SqlParameter{ ParameterName="@BulleinID",SqlDbType=SqlDbType.Int,Size=4,Value= bulleinID }};

            sql = @"SELECT [BulleinCode] ,[StateID] ,[ProvinceID] ,[CityID] ,[CountyID] ,[TypeID] ,[Title] ,[Title2] ,[Images] ,[Author] ,[Source] ,[Summary] ,[FilePath] ,[FlashPath] ,[ChangeStatus] ,[OrderID] ,[Status] ,[Veiws] ,[VeiwUsers] ,[Recommend] ,[PublishTime] ,[CreateUserID] ,[CreateDate] ,[UpdateUserID] ,[UpdateDate] ,[statisticalType] FROM [ProjectExpand_StatisticalBulletin] WHERE [BulleinID]  = @BulleinID ";

            // The reader goes straight to Init, which turns its rows into MStatisticalBulletin
            // objects.
            SqlDataReader reader = SqlHelper.ExecuteReader(PubConnStr, CommandType.Text, sql, para);
            return MStatisticalBulletin.Init(reader);
        }

        #endregion

        #region 更新 

        /// <summary>
        /// Like the insert, this takes its values from the first list element only and throws on an
        /// empty list. The row to change is chosen by the separate BulleinID argument, not by the
        /// model.
        /// </summary>
        public bool UpdateStatisticalBulletinByID(int BulleinID,List<MStatisticalBulletin> _MStatisticalBulletin)
        {
            string sql = string.Empty;
            // The new values come from the list's first element, while @BulleinID comes from the
            // method argument.
            SqlParameter[] para ={   new SqlParameter{ ParameterName="@BulleinCode",SqlDbType=SqlDbType.VarChar,Size=50,Value= _MStatisticalBulletin[0].BulleinCode },
                                             new SqlParameter{ ParameterName="@StateID",SqlDbType=SqlDbType.VarChar,Size=20,Value= _MStatisticalBulletin[0].StateID },
                                             new SqlParameter{ ParameterName="@ProvinceID",SqlDbType=SqlDbType.VarChar,Size=20,Value= _MStatisticalBulletin[0].ProvinceID },
                                             new SqlParameter{ ParameterName="@CityID",SqlDbType=SqlDbType.VarChar,Size=20,Value= _MStatisticalBulletin[0].CityID },
                                             new SqlParameter{ ParameterName="@CountyID",SqlDbType=SqlDbType.VarChar,Size=20,Value= _MStatisticalBulletin[0].CountyID },
                                             new SqlParameter{ ParameterName="@TypeID",SqlDbType=SqlDbType.VarChar,Size=50,Value= _MStatisticalBulletin[0].TypeID },
                                             new SqlParameter{ ParameterName="@Title",SqlDbType=SqlDbType.VarChar,Size=200,Value= _MStatisticalBulletin[0].Title },
                                             new SqlParameter{ ParameterName="@Title2",SqlDbType=SqlDbType.VarChar,Size=200,Value= _MStatisticalBulletin[0].Title2 },
                                             new SqlParameter{ ParameterName="@Images",SqlDbType=SqlDbType.VarChar,Size=200,Value= _MStatisticalBulletin[0].Images },
                                             new SqlParameter{ ParameterName="@Author",SqlDbType=SqlDbType.VarChar,Size=50,Value= _MStatisticalBulletin[0].Author },
                                             new SqlParameter{ ParameterName="@Source",SqlDbType=SqlDbType.VarChar,Size=50,Value= _MStatisticalBulletin[0].Source },
                                             new SqlParameter{ ParameterName="@Summary",SqlDbType=SqlDbType.VarChar,Size=600,Value= _MStatisticalBulletin[0].Summary },
                                             new SqlParameter{ ParameterName="@FilePath",SqlDbType=SqlDbType.VarChar,Size=200,Value= _MStatisticalBulletin[0].FilePath },
                                             new SqlParameter{ ParameterName="@FlashPath",SqlDbType=SqlDbType.VarChar,Size=200,Value= _MStatisticalBulletin[0].FlashPath },
                                             new SqlParameter{ ParameterName="@OrderID",SqlDbType=SqlDbType.Int,Size=4,Value= _MStatisticalBulletin[0].OrderID },
                                             new SqlParameter{ ParameterName="@Recommend",SqlDbType=SqlDbType.VarChar,Size=100,Value= _MStatisticalBulletin[0].Recommend },
                                             new SqlParameter{ ParameterName="@PublishTime",SqlDbType=SqlDbType.DateTime,Value= _MStatisticalBulletin[0].PublishTime },
                                             new SqlParameter{ ParameterName="@UpdateUserID",SqlDbType=SqlDbType.Int,Size=4,Value= _MStatisticalBulletin[0].UpdateUserID },
                                             new SqlParameter{ ParameterName="@UpdateDate",SqlDbType=SqlDbType.DateTime,Value= _MStatisticalBulletin[0].UpdateDate },
                                             new SqlParameter{ ParameterName="@status",SqlDbType=SqlDbType.VarChar,Size=50,Value= _MStatisticalBulletin[0].Status },
                                             new SqlParameter{ ParameterName="@statisticalType",SqlDbType=SqlDbType.NVarChar,Size=50,Value= _MStatisticalBulletin[0].statisticalType },
                                             new SqlParameter{ ParameterName="@BulleinID",SqlDbType=SqlDbType.Int,Size=4,Value= BulleinID }
                                             

                                     };

            // ChangeStatus, Veiws, VeiwUsers, CreateUserID and CreateDate are not in the SET list,
            // so an update keeps their stored values.
            sql = @"UPDATE [ProjectExpand_StatisticalBulletin]
                       SET [BulleinCode]        = @BulleinCode
                          ,[StateID]            = @StateID
                          ,[ProvinceID]         = @ProvinceID
                          ,[CityID]             = @CityID
                          ,[CountyID]           = @CountyID 
                          ,[TypeID]             = @TypeID
                          ,[Title]              = @Title
                          ,[Title2]             = @Title2
                          ,[Images]             = @Images
                          ,[Author]             = @Author
                          ,[Source]             = @Source
                          ,[Summary]            = @Summary
                          ,[FilePath]           = @FilePath
                          ,[FlashPath]          = @FlashPath
                          ,[OrderID]            = @OrderID
                          ,[Recommend]          = @Recommend
                          ,[PublishTime]        = @PublishTime
                          ,[UpdateUserID]       = @UpdateUserID
                          ,[UpdateDate]         = @UpdateDate
                          ,[Status]             = @Status  
                          ,[statisticalType]    = @statisticalType  
                     WHERE BulleinID        = @BulleinID";


            // False when no row has the given BulleinID, because then no row is affected.
            return (SqlHelper.ExecuteNonQuery(PubConnStr, CommandType.Text, sql, para) > 0);
        }
        #endregion

        #region 删除 

        /// <summary>
        /// Deletes at most one row, since the match is on BulleinID. The method returns false when
        /// no row matched.
        /// </summary>
        public bool DelStatisticalBulletinByID(int BulleinID)
        {
            string sql = string.Empty;
            SqlParameter[] para ={  new SqlParameter{ ParameterName="@BulleinID",SqlDbType=SqlDbType.Int,Size=4,Value= BulleinID }};

            sql = @"DELETE FROM [ProjectExpand_StatisticalBulletin] WHERE BulleinID = @BulleinID";


            return (SqlHelper.ExecuteNonQuery(PubConnStr, CommandType.Text, sql, para) > 0);
        }
        #endregion 

        #region 增加自定义功能  

        /// <summary>
        /// Admin search that returns one page of matches. Title, code and type filters are added
        /// only when given, while the status filter and the CreateDate range are always applied.
        /// Call it with the same filters as the six-argument SelectStatisticalBulletinByCount so
        /// the page and the total agree.
        /// </summary>
        public static List<MStatisticalBulletin> SelectStatisticalBulletinByPage(string bulleinCode, string title, string type, string status, string beginDate, string endDate, int currentPage, int pageSize)
        {
            StringBuilder sql = new StringBuilder();
            SqlParameter[] para ={  new SqlParameter{ ParameterName="@bulleinCode",SqlDbType=SqlDbType.VarChar,Size=50 ,Value =bulleinCode},
                                    new SqlParameter{ ParameterName="@title",SqlDbType=SqlDbType.VarChar,Size=200 ,Value =title},
                                    new SqlParameter{ ParameterName="@type",SqlDbType=SqlDbType.VarChar,Size=50 ,Value =type},
                                    new SqlParameter{ ParameterName="@status",SqlDbType=SqlDbType.VarChar,Size=50 ,Value =status},
                                    new SqlParameter{ ParameterName="@beginDate",SqlDbType=SqlDbType.DateTime,Value = Convert.ToDateTime(beginDate)},
                                    new SqlParameter{ ParameterName="@endDate",SqlDbType=SqlDbType.DateTime,Value=Convert.ToDateTime(endDate)}, 
                                    new SqlParameter{ ParameterName="@currentPage",SqlDbType=SqlDbType.Int ,Value =currentPage},
                                    new SqlParameter{ ParameterName="@pageSize",SqlDbType=SqlDbType.Int ,Value =pageSize}
                                 };

            sql.Append("SELECT [BulleinID] ,[BulleinCode] ,[StateID] ,[ProvinceID] ,[CityID] ,[CountyID] ,[TypeID] ,[Title] ,[Title2] ,[Images] ,[Author] ,[Source] ,[Summary] ,[FilePath] ,[FlashPath] ,[ChangeStatus] ,[OrderID] ,[Status] ,[Veiws] ,[VeiwUsers] ,[Recommend] ,[PublishTime] ,[CreateUserID] ,[CreateDate] ,[UpdateUserID] ,[UpdateDate] ,[statisticalType] FROM ");
            sql.Append("( ");
            // row_number is computed after the inner WHERE, so pos counts only the matching rows:
            // 1 is the highest matching BulleinID, 2 the next, and so on.
            sql.Append("    \tSELECT [BulleinID] ,[BulleinCode] ,[StateID] ,[ProvinceID] ,[CityID] ,[CountyID] ,[TypeID] ,[Title] ,[Title2] ,[Images] ,[Author] ,[Source] ,[Summary] ,[FilePath] ,[FlashPath] ,[ChangeStatus] ,[OrderID] ,[Status] ,[Veiws] ,[VeiwUsers] ,[Recommend] ,[PublishTime] ,[CreateUserID] ,[CreateDate] ,[UpdateUserID] ,[UpdateDate] ,[statisticalType] , row_number() over(order by [BulleinID] DESC) pos ");
            sql.Append("     FROM\tProjectExpand_StatisticalBulletin  ");
            // 1 = 1 lets every optional condition below start with AND, whether or not an earlier
            // one was added.
            sql.Append("     WHERE   1   =   1 ");
            if (!string.IsNullOrEmpty(title))
            {
                sql.Append("     AND   [Title] = @title ");
            }
            if (!string.IsNullOrEmpty(bulleinCode))
            {
                sql.Append("     AND   [BulleinCode] = @bulleinCode ");
            }
            // A type of "0" is treated like an empty one and adds no type filter.
            if (!string.IsNullOrEmpty(type) && type != "0")
            {
                sql.Append("     AND   [TypeID] = @type ");
            }
            // The status filter is added regardless of the status value, so an empty status
            // matches only rows whose Status equals the empty string.
            sql.Append("     AND [Status] = @status ");
            // Style 120 formats dates as yyyy-mm-dd hh:mi:ss, and CHAR(10) keeps only yyyy-mm-dd.
            // Both ends of the range are therefore whole days, compared as text whose order
            // matches date order. For example, a range from 2020-01-01 to 2020-01-31 includes a
            // row created at 2020-01-31 23:59.
            sql.Append("     AND (CONVERT(VARCHAR(10) ,[CreateDate],120)\tBETWEEN CONVERT(CHAR(10), @beginDate ,120) AND CONVERT(CHAR(10), @endDate ,120)) ");     
            sql.Append(") tempTable ");
            // Keeps pos in the range ((page-1)*size, page*size]. For currentPage 3 and pageSize 10
            // that is pos 21 through 30. currentPage counts from 1.
            sql.Append("WHERE\tpos > (@currentPage - 1) * @pageSize  ");
            sql.Append("AND\t\tpos <= @currentPage * @pageSize ");

            SqlDataReader reader = SqlHelper.ExecuteReader(PubConnStr, CommandType.Text, sql.ToString(), para);
            return MStatisticalBulletin.Init(reader);
        }

        /// <summary>
        /// Counts the rows that the admin paging query would number, using the same optional title,
        /// code and type clauses and the same always-on status and date conditions. COUNT returns
        /// one row even when nothing matches, so the parse sees "0" rather than nothing.
        /// </summary>
        public static int SelectStatisticalBulletinByCount(string bulleinCode, string title, string type, string status, string beginDate, string endDate )
        {
            StringBuilder sql = new StringBuilder();
            SqlParameter[] para ={  new SqlParameter{ParameterName="@bulleinCode",SqlDbType=SqlDbType.VarChar,Size=50 ,Value =bulleinCode},
                                    new SqlParameter{ ParameterName="@title",SqlDbType=SqlDbType.VarChar,Size=200 ,Value =title},
                                    new SqlParameter{ ParameterName="@type",SqlDbType=SqlDbType.VarChar,Size=50 ,Value =type},
                                    new SqlParameter{ ParameterName="@status",SqlDbType=SqlDbType.VarChar,Size=50 ,Value =status},
                                    new SqlParameter{ ParameterName="@beginDate",SqlDbType=SqlDbType.VarChar,Size=50,Value = beginDate},
                                    new SqlParameter{ ParameterName="@endDate",SqlDbType=SqlDbType.VarChar,Size=50,Value=endDate}
                                 };
            sql.Append("SELECT COUNT(BulleinID) FROM ProjectExpand_StatisticalBulletin ");
            sql.Append("WHERE  1 = 1 ");
            if (!string.IsNullOrEmpty(title))
            {
                sql.Append(" AND   [Title] = @title ");
            }
            if (!string.IsNullOrEmpty(bulleinCode))
            {
                sql.Append(" AND   [BulleinCode] = @bulleinCode ");
            }
            if (!string.IsNullOrEmpty(type) && type != "0")
            {
                sql.Append(" AND   [TypeID] = @type ");
            }
            sql.Append(" AND [Status] = @status ");
            sql.Append(" AND (CONVERT(VARCHAR(10) ,[CreateDate],120)\tBETWEEN CONVERT(CHAR(10), @beginDate ,120) AND CONVERT(CHAR(10), @endDate ,120)) "); 
            // The scalar is turned into text and parsed back into an int.
            return int.Parse(SqlHelper.ExecuteScalar(PubConnStr, CommandType.Text, sql.ToString(), para).ToString());
        }

        /// <summary>
        /// Deletes every row whose ID appears in a comma-separated list, in one batch. Nothing is
        /// returned and the affected-row count is not checked. A null argument throws
        /// NullReferenceException on the Length check.
        /// </summary>
        public void DeleteStatisticalBulletinByBulleinIDs(string BulleinIDs)
        {
            StringBuilder sql = new StringBuilder();
            List<SqlParameter> para = new List<SqlParameter>();
            if (BulleinIDs.Length > 0)
            {
                // Every occurrence of "on," is removed before splitting. For example, "on,12,
                // 15,,7" becomes "12, 15,,7".
                BulleinIDs = BulleinIDs.Replace("on,", "");
            }
            // Splitting "12, 15,,7" gives "12", " 15", "" and "7". The empty piece is skipped, so
            // three DELETE statements are built.
            foreach (string id in BulleinIDs.Split(','))
            {
                if (id.Trim().Length > 0)
                {
                    // Naming each parameter after the current list size gives @BulleinID0,
                    // @BulleinID1, @BulleinID2, and so on. Each statement then has its own
                    // parameter even though the statements share one command text.
                    string name = "@BulleinID" + para.Count;
                    sql.Append("DELETE FROM [ProjectExpand_StatisticalBulletin] WHERE BulleinID = " + name + " ");
                    // The value is the piece as it was split, without trimming, so " 15" is sent
                    // with its leading space and is compared against BulleinID by the database.
                    para.Add(new SqlParameter { ParameterName = name, SqlDbType = SqlDbType.VarChar, Value = id });
                }
            }
            // When every piece was blank, for example for an empty string, no statement was built
            // and no call is made.
            if (sql.Length > 0)
                SqlHelper.ExecuteNonQuery(PubConnStr, CommandType.Text, sql.ToString(), para.ToArray());
        }

        #endregion

        #region WEB前台

        /// <summary>
        /// Front-end paging that shares its numbering and page window with the admin search but
        /// filters only by CityID and Status. Each of the two filters is added only when it is
        /// non-empty, and there is no date range. Pair it with the two-argument
        /// SelectStatisticalBulletinByCount.
        /// </summary>
        public static List<MStatisticalBulletin> SelectStatisticalBulletinByPage(string cityID, string status, int currentPage, int pageSize)
        {
            StringBuilder sql = new StringBuilder();
            SqlParameter[] para ={
									new SqlParameter{ ParameterName="@cityID",SqlDbType=SqlDbType.VarChar,Size=20,Value= cityID},
									new SqlParameter{ ParameterName="@status",SqlDbType=SqlDbType.VarChar,Size=50,Value= status},
									new SqlParameter{ ParameterName="@currentPage",SqlDbType=SqlDbType.Int ,Value =currentPage},
                                    new SqlParameter{ ParameterName="@pageSize",SqlDbType=SqlDbType.Int ,Value =pageSize}
				                 };

            sql.Append("SELECT [BulleinID] ,[BulleinCode] ,[StateID] ,[ProvinceID] ,[CityID] ,[CountyID] ,[TypeID] ,[Title] ,[Title2] ,[Images] ,[Author] ,[Source] ,[Summary] ,[FilePath] ,[FlashPath] ,[ChangeStatus] ,[OrderID] ,[Status] ,[Veiws] ,[VeiwUsers] ,[Recommend] ,[PublishTime] ,[CreateUserID] ,[CreateDate] ,[UpdateUserID] ,[UpdateDate] ,[statisticalType] FROM  ");
            sql.Append("( ");
            sql.Append("    SELECT   [BulleinID] ,[BulleinCode] ,[StateID] ,[ProvinceID] ,[CityID] ,[CountyID] ,[TypeID] ,[Title] ,[Title2] ,[Images] ,[Author] ,[Source] ,[Summary] ,[FilePath] ,[FlashPath] ,[ChangeStatus] ,[OrderID] ,[Status] ,[Veiws] ,[VeiwUsers] ,[Recommend] ,[PublishTime] ,[CreateUserID] ,[CreateDate] ,[UpdateUserID] ,[UpdateDate] ,[statisticalType] , row_number() over(order by [BulleinID] DESC) pos ");
            sql.Append("    FROM\t    ProjectExpand_StatisticalBulletin ");
            sql.Append("    WHERE    1 = 1 ");
            // Unlike the statistics methods below, a cityID of "0" is used as a real filter value
            // here.
            if (!string.IsNullOrEmpty(cityID))
            {
                sql.Append("     AND CityID  =   @cityID ");
            }
            // An empty status removes the status condition, so rows with any status are paged.
            if (!string.IsNullOrEmpty(status))
            {
                sql.Append("     AND Status  =   @status ");
            }
            sql.Append(") tempTable ");
            // Same window as the admin query: page 1 with size 5 keeps pos 1 through 5.
            sql.Append("WHERE\tpos > (@currentPage - 1) * @pageSize  ");
            sql.Append("AND\t\tpos <= @currentPage * @pageSize ");

            SqlDataReader reader = SqlHelper.ExecuteReader(PubConnStr, CommandType.Text, sql.ToString(), para);
            return MStatisticalBulletin.Init(reader);
        }

        /// <summary>
        /// Counts the rows that the front-end paging query would number, using the same optional
        /// CityID and Status clauses.
        /// </summary>
        public static int SelectStatisticalBulletinByCount(string cityID, string status)
        {
            StringBuilder sql = new StringBuilder();

            SqlParameter[] para ={
									new SqlParameter{ ParameterName="@cityID",SqlDbType=SqlDbType.VarChar,Size=20,Value= cityID},
									new SqlParameter{ ParameterName="@status",SqlDbType=SqlDbType.VarChar,Size=50,Value= status}
				                 };
            sql.Append("SELECT COUNT(BulleinID) FROM ProjectExpand_StatisticalBulletin ");
            sql.Append("WHERE  1 = 1 ");
            if (!string.IsNullOrEmpty(cityID))
            {
                sql.Append(" AND CityID  =   @cityID ");
            }
            if (!string.IsNullOrEmpty(status))
            {
                sql.Append(" AND Status  =   @status ");
            }

            // COUNT yields a single value even when no row matches, so this returns 0 in that
            // case.
            return int.Parse(SqlHelper.ExecuteScalar(PubConnStr, CommandType.Text, sql.ToString(), para).ToString());
        }


        /// <summary>
        /// Returns every matching row without paging, with the same optional CityID and Status
        /// filters as the front-end paged query.
        /// </summary>
        public static List<MStatisticalBulletin> GetStatisticalBulletin(string cityID, string status )
        {
            StringBuilder sql = new StringBuilder();

            SqlParameter[] para ={
									new SqlParameter{ ParameterName="@cityID",SqlDbType=SqlDbType.VarChar,Size=20,Value= cityID},
									new SqlParameter{ ParameterName="@status",SqlDbType=SqlDbType.VarChar,Size=50,Value= status}
				                 };
            sql.Append("SELECT [BulleinID] ,[BulleinCode] ,[StateID] ,[ProvinceID] ,[CityID] ,[CountyID] ,[TypeID] ,[Title] ,[Title2] ,[Images] ,[Author] ,[Source] ,[Summary] ,[FilePath] ,[FlashPath] ,[ChangeStatus] ,[OrderID] ,[Status] ,[Veiws] ,[VeiwUsers] ,[Recommend] ,[PublishTime] ,[CreateUserID] ,[CreateDate] ,[UpdateUserID] ,[UpdateDate] ,[statisticalType] FROM  ProjectExpand_StatisticalBulletin ");
            sql.Append("WHERE 1 = 1 ");
            if (!string.IsNullOrEmpty(cityID))
            {
                sql.Append(" AND CityID  =   @cityID ");
            }
            if (!string.IsNullOrEmpty(status))
            {
                sql.Append(" AND Status  =   @status ");
            }
            // Sorting by descending BulleinID gives the same order that the paged queries number
            // by.
            sql.Append("ORDER BY [BulleinID] DESC ");
            SqlDataReader reader = SqlHelper.ExecuteReader(PubConnStr, CommandType.Text, sql.ToString(), para);
            return MStatisticalBulletin.Init(reader);
        }

        #endregion

        #region 数据统计
        /// <summary>
        /// 功能  :分页查询--数据类型/数据状态
        /// </summary>
        public static List<MStatisticalBulletin> GetStatisticalBulletinByTypePage(string statisticalType, string city, string status, int currentPage, int pageSize)
        {
            // Statistics paging that filters by CityID, Status and statisticalType, each only when
            // it is given. For city and statisticalType, "0" also means no filter. Pair it with
            // GetStatisticalBulletinByTypeCount for the total.
            SqlParameter[] para ={
									new SqlParameter{ ParameterName="@statisticalType",SqlDbType=SqlDbType.NVarChar,Size=50,Value= statisticalType},
									new SqlParameter{ ParameterName="@city",SqlDbType=SqlDbType.VarChar,Size=20,Value= city},
									new SqlParameter{ ParameterName="@status",SqlDbType=SqlDbType.VarChar,Size=50,Value= status},
									new SqlParameter{ ParameterName="@currentPage",SqlDbType=SqlDbType.Int ,Value =currentPage},
                                    new SqlParameter{ ParameterName="@pageSize",SqlDbType=SqlDbType.Int ,Value =pageSize}
				                 };
            StringBuilder sql = new StringBuilder();
            sql.Append("SELECT [BulleinID] ,[BulleinCode] ,[StateID] ,[ProvinceID] ,[CityID] ,[CountyID] ,[TypeID] ,[Title] ,[Title2] ,[Images] ,[Author] ,[Source] ,[Summary] ,[FilePath] ,[FlashPath] ,[ChangeStatus] ,[OrderID] ,[Status] ,[Veiws] ,[VeiwUsers] ,[Recommend] ,[PublishTime] ,[CreateUserID] ,[CreateDate] ,[UpdateUserID] ,[UpdateDate] ,[statisticalType] FROM ");
            sql.Append("( ");
            sql.Append("    \tSELECT [BulleinID] ,[BulleinCode] ,[StateID] ,[ProvinceID] ,[CityID] ,[CountyID] ,[TypeID] ,[Title] ,[Title2] ,[Images] ,[Author] ,[Source] ,[Summary] ,[FilePath] ,[FlashPath] ,[ChangeStatus] ,[OrderID] ,[Status] ,[Veiws] ,[VeiwUsers] ,[Recommend] ,[PublishTime] ,[CreateUserID] ,[CreateDate] ,[UpdateUserID] ,[UpdateDate] ,[statisticalType] , row_number() over(order by [BulleinID] DESC) pos ");
            sql.Append("     FROM\tProjectExpand_StatisticalBulletin  ");
            sql.Append("     WHERE   1   =   1 ");
            // A city of "0" adds no filter, so callers can pass "0" to mean all cities.
            if (!string.IsNullOrEmpty(city) && city != "0")
            {
                sql.Append("     AND   [CityID] = @city ");
            }
            if (!string.IsNullOrEmpty(status))
            {
                sql.Append("     AND   [Status] = @status ");
            }
            // A statisticalType of "0" is skipped in the same way as an empty one.
            if (!string.IsNullOrEmpty(statisticalType) && statisticalType != "0")
            {
                sql.Append("     AND   [statisticalType] = @statisticalType ");
            }
            sql.Append(") tempTable ");
            // For currentPage 2 and pageSize 20 this keeps pos 21 through 40 of the filtered,
            // ID-descending rows.
            sql.Append("WHERE\tpos > (@currentPage - 1) * @pageSize  ");
            sql.Append("AND\t\tpos <= @currentPage * @pageSize ");

            SqlDataReader reader = SqlHelper.ExecuteReader(PubConnStr, CommandType.Text, sql.ToString(), para);
            return MStatisticalBulletin.Init(reader);
        }

        /// <summary>
        /// Counts the rows that GetStatisticalBulletinByTypePage would number. It treats empty or
        /// "0" city and statisticalType values, and an empty status, the same way as that method.
        /// </summary>
        public static int GetStatisticalBulletinByTypeCount(string statisticalType, string city, string status)
        {
            SqlParameter[] para ={
									new SqlParameter{ ParameterName="@statisticalType",SqlDbType=SqlDbType.NVarChar,Size=50,Value= statisticalType},
									new SqlParameter{ ParameterName="@city",SqlDbType=SqlDbType.VarChar,Size=20,Value= city},
									new SqlParameter{ ParameterName="@status",SqlDbType=SqlDbType.VarChar,Size=50,Value= status}
				                 };
            StringBuilder sql = new StringBuilder();
            // COUNT(*) here gives the same total that COUNT(BulleinID) would give if BulleinID is
            // never null.
            sql.Append("SELECT COUNT(*) FROM ProjectExpand_StatisticalBulletin ");
            sql.Append("WHERE   1   =   1 ");
            if (!string.IsNullOrEmpty(city) && city != "0")
            {
                sql.Append("AND   [CityID] = @city ");
            }
            if (!string.IsNullOrEmpty(status))
            {
                sql.Append("AND   [Status] = @status ");
            }
            if (!string.IsNullOrEmpty(statisticalType) && statisticalType != "0")
            {
                sql.Append("AND   [statisticalType] = @statisticalType ");
            }

            // The single COUNT value is parsed into an int, and it is 0 when no row matches.
            return int.Parse(SqlHelper.ExecuteScalar(PubConnStr, CommandType.Text, sql.ToString(), para).ToString());
        }
        #endregion 

        #endregion
    }
}
