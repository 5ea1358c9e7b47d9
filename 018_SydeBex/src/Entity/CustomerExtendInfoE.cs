/*
 * Gathers data linked to one customer for service, repair, consultation and complaint views:
 * houses, vehicles, family relations, the account deposit total, service records, unresolved
 * counts and pending charges. Every member is a plain property and the class computes nothing. The
 * counts and totals are whatever callers set; they are not derived from ServiceList or
 * ChargeNeedPayList.
 */
using System.Collections.Generic;
using COSystemLib.Base;
using SydeBex.Entity.CRM.ServiceManagement;
using SydeBex.Entity.WyglClassEntity.Tenement;

namespace SydeBex.Entity
{
    /// <summary>
    /// 客户扩展信息
    /// 客户报事、客户报修、客户咨询、客户投诉
    /// </summary>
    public class CustomerExtendInfoE
    {
        /// <summary>
        /// 客户ID
        /// </summary>
        private long _CustomerID;
        /// <summary>
        /// Numeric here, unlike the string CustomerID on CustomerE, so passing IDs between the two
        /// needs a conversion.
        /// </summary>
        public long CustomerID
        {
            get { return _CustomerID; }
            set { _CustomerID = value; }
        }

        /// <summary>
        /// HouseList, ParkingSpaceList and FamilyRelationList start null; check them before use.
        /// </summary>
        private List<HouseCustomerE> _HouseList;
        /// <summary>
        /// 客户名下房屋
        /// </summary>
        public List<HouseCustomerE> HouseList
        {
            get { return _HouseList; }
            set { _HouseList = value; }
        }

        private NSList<AutoRecordE> _ParkingSpaceList;
        /// <summary>
        /// 车辆列表
        /// </summary>
        public NSList<AutoRecordE> ParkingSpaceList
        {
            get { return _ParkingSpaceList; }
            set { _ParkingSpaceList = value; }
        }

        private NSList<CustomerFamilyRelationE> _FamilyRelationList; 
        /// <summary>
        /// 家庭关系
        /// </summary>
        public NSList<CustomerFamilyRelationE> FamilyRelationList
        {
            get { return _FamilyRelationList; }
            set { _FamilyRelationList = value; }
        }

        /// <summary>
        /// The explicit 0 matches the decimal default; the total stays 0 until a caller sets it.
        /// </summary>
        private decimal _ChargeDepositTotal = 0; 
        /// <summary>
        /// 账户金额合计
        /// </summary>
        public decimal ChargeDepositTotal
        {
            get { return _ChargeDepositTotal; }
            set { _ChargeDepositTotal = value; }
        }

        private List<ServiceCustomerE> _ServiceList; 
        /// <summary>
        /// 报事相关列表
        /// </summary>
        public List<ServiceCustomerE> ServiceList
        {
            get { return _ServiceList; }
            set { _ServiceList = value; }
        }

        /// <summary>
        /// These four counters start at 0 and are independent of ServiceList's length.
        /// </summary>
        private int _ServiceComplaintCount = 0;
        /// <summary>
        /// 客户未解决投诉次数
        /// </summary>
         public int ServiceComplaintCount
        {
            get { return _ServiceComplaintCount; }
            set { _ServiceComplaintCount = value; }
        }

        private int _ServiceRepaireCount = 0;
        /// <summary>
        /// 客户未解决维修次数
        /// </summary>
        public int ServiceRepaireCount
        {
            get { return _ServiceRepaireCount; }
            set { _ServiceRepaireCount = value; }
        }

        private int _ServiceConsultCount = 0;
        /// <summary>
        /// 客户未解决咨询次数
        /// </summary>
        public int ServiceConsultCount
        {
             get { return _ServiceConsultCount; }
            set { _ServiceConsultCount = value; }
        }

        private int _ServiceServiceCount = 0;
        /// <summary>
        /// 客户未解决其它求助次数
        /// </summary>
        public int ServiceServiceCount
        {
             get { return _ServiceServiceCount; }
            set { _ServiceServiceCount = value; }
        }

        /// <summary>
        /// Typed as object, so items can be of any type and readers must cast or inspect each one.
        /// </summary>
        private List<object> _ChargeNeedPayList;
        /// <summary>
        /// 账单明细待缴费列表
        /// </summary>
        public List<object> ChargeNeedPayList
        {
            get { return _ChargeNeedPayList; }
            set { _ChargeNeedPayList = value; }
        }

        /// <summary>
        /// The general and delegated totals are kept apart; their sum is not stored, and nothing
        /// here checks either one against ChargeNeedPayList.
        /// </summary>
        private decimal _ChargeNeedPayGeneralTotal = 0; 
        /// <summary>
        /// 账单明细待缴费非委托扣款金额
        /// </summary>
        public decimal ChargeNeedPayGeneralTotal
        {
             get { return _ChargeNeedPayGeneralTotal; }
            set { _ChargeNeedPayGeneralTotal = value; }
        }

        private decimal _ChargeNeedPayDelegateTotal = 0;
        /// <summary>
        /// 账单明细待缴费委托扣款金额
        /// </summary>
        public decimal ChargeNeedPayDelegateTotal
        {
            get { return _ChargeNeedPayDelegateTotal; }
            set { _ChargeNeedPayDelegateTotal = value; }
        }
    }
}
