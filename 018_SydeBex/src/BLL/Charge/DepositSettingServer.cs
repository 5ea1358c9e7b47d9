/*
 * Reads the deposit settings that apply to a house and returns them as DepositSettingModel records
 * inside a ResponseData. A house ID is required, and the optional deposit type becomes a
 * parameterised filter. The query covers settings stored on the house IDs returned by
 * F_GetAllParentHouse for that house. Query errors and exceptions both end with code 4000 and the
 * error text.
 */
using COSystemLib;
using COSystemLib.Base;
using System;
using System.Data;
using WyglClass.Charge.Entity;

namespace SydeBex.BLL.Charge
{
    public class DepositSettingServer
    {
        /// <summary>
        /// 查询押金设置
        /// </summary>
        /// <returns></returns>
        public ResponseData GetDepositSetting(DepositSettingModel dsm)
        {
            ResponseData rd = new ResponseData();
            rd.Record = new System.Collections.Generic.List<object>();
            rd.NWRespCode = "0000";
            rd.NWErrMsg = "处理成功！";
            string sqlCondition = string.Empty;
            ParameterList pl = new ParameterList();
            try
            {
                #region 验证参数
                // An ID that converts to 0 stops here with -1 before any SQL is built.
                if (PublicFuction.CNullToInt64(dsm.HouseID) == 0)
                {
                    rd.NWRespCode = "-1";
                    rd.NWErrMsg = "处理失败：必须传房产ID！";
                    return rd; 
                }
                // Any non-empty DepositType narrows the results to the type that was passed.
                if (!string.IsNullOrEmpty(dsm.DepositType))
                {
                    sqlCondition += " AND  ds.DepositType = @DepositType ";
                    pl.addParameter("@DepositType", SqlDbType.VarChar, 50, dsm.DepositType);
                }
                #endregion

                // HouseID is formatted into the text while DepositType is bound as a parameter.
                // PrecinctID is element 2 of the house's '|'-separated path, formed by dropping
                // AncestorID's first character and appending the house's own ID. A missing balance
                // reads as 0, and the operation time is cut to 16 characters, yyyy-mm-dd hh:mi.
                string sql = string.Format(@"
                        SELECT 
                            hi.ID HouseID,hi.HouseName,
				                                dbo.Get_StrArrayStrOfIndex(substring(AncestorID,2,len(AncestorID)-1)+convert(varchar(10),hi.ID),'|',2) AS PrecinctID,
				                                pv.ParamValue DepositType,pv.ParamValueName DepositTypeName,
	                        ISNULL(ds.DepositBalance,0) DepositBalance,CONVERT(VARCHAR(16),ISNULL(ds.OperationDate,''),121) OperationDate,ds.UserID,ISNULL(u.UserName,'') UserName
	                    FROM Wygl_Charge_DepostSetting ds WITH(nolock)
	                    LEFT JOIN dbo.System_ParamValue pv WITH(nolock)  on ParamTypeID = '30350004' AND ds.DepositType = pv.ParamValue
	                    LEFT JOIN dbo.CRM_HouseInfo hi WITH(nolock)   ON ds.HouseID = hi.ID 
	                    LEFT JOIN dbo.System_Users u WITH(NOLOCK) ON ds.UserID = u.UserID
	                    WHERE 1=1 
                        AND ds.HouseID IN (SELECT ID FROM F_GetAllParentHouse({0}))
						{1}
						ORDER BY hi.ID desc", dsm.HouseID, sqlCondition);
                DataTable dt = new DataTable();
                ReturnCode rc = DataSource.Query(sql, pl, dt);
                if (rc.Code < 0)
                {
                    // Throwing routes a failed query into the catch block, so it is reported as
                    // 4000 with rc.Summary.
                    throw new Exception(rc.Summary);
                }
               
                foreach (DataRow row in dt.Rows)
                {
                    DepositSettingModel dsmm = new DepositSettingModel();
                    dsmm.HouseID = PublicFuction.CNullToInt64(row["HouseID"]);
                    dsmm.HouseName = PublicFuction.CNullToStr(row["HouseName"]);
                    dsmm.PrecinctID = PublicFuction.CNullToInt64(row["PrecinctID"]);
                    dsmm.DepositType = PublicFuction.CNullToStr(row["DepositType"]);
                    dsmm.DepositTypeName = PublicFuction.CNullToStr(row["DepositTypeName"]);
                    dsmm.DepositBalance = PublicFuction.CNullToDec(row["DepositBalance"]);
                    dsmm.OperationDate = PublicFuction.CNullToStr(row["OperationDate"]);
                    dsmm.UserID = PublicFuction.CNullToInt64(row["UserID"]);
                    dsmm.UserName = PublicFuction.CNullToStr(row["UserName"]);

                    rd.Record.Add(dsmm);
                }
                // RecordCount equals the number of rows read, including 0 when no setting matches.
                rd.RecordCount = dt.Rows.Count;
            }
            catch (Exception ex)
            {
                rd.NWRespCode = "4000";
                // ex.ToString() includes the exception type and stack trace in the message
                // returned to the caller.
                rd.NWErrMsg = "处理失败：" + ex.ToString();
            }
            return rd;
        }
    }
}
