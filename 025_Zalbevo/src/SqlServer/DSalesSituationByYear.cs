/*
 * Inserts the header row of a yearly sales situation into ProjectExpand_SalesSituationByYear and
 * returns its generated id.
 */
using System;
using System.Data;
using System.Configuration;
using System.Data.SqlClient;
using System.Collections.Generic;
using Zalbevo.Model;
using COSystemLib.Base;

namespace Zalbevo.SqlServer
{
    /// <summary>
    /// 项目扩展详情--分年销售情况
    /// </summary>
    public class DSalesSituationByYear
    {
        private static string PubConnStr = PublicFuction.Decrypt(System.Configuration.ConfigurationSettings.AppSettings["ConnectionString"]);
        #region 构造、析构
        /// <summary>
        /// 构造函数
        /// </summary>
        public DSalesSituationByYear()
        {
        }

        /// <summary>
        /// 函数
        /// </summary>
        ~DSalesSituationByYear()
        {
        }

        /// <summary>
        /// 释放对象
        /// </summary>
        public virtual void Dispose()
        {
        }
        #endregion 构造、析构


        /// <summary>
        /// 新增分年销售情况
        /// </summary>
        /// <param name="_list"></param>
        /// <returns></returns>
        public int AddSalesSituationByYear(List<MSalesSituationByYear> _list)
        {
            int id = 0;
            string strSql = "";

            SqlParameter[] param = new SqlParameter[]{
                new SqlParameter("@title",SqlDbType.NVarChar,100),
                new SqlParameter("@createUserID",SqlDbType.Int,4),
                new SqlParameter("@createDate",SqlDbType.DateTime),
                new SqlParameter("@belongDate",SqlDbType.DateTime)
            };
            // Only the first list element supplies the header values; an empty list throws
            // ArgumentOutOfRangeException here.
            param[0].Value = _list[0].title;
            param[1].Value = _list[0].CreateUserID;
            param[2].Value = _list[0].CreateDate;
            param[3].Value = _list[0].belongDate;

            // SCOPE_IDENTITY() in the same batch returns the id created by this INSERT only, not
            // by inserts from other sessions or triggers.
            strSql = @"INSERT INTO ProjectExpand_SalesSituationByYear
                        (title  ,createUserID  ,createDate  ,belongDate)
                        VALUES
                        (@title ,@createUserID ,@createDate ,@belongDate)
                        SELECT SCOPE_IDENTITY() AS id";
            DataTable dt = new DataTable();
            dt=SqlHelper.ExecuteDataset(PubConnStr ,CommandType.Text ,strSql,param).Tables[0];
            // id stays 0 when the batch returns no row.
            if (dt != null && dt.Rows.Count > 0)
            {
                id = int.Parse(dt.Rows[0]["id"].ToString());
            }

            return id;
        }

    }
}
