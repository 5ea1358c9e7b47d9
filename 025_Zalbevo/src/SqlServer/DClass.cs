/*
 * Returns the child categories of one parent from ProjectExpand_Class, mapped to MClass models.
 */
using System.Data;
using System.Configuration;
using System.Data.SqlClient;
using System.Collections.Generic;
using COSystemLib.Base;

namespace Zalbevo.SqlServer
{
    public class DClass
    {
        public DClass()
        {
        }
        ~DClass() { }
        public virtual void Dispose() { }

        /// <summary>
        /// Decrypted once from the ConnectionString app setting and used by GetClass.
        /// </summary>
        private static readonly string PubConnStr = PublicFuction.Decrypt(ConfigurationSettings.AppSettings["ConnectionString"]);

        /// <summary>
        /// 获得分类列表
        /// </summary>
        /// <param name="parentID">父级id</param>
        /// <returns>MClass列表Model</returns>
        public static List<Model.MClass> GetClass(string parentID)
        {
            string strSql = "";
            SqlParameter[] parameter = new SqlParameter[]{
                new SqlParameter("@parentID", SqlDbType.Int, 4)
            };
            // parentID is a string bound to an Int parameter, so it has to hold an integer for the
            // command to run.
            parameter[0].Value = parentID;
            // Only direct children of the parent are returned, with the highest OrderID first.
            strSql = @"SELECT [ClassID] ,[ClassCode] ,[ClassName] ,[ParentID] ,[LayerID] ,[OrderID] ,[AncestorID] ,[AncestorName] ,[Remark] ,[Status] ,[CreateUserID] ,[CreateDate] ,[UpdateUserID] ,[UpdateDate]
                         FROM [ProjectExpand_Class] 
                        WHERE [ParentID] = @parentID    ORDER BY OrderID DESC ";
            SqlDataReader dr = Zalbevo.SqlServer.SqlHelper.ExecuteReader(PubConnStr, CommandType.Text, strSql.ToString(), parameter);
            return Model.MClass.Init(dr);
        }
    }
}
