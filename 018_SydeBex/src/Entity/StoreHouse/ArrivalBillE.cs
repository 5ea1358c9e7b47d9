/*
 * Holds an arrival bill header together with its detail lines as ArrivalBillDetailE records. Read
 * copies the header fields one by one from an ArrivalBillEntity. It then rebuilds DetailList from
 * the entity's detail lines, calling ArrivalBillDetailE.Read on each so the material data is
 * flattened line by line. ArrivalBillQueryConditionE sits alongside as a separate two-value holder
 * with no link to the bill.
 */
using System;
using WyglClass.StoreHouse.Model;
using System.Collections.Generic;
using System.Linq;

namespace SydeBex.Entity.StoreHouse
{

    /// <summary>
    /// 到货信息
    /// </summary>
    public class ArrivalBillE : COSystemLib.Base.NSEntityBase
    {
        #region 字段

        // 到货单ID
        long _ArrivalBillID;
        // 到货单号
        string _ArrivalBillNo;
        // 采购单ID
        long _MaterialBuyBillID;
        // 仓库ID
        long _StoreHouseID;
        // 仓库名 
        string _StoreHouseName;
        // 到货日期
        DateTime _MaterialArrivalDate;
        // 验收日期
        DateTime _MaterialCheckDate;
        // 收货人ID
        long _ReceiveUserID;
        // 验收状态
        int _CheckState;
        // 供应商
        string _PurveyName;
        // 备注
        string _Remark;
        // 创建时间
        DateTime _CreateDateTime;
        // 创建人
        long _CreateUserID;
        // 更新时间
        DateTime _UpdateDateTime;
        // 更新人
        long _UpdateUserID;
        // 到货单项目集合
        List<ArrivalBillDetailE> _DetailList;
        // 领用状态
        int _ReceiveState;

        #endregion

        /// <summary>
        /// 到货单ID
        /// </summary>
        public long ArrivalBillID
        {
            // Read takes this from the entity's ID and ArrivalBillNo from its BillNo; the other
            // header properties it copies come across under the same names.
            get { return _ArrivalBillID; }
            set { _ArrivalBillID = value; }
        }

        /// <summary>
        /// 到货单编号
        /// </summary>
        public string ArrivalBillNo
        {
            get { return _ArrivalBillNo; }
            set { _ArrivalBillNo = value; }
        }

        /// <summary>
        /// 采购单ID
        /// </summary>
        public long MaterialBuyBillID
        {
            get { return _MaterialBuyBillID; }
            set { _MaterialBuyBillID = value; }
        }

        /// <summary>
        /// 仓库ID
        /// </summary>
        public long StoreHouseID
        {
            get { return _StoreHouseID; }
            set { _StoreHouseID = value; }
        }

        /// <summary>
        /// 仓库名称
        /// </summary>
        public string StoreHouseName
        {
            get { return _StoreHouseName; }
            set { _StoreHouseName = value; }
        }


        /// <summary>
        /// 到货时间
        /// </summary>
        public DateTime MaterialArrivalDate
        {
            // DateTime is a value type, so an unset date reads as DateTime.MinValue rather than
            // null; a bill never passed through Read shows that value here and in
            // MaterialCheckDate.
            get { return _MaterialArrivalDate; }
            set { _MaterialArrivalDate = value; }
        }

        /// <summary>
        /// 验收时间
        /// </summary>
        public DateTime MaterialCheckDate
        {
            get { return _MaterialCheckDate; }
            set { _MaterialCheckDate = value; }
        }

        /// <summary>
        /// 收货人ID
        /// </summary>
        public long ReceiveUserID
        {
            get { return _ReceiveUserID; }
            set { _ReceiveUserID = value; }
        }

        /// <summary>
        /// 验收状态
        /// </summary>
        public int CheckState
        {
            get { return _CheckState; }
            set { _CheckState = value; }
        }

        /// <summary>
        /// 供应商
        /// </summary>
        public string PurveyName
        {
            get { return _PurveyName; }
            set { _PurveyName = value; }
        }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark
        {
            get { return _Remark; }
            set { _Remark = value; }
        }

        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime CreateDateTime
        {
            get { return _CreateDateTime; }
            set { _CreateDateTime = value; }
        }

        /// <summary>
        /// 创建人
        /// </summary>
        public long CreateUserID
        {
            get { return _CreateUserID; }
            set { _CreateUserID = value; }
        }

        /// <summary>
        /// 更新时间
        /// </summary>
        public DateTime UpdateDateTime
        {
            get { return _UpdateDateTime; }
            set { _UpdateDateTime = value; }
        }

        /// <summary>
        /// 更新人
        /// </summary>
        public long UpdateUserID
        {
            get { return _UpdateUserID; }
            set { _UpdateUserID = value; }
        }

        /// <summary>
        /// 到货单项目集合
        /// </summary>
        public List<ArrivalBillDetailE> DetailList
        {
            // Null until Read runs or a list is assigned, so code iterating a freshly created
            // ArrivalBillE must check for null first.
            get { return _DetailList; }
            set { _DetailList = value; }
        }

        /// <summary>
        /// 领用状态
        /// </summary>
        public int ReceiveState
        {
            get { return _ReceiveState; }
            set { _ReceiveState = value; }
        }

        /// <summary>
        /// 读取
        /// </summary>
        public void Read(ArrivalBillEntity from)
        {
            ArrivalBillID = from.ID;
            ArrivalBillNo = from.BillNo;
            // CheckState and ReceiveState are plain integers; their meanings are not defined in
            // this record. Read copies CheckState, but ReceiveState is left unchanged by it, as
            // the stored bill has no such field.
            CheckState = from.CheckState;
            CreateDateTime = from.CreateDateTime;
            CreateUserID = from.CreateUserID;
            MaterialArrivalDate = from.MaterialArrivalDate;
            MaterialBuyBillID = from.MaterialBuyBillID;
            MaterialCheckDate = from.MaterialCheckDate;
            PurveyName = from.PurveyName;
            ReceiveUserID = from.ReceiveUserID;
            Remark = from.Remark;
            StoreHouseID = from.StoreHouseID;
            StoreHouseName = from.StoreHouseName;
            UpdateDateTime = from.UpdateDateTime;
            UpdateUserID = from.UpdateUserID;
            // A new list on every call means a second Read replaces the lines instead of appending
            // to them, and a list handed out earlier is left as it was.
            DetailList = new List<ArrivalBillDetailE>();

            ArrivalBillDetailE _tmp;

            // from.DetailList must not be null or the loop throws; an empty source list yields an
            // empty DetailList, and the lines keep the source order, one record per source line.
            foreach (ArrivalBillDetailEntity item in from.DetailList)
            {
                // A fresh instance on each pass is needed: reusing one object would fill the list
                // with the same record repeated, holding only the last line's values.
                _tmp = new ArrivalBillDetailE();
                _tmp.Read(item);
                DetailList.Add(_tmp);
            }
        }
    }

    /// <summary>
    /// Carries a user ID and an update time as two settable values with no checks; until they are
    /// set they are 0 and DateTime.MinValue.
    /// </summary>
    public class ArrivalBillQueryConditionE
    {
        long _UserID;
        DateTime _UpdateDateTime;

        public long UserID
        {
            get { return _UserID; }
            set { _UserID = value; }
        }

        public DateTime UpdateDateTime
        {
            get { return _UpdateDateTime; }
            set { _UpdateDateTime = value; }
        }

    }

}
