/*
 * Holds the data of one purchase-bill detail row: numeric keys to the bill, the application bill
 * and its detail row, the material and the supplier, plus price, tax code, quantities, delivery
 * and audit dates, and text copied from the material and supplier records. There is no logic at
 * all. Each property reads and writes only its own private backing field, so no two members share
 * state and they can be set in any order. Any field never assigned keeps its type default: 0 for
 * long and decimal, null for string, DateTime.MinValue for DateTime.
 */
using System;
using Obtelix.Model;
using System.Xml.Serialization;

namespace SydeBex.Entity.StorageEntity
{
    /// <summary>
    /// 物资费购买单从表实体
    /// </summary>
    public class MaterialBuyBillDetailE
    {
        /// <summary>
        /// Row key. It stays 0 until assigned, and the setter accepts any long, including negative
        /// values, because no check is made.
        /// </summary>
        private long _id;
        /// <summary>
        /// ID
        /// </summary>
        public long ID
        {
            get { return _id; }
            set { _id = value; }
        }
        /// <summary>
        /// Only the parent bill's numeric ID is stored, not an object reference. Reaching the bill
        /// header means looking it up by this value elsewhere.
        /// </summary>
        private long _materialbuybillid;
        /// <summary>
        /// 采购单ID
        /// </summary>
        public long MaterialBuyBillID
        {
            get { return _materialbuybillid; }
            set { _materialbuybillid = value; }
        }
        /// <summary>
        /// Keys back to the application bill and to one of its detail rows. These are two
        /// independent longs, and nothing here checks that the detail ID belongs to that
        /// application bill.
        /// </summary>
        private long _materialapplybuybillid;
        /// <summary>
        /// 申请单ID
        /// </summary>
        public long MaterialApplyBuyBillID
        {
            get { return _materialapplybuybillid; }
            set { _materialapplybuybillid = value; }
        }
        private long _materialapplybuybilldetailid;
        /// <summary>
        /// 申请单从表ID
        /// </summary>
        public long MaterialApplyBuyBillDetailID
        {
            get { return _materialapplybuybilldetailid; }
            set { _materialapplybuybilldetailid = value; }
        }
        /// <summary>
        /// Material key as a number. The name, code, spec and unit fields further down are separate
        /// strings and are not loaded from this ID by this class.
        /// </summary>
        private long _materialid;
        /// <summary>
        /// 材料ID
        /// </summary>
        public long MaterialID
        {
            get { return _materialid; }
            set { _materialid = value; }
        }
        /// <summary>
        /// BuyPrice, NoTaxPrice, BuyMount and BuyTotalMoney are stored independently, and no member
        /// derives one from another. For example, setting BuyPrice 10 and BuyMount 3 leaves
        /// BuyTotalMoney at 0 until a caller assigns 30.
        /// </summary>
        private decimal _buyprice;
        /// <summary>
        /// 采购价
        /// </summary>
        public decimal BuyPrice
        {
            get { return _buyprice; }
            set { _buyprice = value; }
        }
        /// <summary>
        /// The tax rate is kept as a string code, not as a numeric percentage. Nothing here
        /// converts the code to a rate or limits it to the listed codes, and it is null when unset.
        /// </summary>
        private string _taxrate;
        /// <summary>
        /// 税率
        ///1    3%
        ///2    6%
        ///3    9%
        /// </summary>
        public string TaxRate
        {
            get { return _taxrate; }
            set { _taxrate = value; }
        }
        /// <summary>
        /// Pre-tax price. It is not calculated from BuyPrice and TaxRate here, so the caller must
        /// keep the two consistent.
        /// </summary>
        private decimal _notaxprice;
        /// <summary>
        /// 未税价
        /// </summary>
        public decimal NoTaxPrice
        {
            get { return _notaxprice; }
            set { _notaxprice = value; }
        }
        private decimal _buymount;
        /// <summary>
        /// 数量
        /// </summary>
        public decimal BuyMount
        {
            get { return _buymount; }
            set { _buymount = value; }
        }
        private decimal _buytotalmoney;
        /// <summary>
        /// 总计
        /// </summary>
        public decimal BuyTotalMoney
        {
            get { return _buytotalmoney; }
            set { _buytotalmoney = value; }
        }
        /// <summary>
        /// This is a plain DateTime, not nullable. A row with no delivery date therefore holds
        /// DateTime.MinValue rather than null.
        /// </summary>
        private DateTime _materialdeliverydate;
        /// <summary>
        /// 材料交货日期
        /// </summary>
        public DateTime MaterialDeliveryDate
        {
            get { return _materialdeliverydate; }
            set { _materialdeliverydate = value; }
        }
        private string _remark;
        /// <summary>
        /// 备注
        /// </summary>
        public string Remark
        {
            get { return _remark; }
            set { _remark = value; }
        }
        /// <summary>
        /// The four audit fields are not stamped automatically. Creation and update values stay at
        /// their defaults unless the caller sets them.
        /// </summary>
        private DateTime _createdatetime;
        /// <summary>
        /// 创建日期
        /// </summary>
        public DateTime CreateDateTime
        {
            get { return _createdatetime; }
            set { _createdatetime = value; }
        }
        private long _createuserid;
        /// <summary>
        /// 创建人ID
        /// </summary>
        public long CreateUserID
        {
            get { return _createuserid; }
            set { _createuserid = value; }
        }
        private DateTime _updatedatetime;
        /// <summary>
        /// 修改日期
        /// </summary>
        public DateTime UpdateDateTime
        {
            get { return _updatedatetime; }
            set { _updatedatetime = value; }
        }
        private long _updateuserid;
        /// <summary>
        /// 修改人ID
        /// </summary>
        public long UpdateUserID
        {
            get { return _updateuserid; }
            set { _updateuserid = value; }
        }
        /// <summary>
        /// CountInArrivalBill, BuyInNum and LeftNum are three unrelated decimals as far as this
        /// class goes. With BuyMount 100 and BuyInNum 40, LeftNum still reads 0 until someone
        /// assigns 60.
        /// </summary>
        private decimal _countinarrivalbill;
        /// <summary>
        /// 本次到货数量
        /// </summary>
        public decimal CountInArrivalBill
        {
            get { return _countinarrivalbill; }
            set { _countinarrivalbill = value; }
        }
        /// <summary>
        /// Material descriptors are held as plain strings. They are not kept in sync with any
        /// material record after assignment.
        /// </summary>
        private string _materialName;
        /// <summary>
        /// 材料名称
        /// </summary>
        public string MaterialName
        {
            get { return _materialName; }
            set { _materialName = value; }
        }
        private string _materialCode;
        /// <summary>
        /// 材料编码
        /// </summary>
        public string MaterialCode
        {
            get { return _materialCode; }
            set { _materialCode = value; }
        }
        private string _materialSpec;
        /// <summary>
        /// 规格
        /// </summary>
        public string MaterialSpec
        {
            get { return _materialSpec; }
            set { _materialSpec = value; }
        }
        private string _unit;
        /// <summary>
        /// 单位
        /// </summary>
        public string Unit
        {
            get { return _unit; }
            set { _unit = value; }
        }
        /// <summary>
        /// UnitExchangeRatio is a long, so only whole-number ratios between BigUnit and Unit can be
        /// held. No quantity is converted between the two units here.
        /// </summary>
        private string _bigunit;
        /// <summary>
        /// 大单位
        /// </summary>
        public string BigUnit
        {
            get { return _bigunit; }
            set { _bigunit = value; }
        }
        private string _materialCategory;
        /// <summary>
        /// 材料分类
        /// </summary>
        public string MaterialCategory
        {
            get { return _materialCategory; }
            set { _materialCategory = value; }
        }
        /// <summary>
        /// Supplier ID plus name and phone copies. Changing PurveyID does not update the two
        /// strings.
        /// </summary>
        private long _purveyID;
        /// <summary>
        /// 供应商ID
        /// </summary>
        public long PurveyID
        {
            get { return _purveyID; }
            set { _purveyID = value; }
        }
        private string _purveyName;
        /// <summary>
        /// 供应商名称
        /// </summary>
        public string PurveyName
        {
            get { return _purveyName; }
            set { _purveyName = value; }
        }
        private string _purveyPhone;
        /// <summary>
        /// 供应商电话
        /// </summary>
        public string PurveyPhone
        {
            get { return _purveyPhone; }
            set { _purveyPhone = value; }
        }
        private decimal _buyInNum;
        /// <summary>
        /// 采购入库数量
        /// </summary>
        public decimal BuyInNum
        {
            get { return _buyInNum; }
            set { _buyInNum = value; }
        }
        private decimal _leftNum;
        /// <summary>
        /// 剩余入库数量
        /// </summary>
        public decimal LeftNum
        {
            get { return _leftNum; }
            set { _leftNum = value; }
        }
        private long _unitExchangeRatio;
        /// <summary>
        /// 单位换算比率
        /// </summary>
        public long UnitExchangeRatio
        {
            get { return _unitExchangeRatio; }
            set { _unitExchangeRatio = value; }
        }
    }
}
