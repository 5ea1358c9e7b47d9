/*
 * Reads area records from the System_Area table, either by parent code or by the area's own code,
 * and returns them as MArea lists. Both methods run a parameterized query through
 * SqlHelper.ExecuteReader and hand the open reader to MArea.Init for mapping.
 */
using System.Data;
using System.Configuration;
using System.Data.SqlClient;
using System.Collections.Generic;
using COSystemLib.Base;

namespace Zalbevo.SqlServer
{
    /// <summary>
    /// DAreaDB 的摘要说明
    /// </summary>
    public class DAreaDB
    {
        #region constructor & destructor
        public DAreaDB() { }
        ~DAreaDB() { }
        
        #endregion

        #region override method(s)
        /// <summary>
        /// 释放资源
        /// </summary>
        public virtual void Dispose() { }
        #endregion

        #region property(s)

        /// <summary>
        /// Read and decrypted once, when the class is first used; every query in this class
        /// connects with it.
        /// </summary>
        private static readonly string PubConnStr = PublicFuction.Decrypt(ConfigurationSettings.AppSettings["ConnectionString"]);

        #endregion

        #region static method(s)
        /// <summary>
        /// 获得省市信息
        /// </summary>
        /// <param name="parentCode">父级编号</param>
        /// <returns>MArea列表Model</returns>
        public static List<Model.MArea> GetState(string parentCode)
        {
            string strSql = "";
            SqlParameter[] parameter = new SqlParameter[]{
                new SqlParameter("@parentCode", SqlDbType.VarChar, 20)
            };
            // The code is sent as a VarChar of up to 20 characters. Matching on ParentAreaCode
            // returns only the direct children of that code, not deeper levels.
            parameter[0].Value = parentCode;
            strSql = "SELECT [ID] ,[AreaCode] ,[AreaName] ,[ParentAreaCode] ,[OrderID] FROM [System_Area] WHERE ParentAreaCode = @parentCode ";
            SqlDataReader dr = Zalbevo.SqlServer.SqlHelper.ExecuteReader(PubConnStr, CommandType.Text, strSql, parameter);
            return Model.MArea.Init(dr);
        }

        /// <summary>
        /// 获得地区信息
        /// </summary>
        /// <param name="areaCode">地区编码</param>
        /// <returns>MArea列表Model</returns>
        public static List<Model.MArea> GetAreaByAreaCode(string areaCode)
        {
            string strSql = "";
            SqlParameter[] parameter = new SqlParameter[]{
                new SqlParameter("@AreaCode", SqlDbType.VarChar, 20)
            };
            parameter[0].Value = areaCode;
            // This matches AreaCode rather than ParentAreaCode, so it returns the area itself,
            // still wrapped in a list.
            strSql = "SELECT [ID] ,[AreaCode] ,[AreaName] ,[ParentAreaCode] ,[OrderID] FROM [System_Area] WHERE AreaCode = @AreaCode ";
            SqlDataReader dr = Zalbevo.SqlServer.SqlHelper.ExecuteReader(PubConnStr, CommandType.Text, strSql, parameter);
            return Model.MArea.Init(dr);
        }
        #endregion
    }
}
