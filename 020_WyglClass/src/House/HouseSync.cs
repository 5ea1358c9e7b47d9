/*
 * Takes a JSON array of house-customer records from an external platform and writes each one
 * through a stored procedure. It reuses MeterSync.EachItem, so each record gets a SyncResult keyed
 * by its housecode.
 */
using System.Collections.Generic;
using System.Data;
using System.Reflection;
using COSystemLib;
using COSystemLib.Ado;
using COSystemLib.Base;
using WyglClass.Charge;

namespace WyglClass.House
{
    /// <summary>
    /// 外部平台推送的房产：JSON数组，每项为房产客户关系明细（RoomToCustomerDetail，同明源房产对接），
    /// 按 CRM_HouseInfo_UpdateERP_RoomToCustomer 写入，每项一个结果
    /// </summary>
    public class HouseSync
    {
        public List<SyncResult> HouseSyncDeal(string json)
        {
            return MeterSync.EachItem(json, "housecode", item =>
            {
                RoomToCustomerDetail room = item.ToObject<RoomToCustomerDetail>();
                if (PublicFuction.CNullToStr(room.housecode) == "")
                {
                    return new ReturnCode(-1, "房产编码不能为空");
                }
                ParameterList p = new ParameterList();
                // Every public property of RoomToCustomerDetail becomes a VarChar(1000) parameter
                // of the same name, so each property name has to exist as a procedure parameter.
                foreach (PropertyInfo property in typeof(RoomToCustomerDetail).GetProperties())
                {
                    p.addParameter("@" + property.Name, SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(property.GetValue(room, null)));
                }
                // Each record is saved under the current system user.
                p.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
                return DataSource.RunProc("CRM_HouseInfo_UpdateERP_RoomToCustomer", p);
            });
        }
    }
}
