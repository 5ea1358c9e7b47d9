/*
 * Fills the pending work-order matter by calling the stored procedure Services_GetMyServicesCount
 * for the current user. Table 1 of the result holds the count. Table 0 supplies the record shown
 * as the latest one.
 */
using System;
using COSystemLib.Base;
using System.Data;
using COSystemLib.Ado;
using static ObteLix.Mobile.Common.Enums;

namespace ObteLix.Mobile.Index
{
    public class MatterServicesToMe : MatterRecord
    {
        public MatterServicesToMe()
            : base()
        {
            RecordType = EMatterRecordType.待处理工单;
        }
        public override void Read()
        {
            try
            {
                DataSet ds = new DataSet();
                ParameterList p = new ParameterList();

                // Begin index 0 and end index 1 are sent as strings.
                p.addParameter("@BeginIndex", SqlDbType.VarChar, 10, 0);
                p.addParameter("@EndIndex", SqlDbType.VarChar, 10, 1);
                // The same user ID is passed twice: as a bigint and as a string of up to 40
                // characters.
                p.addParameter("@UserID", SqlDbType.BigInt, 8, SystemUsers.UserID);
                p.addParameter("@CurrHandleUserID", SqlDbType.VarChar, 40, SystemUsers.UserID.ToString());
                p.addParameter("@IsIncludeHandling", SqlDbType.Int, 4, 1);
                ReturnCode rc = COSystemLib.DataSource.RunProc("Services_GetMyServicesCount", p, ds);
                // The count at table 1, row 0, column 0 must be positive before table 0 is read. A
                // zero count leaves UnReadCount and LastRecord as they were.
                if (PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]) > 0)
                {
                    DataTable dt = ds.Tables[1];
                    DataTable dt2 = ds.Tables[0];
                    // Only table 0 row 0 is used. ServicesID fills the title slot and Title fills
                    // the remark slot.
                    long _ID = PublicFuction.CNullToInt64(dt2.Rows[0]["ID"]);
                    string _ServicesID= PublicFuction.CNullToStr(dt2.Rows[0]["ServicesID"]);
                    string _Title=PublicFuction.CNullToStr(dt2.Rows[0]["Title"]);
                    string _OwnerFullName = PublicFuction.CNullToStr(dt2.Rows[0]["ReceptionUserName"]);
                    DateTime _ReceiveDate =PublicFuction.CNullToDate(dt2.Rows[0]["ReceptionDate"]);
                    RecordEntity re = new RecordEntity(_ID, _ServicesID, _Title, _OwnerFullName, _ReceiveDate);
                    UnReadCount = PublicFuction.CNullToInt(dt.Rows[0][0]);
                    LastRecord = re;
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
