using System;
using System.Collections.Generic;
using COSystemLib.Base;

namespace WyglClass.StoreHouse.Model
{
    /// <summary>
    /// Arrival bill (SH_MaterialArrivalBill) with the names joined in by ArrivalBill's queries; filled from rows by NSList.
    /// </summary>
    public class ArrivalBillEntity : NSEntityBase
    {
        public long ID { get; set; }

        public string BillNo { get; set; }

        public long MaterialBuyBillID { get; set; }

        public string MaterialBuyBillNo { get; set; }

        public long StoreHouseID { get; set; }

        public string StoreHouseName { get; set; }

        public DateTime MaterialArrivalDate { get; set; }

        public DateTime MaterialCheckDate { get; set; }

        public long ReceiveUserID { get; set; }

        public string ReceiveUserName { get; set; }

        public int CheckState { get; set; }

        public long PurveyID { get; set; }

        public string PurveyName { get; set; }

        public string Remark { get; set; }

        public DateTime CreateDateTime { get; set; }

        public long CreateUserID { get; set; }

        public DateTime UpdateDateTime { get; set; }

        public long UpdateUserID { get; set; }

        private List<ArrivalBillDetailEntity> _detailList = null;

        /// <summary>
        /// The bill's lines: read from the database on first use when none were assigned.
        /// </summary>
        public List<ArrivalBillDetailEntity> DetailList
        {
            get
            {
                if (_detailList == null)
                {
                    _detailList = new ArrivalBillDetail().QueryByArrivalBillID(ID);
                }
                return _detailList;
            }
            set { _detailList = value; }
        }
    }
}
