/*
 * Saves a device location report by passing every field of MobileTokenKeyLocationE to the stored
 * procedure System_MobileTokenKeyLocation_Save. The ReturnCode from RunProc goes back to the
 * caller. For low error codes, its Summary is replaced with the message the procedure leaves in
 * @ErrMsg.
 */
using COSystemLib;
using COSystemLib.Ado;
using COSystemLib.Base;
using SydeBex.Entity.System;
using System;
using System.Data;

namespace SydeBex.BLL.SystemBase
{
    /// <summary>
    /// 移动端定位
    /// </summary>
    public class MobileTokenKeyLocation
    {
        /// <summary>
        /// 保存位置数据
        /// </summary>
        /// <returns></returns>
        public ReturnCode Save(MobileTokenKeyLocationE o)
        {
            ParameterList p = new ParameterList();
            // @ErrMsg is added first and without a value so that getParameter(0) below reads it
            // back after the call. Adding another parameter ahead of it would change which value
            // is read.
            p.addParameter("@ErrMsg", SqlDbType.NVarChar, 100);
            p.addParameter("@ID", SqlDbType.BigInt, 8, o.ID);
            p.addParameter("@UserIDMac", SqlDbType.VarChar, 100, o.UserIDMac);
            p.addParameter("@AddrStr", SqlDbType.NVarChar, 100, o.AddrStr);
            p.addParameter("@Altitude", SqlDbType.Float, 4, o.Altitude);
            p.addParameter("@Latitude", SqlDbType.Float, 500, o.Latitude);
            p.addParameter("@Longitude", SqlDbType.Float, 8, o.Longitude);
            p.addParameter("@Time", SqlDbType.DateTime, 8, o.Time);
            p.addParameter("@Province", SqlDbType.NVarChar, 100, o.Province);
            p.addParameter("@City", SqlDbType.NVarChar, 100, o.City);
            p.addParameter("@CityCode", SqlDbType.NVarChar, 100, o.CityCode);
            p.addParameter("@District", SqlDbType.NVarChar, 100, o.District);
            p.addParameter("@Street", SqlDbType.NVarChar, 100, o.Street);
            p.addParameter("@StreetNumber", SqlDbType.NVarChar, 100, o.StreetNumber);
            ReturnCode returnCode = DataSource.RunProc("System_MobileTokenKeyLocation_Save", p);
            // For codes of -9010 or lower the Summary becomes the @ErrMsg text. A code of -9012
            // therefore reports the procedure's message, while -9000 keeps the Summary that
            // RunProc produced.
            if (returnCode.Code <= -9010)
            {
                returnCode.Summary = p.getParameter(0).Value.ToString();
            }
            return returnCode;
        }
    }
}
