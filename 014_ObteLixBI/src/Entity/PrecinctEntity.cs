/*
 * A plain data holder for one row of a report. Each property only reads or writes its own private
 * field, with no checks and no derived values. Several properties are backed by fields with
 * different names, which matters when searching the code for either name.
 */
using System;
using COSystemLib.Base;
namespace ObteLix.BI.Entity
{
    #region 表NAME 报表名称：项目基本情况
    /// <summary>
    /// 表NAME 报表名称：项目基本情况
    /// </summary>
    public class PrecinctEntity : NSEntityBase
    {
        /// <summary>
        /// Backs SummaryDate. Left unset, it keeps DateTime.MinValue.
        /// </summary>
        private DateTime _checkDate;

        /// <summary>
        /// 物业月份
        /// </summary>
        public DateTime SummaryDate
        {
            get { return _checkDate; }
            set { _checkDate = value; }
        }
		
		/// <summary>
		/// Backs ManageStateID, whatever the field's name suggests.
		/// </summary>
		private int _CommunityID;
        public int ManageStateID
        {
            get{return _CommunityID;}
            set{_CommunityID=value;}
        }
        /// <summary>
        /// _OwnershipId and _OwnershipName back ProjectKind and ProjectKindName. The ID and the
        /// name are separate values, and nothing here keeps them in step.
        /// </summary>
        private int _OwnershipId;
        /// <summary>
        /// 经营性质
        /// <summary/>
        public int ProjectKind
        {
            get
            {
                return _OwnershipId;
            }
            set
            {
                _OwnershipId = value;
            }
        }
        private string _OwnershipName;
        /// <summary>
        /// 经营性质
        /// <summary/>
        public string ProjectKindName
        {
            get
            {
                return _OwnershipName;
            }
            set
            {
                _OwnershipName = value;
            }
        }
		
		/// <summary>
		/// Backs PrecinctCount under a different name.
		/// </summary>
		private Int32 _ProjectCount;
        public Int32 PrecinctCount
        {
            get{return _ProjectCount;}
            set{_ProjectCount=value;}
        }
		
		private decimal _ChargeArea;
        public decimal ChargeArea
        {
            get{return _ChargeArea;}
            set{_ChargeArea=value;}
        }
        /// <summary>
        /// The T-prefixed counts and area sit beside PrecinctCount and ChargeArea as separate
        /// values. None of them is computed from another.
        /// </summary>
        private Int32 _TProjectCount;
        public Int32 TPrecinctCount
        {
            get { return _TProjectCount; }
            set { _TProjectCount = value; }
        }
        private decimal _TChargeArea;
        public decimal TChargeArea
        {
            get { return _TChargeArea; }
            set { _TChargeArea = value; }
        }
        private Int32 _TRoomCount;
        public Int32 TRoomCount
        {
            get { return _TRoomCount; }
            set { _TRoomCount = value; }
        }
        private Int32 _TParkingCount;
        public Int32 TParkingCount
        {
            get { return _TParkingCount; }
            set { _TParkingCount = value; }
        }
    }
    #endregion
}
