/*
 * Stores and reads the images attached to a project in ProjectExpand_ProjectProductExtImg, keyed
 * by their own id and grouped by projectHouseID and imageType. Insert and update take a list of
 * models but read only its first element. The read methods pass a SqlDataReader to
 * MProjectProductExtImg.Init to build the result list. Every command runs through SqlHelper on a
 * connection string decrypted once from app settings and shared by the whole class. Delete takes a
 * comma-separated id string and turns it into one batch of statements.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using Zalbevo.Model;
using System.Collections.Generic;

namespace Zalbevo.SqlServer
{
    /// <summary>
    /// 楼盘详细图册数据
    /// </summary>
    public class DProjectProductExtImg
    {
        // 数据库连接
        static string PubConnStr = COSystemLib.Base.PublicFuction.Decrypt(System.Configuration.ConfigurationSettings.AppSettings["ConnectionString"]);

        #region 构造方法
        public DProjectProductExtImg(){}

        ~DProjectProductExtImg(){}
        #endregion

        #region Override Method
        public virtual void Dispose(){}
        #endregion

        #region Public Method

        // 新增
        public bool AddProjectProductExtImg(List<MProjectProductExtImg> _list)
        {
            string strSQL = "";
            SqlParameter[] prams = new SqlParameter[] 
            {
                new SqlParameter("@projectHouseID",SqlDbType.Int, 4 )
                , new SqlParameter("@title",SqlDbType.NVarChar, 100 )                
                , new SqlParameter("@imagePath",SqlDbType.NVarChar, 100 )
                , new SqlParameter("@imageType",SqlDbType.NVarChar, 20 )
                , new SqlParameter("@orderID",SqlDbType.Int, 4 )                
                , new SqlParameter("@createUserID",SqlDbType.Int, 4 )
                , new SqlParameter("@createDate",SqlDbType.DateTime)
            };

            // Only _list[0] is read: an empty list throws ArgumentOutOfRangeException before any
            // SQL runs, a null list throws NullReferenceException, and any further elements are
            // ignored.
            prams[0].Value = _list[0].ProjectHouseID;
            prams[1].Value = _list[0].Title;
            prams[2].Value = _list[0].ImagePath;
            prams[3].Value = _list[0].ImageType;
            prams[4].Value = _list[0].orderID;            
            prams[5].Value = _list[0].CreateUserID;
            prams[6].Value = _list[0].CreateDate;

            strSQL = @"INSERT INTO [ProjectExpand_ProjectProductExtImg]
                        ([projectHouseID] ,[title] ,[imagePath] ,[imageType] ,[orderID] ,[createUserID] ,[createDate] )
                        VALUES
                        (@projectHouseID  ,@title  ,@imagePath  ,@imageType  ,@orderID  ,@createUserID  ,@createDate  )";

            // True when the insert affected a row; the new row's id is not returned to the caller.
            return SqlHelper.ExecuteNonQuery(PubConnStr, System.Data.CommandType.Text, strSQL, prams) > 0 ? true : false;
        }

        // 修改
        public bool UpdateProjectProductExtImg(List<MProjectProductExtImg> _list, int id)
        {
            string strSQL = "";
            SqlParameter[] prams = new SqlParameter[] 
            {
                 new SqlParameter("@projectHouseID",SqlDbType.Int, 4 )
                , new SqlParameter("@title",SqlDbType.NVarChar, 100 )                
                , new SqlParameter("@imagePath",SqlDbType.NVarChar, 100 )
                , new SqlParameter("@imageType",SqlDbType.NVarChar, 20 )
                , new SqlParameter("@orderID",SqlDbType.Int, 4 )                
                , new SqlParameter("@updateUserID",SqlDbType.Int, 4 )
                , new SqlParameter("@updateDate",SqlDbType.DateTime)
                , new SqlParameter("@id",SqlDbType.Int, 4 )
            };

            // As in the insert, only the first element supplies values; the row to change is
            // picked by the separate id argument, and createUserID and createDate are left as they
            // were.
            prams[0].Value = _list[0].ProjectHouseID;
            prams[1].Value = _list[0].Title;
            prams[2].Value = _list[0].ImagePath;
            prams[3].Value = _list[0].ImageType;
            prams[4].Value = _list[0].orderID;
            prams[5].Value = _list[0].UpdateUserID;
            prams[6].Value = _list[0].UpdateDate;
            prams[7].Value = id;            

            strSQL = @"UPDATE  [ProjectExpand_ProjectProductExtImg]
                           SET [projectHouseID] =   @projectHouseID
                              ,[title]          =   @title
                              ,[imagePath]      =   @imagePath
                              ,[imageType]      =   @imageType
                              ,[orderID]        =   @orderID
                              ,[updateUserID]   =   @updateUserID
                              ,[updateDate]     =   @updateDate
                         WHERE id = @id ";

            // False when no row has that id.
            return SqlHelper.ExecuteNonQuery(PubConnStr, System.Data.CommandType.Text, strSQL, prams) > 0 ? true : false;
        }

        // 按照ID查找
        public static List<MProjectProductExtImg> GetProjectProductExtImgByID(int id)
        {
            string strSQL = "";

            SqlParameter[] prs = new SqlParameter[]
                {
                    new SqlParameter("@id", SqlDbType.Int, 4), 
                };

            prs[0].Value = id;

            // The list holds every row with that id, so it is empty when none exists.
            strSQL = @"SELECT  [id] ,[projectHouseID] ,[title] ,[imagePath] ,[imageType] ,[orderID] ,[createUserID] ,[createDate] ,[updateUserID] ,[updateDate]
                          FROM [ProjectExpand_ProjectProductExtImg]
                         WHERE id = @id ";

            SqlDataReader rdr = SqlHelper.ExecuteReader(PubConnStr, System.Data.CommandType.Text, strSQL.ToString(), prs);
            return MProjectProductExtImg.Init(rdr);
        }

        // 按照楼盘ID查找
        public static List<MProjectProductExtImg> GetProjectProductExtImgByProjectHouseID(int id)
        {
            string strSQL = "";

            SqlParameter[] prs = new SqlParameter[]
                {
                    new SqlParameter("@id", SqlDbType.Int, 4), 
                };

            prs[0].Value = id;

            // The argument is compared with projectHouseID, so this returns all images of one
            // project, in no set order.
            strSQL = @"SELECT  [id] ,[projectHouseID] ,[title] ,[imagePath] ,[imageType] ,[orderID] ,[createUserID] ,[createDate] ,[updateUserID] ,[updateDate]
                          FROM [ProjectExpand_ProjectProductExtImg]
                         WHERE [projectHouseID] = @id ";

            SqlDataReader rdr = SqlHelper.ExecuteReader(PubConnStr, System.Data.CommandType.Text, strSQL.ToString(), prs);
            return MProjectProductExtImg.Init(rdr);
        }

        // 按照ids删除
        public bool DeleteProExtImage(string ids)
        {
            StringBuilder strSQL = new StringBuilder();
            SqlParameter[] prs = new SqlParameter[1];

            // ids must not be null, because Length is read first; an empty string builds no SQL
            // and leads to false below.
            if (ids.Length > 0)
            {
                foreach (string strSub in (ids as string).Split(','))
                {
                    int subID;
                    // Each comma-separated piece becomes its own DELETE only if it parses as an
                    // int, so "3, x,5" deletes ids 3 and 5 and skips x; surrounding spaces are
                    // accepted by int.TryParse.
                    if (strSub.Trim().Length > 0 && int.TryParse(strSub, out subID))
                    {
                        strSQL.Append("DELETE FROM [ProjectExpand_ProjectProductExtImg] WHERE id = " + subID + " ");
                    }
                }
            }

            // The batch runs as one command, and the result is true when the affected-row count is
            // greater than zero. When no id parsed, nothing is run and the result is false.
            if (strSQL.Length == 0) return false;
            return SqlHelper.ExecuteNonQuery(PubConnStr, System.Data.CommandType.Text, strSQL.ToString(), prs) > 0 ? true : false;
        }


        // 按照项目id与图片类型查找 - 前台楼盘新闻 - 获奖通辑等
        public static List<MProjectProductExtImg> GetExtProductImage(int projectHouseID, string imageType, int top)
        {
            string strSQL = "";

            SqlParameter[] prs = new SqlParameter[]
                {
                    new SqlParameter("@projectHouseID", SqlDbType.Int, 4), 
                    new SqlParameter("@imageType", SqlDbType.NVarChar, 20), 
                };

            prs[0].Value = projectHouseID;
            prs[1].Value = imageType;

            // top is written into the SQL text as a literal row limit, so 0 returns no rows; the
            // other values are parameters, and rows come back with the highest orderID first.
            strSQL = "SELECT   TOP     " + top + "   [id] ,[projectHouseID] ,[title] ,[imagePath] ,[imageType] ,[orderID] ,[createUserID] ,[createDate] ,[updateUserID] ,[updateDate] "
                + " FROM   [ProjectExpand_ProjectProductExtImg] "
                + " WHERE   projectHouseID = @projectHouseID "
                + " AND   imageType   =   @imageType "
                + " ORDER   BY  orderID DESC ";

            SqlDataReader rdr = SqlHelper.ExecuteReader(PubConnStr, System.Data.CommandType.Text, strSQL.ToString(), prs);
            return MProjectProductExtImg.Init(rdr);
        }
                        
        #endregion
    }
}
