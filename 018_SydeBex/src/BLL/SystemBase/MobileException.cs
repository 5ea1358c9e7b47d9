/*
 * Records one mobile exception report as a row in Mobile_System_Exception. Each field of the
 * MobileExceptionE entity is bound to a typed parameter, and the ReturnCode from
 * DataSource.Execute is returned unchanged.
 */
using COSystemLib;
using COSystemLib.Base;
using COSystemLib.Ado;
using System;
using System.Data;

using SydeBex.Entity.System;

namespace SydeBex.BLL.SystemBase
{
    /// <summary>
    /// BLL :系统异常服务
    /// </summary>
    public class MobileException
    {
        /// <summary>
        /// 异常服务接口
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        public ReturnCode Add(MobileExceptionE e)
        {
            string sql = @"insert Mobile_System_Exception(VersionId,ServerId,ErrorInfo,MobileInfo,DataUserId,DataCreateDate)values(@VersionId,@ServerId,@ErrorInfo,@MobileInfo,@DataUserId,@DataCreateDate)";
            ParameterList p = new ParameterList();
            // VersionId, ErrorInfo and MobileInfo go as non-Unicode VarChar with declared sizes
            // 50, 8000 and 2000. DataCreateDate is taken from the entity, not from the database
            // clock.
            p.addParameter("@VersionId", System.Data.SqlDbType.VarChar, 50, e.VersionId);
            p.addParameter("@ServerId", System.Data.SqlDbType.Int, 0, e.ServerId);
            p.addParameter("@ErrorInfo", System.Data.SqlDbType.VarChar, 8000, e.ErrorInfo);
            p.addParameter("@MobileInfo", System.Data.SqlDbType.VarChar, 2000, e.MobileInfo);
            p.addParameter("@DataUserId", System.Data.SqlDbType.BigInt, 0, e.DataUserId);
            p.addParameter("@DataCreateDate", System.Data.SqlDbType.DateTime, 0, e.DataCreateDate);

            return DataSource.Execute(sql, p);
        }

    }
}
