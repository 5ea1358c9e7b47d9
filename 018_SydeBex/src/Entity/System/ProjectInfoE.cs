/*
 * Gathers a project's descriptive figures into one flat record: identity and type, several area
 * measures, building and household counts, parking capacity and fees, and property fee data. It
 * has no base class and no behaviour beyond field access. No property is computed from another, so
 * a total such as BuildingArea against OvergroundArea plus UndergroundArea, or ParkingAmount
 * against the separate parking counts, holds only if whoever fills the object makes it hold.
 * Decimal and int members default to 0, and strings to null.
 */
using System.Data.SqlClient;

using Obtelix.Mobile.Util;
using COSystemLib.Base;
using COSystemLib.Service;
using ServiceLib.DataPager;
using HumanResourceLib.Service;
using Obtelix.Mobile.Base;
using Obtelix.Sales.Service;

namespace SydeBex.Entity.System
{
    /// <summary>
    /// 项目基本信息实体
    /// </summary>
    public class ProjectInfoE
    {
        /// <summary>
        /// 项目ID
        /// </summary>
        private long m_ProjectId;
        public long ProjectId
        {
            get { return this.m_ProjectId; }
            set { this.m_ProjectId = value; }
        }

        /// <summary>
        /// 项目名称
        /// </summary>
        private string m_ProjectName;
        public string ProjectName
        {
            get { return this.m_ProjectName; }
            set { this.m_ProjectName = value; }
        }

        /// <summary>
        /// 所属部门名称
        /// </summary>
        private string m_DepartmentName;
        /// <summary>
        /// The department is carried by name rather than by id, so this record keeps no key to join
        /// it back to a department.
        /// </summary>
        public string DepartmentName
        {
            get { return this.m_DepartmentName; }
            set { this.m_DepartmentName = value; }
        }

        /// <summary>
        /// 项目类型
        /// </summary>
        private string m_ProjectType;
        public string ProjectType
        {
            get { return this.m_ProjectType; }
            set { this.m_ProjectType = value; }
        }

        /// <summary>
        /// 占地面积
        /// </summary>
        private decimal m_CoverArea;
        /// <summary>
        /// Areas are decimals, so fractional measures keep full precision. No unit is recorded, and
        /// none is converted here.
        /// </summary>
        public decimal CoverArea
        {
            get { return this.m_CoverArea; }
            set { this.m_CoverArea = value; }
        }

        /// <summary>
        /// 建筑面积
        /// </summary>
        private decimal m_BuildingArea;
        public decimal BuildingArea
        {
            get { return this.m_BuildingArea; }
            set { this.m_BuildingArea = value; }
        }

        /// <summary>
        /// 地上建筑面积
        /// </summary>
        private decimal m_OvergroundArea;
        /// <summary>
        /// OvergroundArea and UndergroundArea are not summed into BuildingArea. For example, 8000
        /// above ground and 2000 below leave BuildingArea at whatever was assigned, or 0 if it was
        /// never set.
        /// </summary>
        public decimal OvergroundArea
        {
            get { return this.m_OvergroundArea; }
            set { this.m_OvergroundArea = value; }
        }

        /// <summary>
        /// 地下建筑面积
        /// </summary>
        private decimal m_UndergroundArea;
        public decimal UndergroundArea
        {
            get { return this.m_UndergroundArea; }
            set { this.m_UndergroundArea = value; }
        }

        /// <summary>
        /// 绿化面积
        /// </summary>
        private decimal m_GreenArea;
        public decimal GreenArea
        {
            get { return this.m_GreenArea; }
            set { this.m_GreenArea = value; }
        }

        /// <summary>
        /// 栋数
        /// </summary>
        private int m_BuildingAmount;
        /// <summary>
        /// Counts are plain ints with no lower-bound check, so a negative value from a caller is
        /// stored as is.
        /// </summary>
        public int BuildingAmount
        {
            get { return this.m_BuildingAmount; }
            set { this.m_BuildingAmount = value; }
        }

        /// <summary>
        /// 地上停车位数量
        /// </summary>
        private int m_OvergroundParkingAmount;
        public int OvergroundParkingAmount
        {
            get { return this.m_OvergroundParkingAmount; }
            set { this.m_OvergroundParkingAmount = value; }
        }

        /// <summary>
        /// 地下停车位数量
        /// </summary>
        private int m_UndergroundParkingAmount;
        public int UndergroundParkingAmount
        {
            get { return this.m_UndergroundParkingAmount; }
            set { this.m_UndergroundParkingAmount = value; }
        }

        /// <summary>
        /// 地上停车费（月）
        /// </summary>
        private decimal m_OvergroundParkingFee;
        /// <summary>
        /// Stored as a decimal with no rounding or currency handling. The underground fee is a
        /// separate field and is not derived from this one.
        /// </summary>
        public decimal OvergroundParkingFee
        {
            get { return this.m_OvergroundParkingFee; }
            set { this.m_OvergroundParkingFee = value; }
        }

        /// <summary>
        /// 地下停车费（月）
        /// </summary>
        private decimal m_UndergroundParkingFee;
        public decimal UndergroundParkingFee
        {
            get { return this.m_UndergroundParkingFee; }
            set { this.m_UndergroundParkingFee = value; }
        }

        /// <summary>
        /// 商居类型
        /// </summary>
        private string m_EstateType;
        public string EstateType
        {
            get { return this.m_EstateType; }
            set { this.m_EstateType = value; }
        }

        /// <summary>
        /// 计费面积
        /// </summary>
        private decimal m_ChargeArea;
        /// <summary>
        /// ChargeArea and DeliverArea are independent of the other area fields. Nothing checks that
        /// the delivered area stays within the chargeable or total area.
        /// </summary>
        public decimal ChargeArea
        {
            get { return this.m_ChargeArea; }
            set { this.m_ChargeArea = value; }
        }

        /// <summary>
        /// 已交房面积
        /// </summary>
        private decimal m_DeliverArea;
        public decimal DeliverArea
        {
            get { return this.m_DeliverArea; }
            set { this.m_DeliverArea = value; }
        }

        /// <summary>
        /// 交房日期
        /// </summary>
        private decimal m_DeliverTime;
        public decimal DeliverTime
        {
            get { return this.m_DeliverTime; }
            set { this.m_DeliverTime = value; }
        }

        /// <summary>
        /// 物业费
        /// </summary>
        private decimal m_EstateFee;
        public decimal EstateFee
        {
            get { return this.m_EstateFee; }
            set { this.m_EstateFee = value; }
        }

        /// <summary>
        /// 总户数
        /// </summary>
        private int m_HouseholdAmount;
        public int HouseholdAmount
        {
            get { return this.m_HouseholdAmount; }
            set { this.m_HouseholdAmount = value; }
        }

        /// <summary>
        /// 停车位数量
        /// </summary>
        private int m_ParkingAmount;
        /// <summary>
        /// ParkingAmount is stored on its own and is not computed from OvergroundParkingAmount,
        /// UndergroundParkingAmount or ParkingKZAmount. With 100 spaces above ground and 300 below,
        /// it still reads 0 unless assigned.
        /// </summary>
        public int ParkingAmount
        {
            get { return this.m_ParkingAmount; }
            set { this.m_ParkingAmount = value; }
        }

        /// <summary>
        /// 停车场计费
        /// </summary>
        private string m_ParkingChargeName;
        /// <summary>
        /// Holds the parking charge as a name string rather than an amount, unlike the decimal fee
        /// fields above.
        /// </summary>
        public string ParkingChargeName
        {
            get { return this.m_ParkingChargeName; }
            set { this.m_ParkingChargeName = value; }
        }

        /// <summary>
        /// 库专用车位数量
        /// </summary>
        private int m_ParkingKZAmount;
        public int ParkingKZAmount
        {
            get { return this.m_ParkingKZAmount; }
            set { this.m_ParkingKZAmount = value; }
        }
    }
}
