/*
 * Holds one detail row of a storehouse bill as a plain data object. Each private field is read and
 * written only through its matching public property, with no validation, conversion or calculation
 * in between. Numeric fields start at zero, string fields at null, and DateTime fields at
 * DateTime.MinValue, so an unset value looks the same as a real zero or minimum date. Rows refer
 * to other records only through the ID values they carry, and nothing here checks that those IDs
 * exist.
 */
using System;
using COSystemLib.Base;


namespace WyglClass.StoreHouse.Model
{
      /// <summary>
      /// Each property is a pass-through pair, so assigning one property never changes another. For
      /// example, setting Amount to 10 and Price to 2.5 on a new instance leaves Balance and
      /// NoTaxAmount at 0 until a caller sets them.
      /// </summary>
      public class StoreHouseBillDetailEntity : NSEntityBase
    {


        /// <summary>
        /// Link to the parent bill. It is 0 on a new instance, and the class does not require a
        /// real bill ID before the object is used.
        /// </summary>
        private long __StoreHouseBillID = 0;


        private long __ApplyBuyBillDetailID = 0;


        private long __ArrivalBillDetailID = 0;


        private Int32 __OrderID = 0;


        private long __MaterialID = 0;


        /// <summary>
        /// String fields like this one have no initializer, so they stay null until assigned, and
        /// readers must handle null.
        /// </summary>
        private string __MaterialCode;


        private string __BatchNo;


        private decimal __Amount = 0;


        private decimal __Price = 0;


        /// <summary>
        /// This DateTime field has no initializer, so it holds DateTime.MinValue until assigned.
        /// Comparing against MinValue is the only way to tell that the date was never set.
        /// </summary>
        private DateTime __LossMaterialOutDate;


        private string __LossCheckResult;


        private string __Remark;


        private DateTime __LossMaterialBuyDate;


        private decimal __Balance = 0;


        private decimal __NoTaxAmount = 0;


        /// <summary>
        /// The tax rate is kept as text rather than a number. Any tax arithmetic must parse it
        /// first, and null or non-numeric text is neither rejected nor converted here.
        /// </summary>
        private string __TaxRate;


        private string __Application;


        private long __CostCheckItemID = 0;


        private long __DrawUserID = 0;


        private string __Purvey;


        private string __PurveyPhone;


        /// <summary>
        /// This source ID is a string, unlike the long IDs around it, so comparing or joining it
        /// with them needs a conversion.
        /// </summary>
        private string __FromDetialID;


        /// <summary>
        /// 回冲单明细ID
        /// </summary>


        private long __BackflushDetailId = 0;


        private string __InvoiceNo;


        /// <summary>
        /// Starts at 0. The property setter accepts any int, so the flag values documented on
        /// RedBackFlag are a convention the class does not check.
        /// </summary>
        private int __RedBackFlag = 0;


        private DateTime __ProductDate;


        /// <summary>
        /// Backs the ValidDate property. The field and property names differ by one letter, so
        /// renames and searches must cover both.
        /// </summary>
        private DateTime __ValiDate;


        /// <summary>
        /// 0:生产厂家 1:经营厂家
        /// </summary>


        private Int32 __PurveyID = 0;

        /// <summary>
        /// 采购入库明细ID（当存在此值 则反采购的库存量）
        /// </summary>
        private long __BuyBillDetailID;
        /// <summary>
        /// The actual-pricing group below (unit, amount, price and no-tax price) is separate from
        /// Amount, Price and NoTaxPrice. No code here copies or converts between the two sets, so
        /// filling one set leaves the other at its defaults.
        /// </summary>
        private decimal __NoTaxPrice = 0;
        private string __ActualUnit;
        private decimal __ActualAmount = 0;
        private decimal __ActualPrice = 0;
        private decimal __ActualNoTaxPrice = 0;
        private string __MaterialCategory;

        /// <summary>
        /// 材料用途
        /// </summary>
        private string __Usage;

        /// <summary>
        /// 使用部门
        /// </summary>
        private string __UseDepartment;

        /// <summary>
        /// 内部往来_用途
        /// </summary>
        private string __InOutUsage;

        /// <summary>
        /// 内部往来_项目
        /// </summary>
        private string __InOutProject;



        #region 公共属性

        /// <summary>
        /// Setters like this one store the value as given. Zero and negative IDs are accepted.
        /// </summary>
        public long StoreHouseBillID
        {

            get { return __StoreHouseBillID; }
            set { __StoreHouseBillID = value; }
        }

        /// <summary>
        /// 采购申请明细表ID
        /// </summary>
        public long ApplyBuyBillDetailID
        {

            get { return __ApplyBuyBillDetailID; }
            set { __ApplyBuyBillDetailID = value; }
        }

        /// <summary>
        /// 到货通知单明细ID
        /// </summary>
        public long ArrivalBillDetailID
        {

            get { return __ArrivalBillDetailID; }
            set { __ArrivalBillDetailID = value; }
        }

        /// <summary>
        /// 序号
        /// </summary>
        public Int32 OrderID
        {

            get { return __OrderID; }
            set { __OrderID = value; }
        }

        public long MaterialID
        {
            get { return __MaterialID; }
            set { __MaterialID = value; }
        }

        public string MaterialCode
        {

            get { return __MaterialCode; }
            set { __MaterialCode = value; }
        }

        public string BatchNo
        {

            get { return __BatchNo; }
            set { __BatchNo = value; }
        }

        /// <summary>
        /// Accepts any decimal, including zero and negative values, and is not tied to
        /// ActualAmount.
        /// </summary>
        public decimal Amount
        {

            get { return __Amount; }
            set { __Amount = value; }
        }

        /// <summary>
        /// 单价
        /// </summary>
        public decimal Price
        {

            get { return __Price; }
            set { __Price = value; }
        }

        public DateTime LossMaterialOutDate
        {

            get { return __LossMaterialOutDate; }
            set { __LossMaterialOutDate = value; }
        }

        public string LossCheckResult
        {

            get { return __LossCheckResult; }
            set { __LossCheckResult = value; }
        }

        public string Remark
        {

            get { return __Remark; }
            set { __Remark = value; }
        }

        /// <summary>
        /// 计帐日期
        /// </summary>
        public DateTime LossMaterialBuyDate
        {

            get { return __LossMaterialBuyDate; }
            set { __LossMaterialBuyDate = value; }
        }

        /// <summary>
        /// Stored rather than computed, so it is not derived from Amount and Price. A caller that
        /// changes either must update Balance itself if the values are meant to agree.
        /// </summary>
        public decimal Balance
        {

            get { return __Balance; }
            set { __Balance = value; }
        }

        /// <summary>
        /// 不含税金额
        /// </summary>
        public decimal NoTaxAmount
        {

            // Like Balance, this amount is independent of NoTaxPrice and Amount; it keeps whatever
            // was last assigned.
            get { return __NoTaxAmount; }
            set { __NoTaxAmount = value; }
        }

        public string TaxRate
        {

            get { return __TaxRate; }
            set { __TaxRate = value; }
        }

        /// <summary>
        /// 用途
        /// </summary>
        public string Application
        {

            get { return __Application; }
            set { __Application = value; }
        }

        /// <summary>
        /// 费用帐目ID
        /// </summary>
        public long CostCheckItemID
        {

            get { return __CostCheckItemID; }
            set { __CostCheckItemID = value; }
        }

        public long DrawUserID
        {

            get { return __DrawUserID; }
            set { __DrawUserID = value; }
        }

        public string Purvey
        {

            get { return __Purvey; }
            set { __Purvey = value; }
        }

        public string PurveyPhone
        {

            get { return __PurveyPhone; }
            set { __PurveyPhone = value; }
        }

        /// <summary>
        /// 来源明细ID
        /// </summary>
        public string FromDetialID
        {

            get { return __FromDetialID; }
            set { __FromDetialID = value; }
        }

        /// <summary>
        /// 回冲单明细ID
        /// </summary>
        public long BackflushDetailId
        {

            get { return __BackflushDetailId; }
            set { __BackflushDetailId = value; }
        }

        /// <summary>
        /// 发票号
        /// </summary>
        public string InvoiceNo
        {

            get { return __InvoiceNo; }
            set { __InvoiceNo = value; }
        }

        /// <summary>
        /// 回冲标志   0正常 1回冲 3被回冲
        /// </summary>
        public int RedBackFlag
        {

            get { return __RedBackFlag; }
            set { __RedBackFlag = value; }
        }

        /// <summary>
        /// 生产日期
        /// </summary>
        public DateTime ProductDate
        {

            get { return __ProductDate; }
            set { __ProductDate = value; }
        }

        /// <summary>
        /// 有效期
        /// </summary>
        public DateTime ValidDate
        {

            get { return __ValiDate; }
            set { __ValiDate = value; }
        }

        /// <summary>
        /// Exposes the field documented with two codes. The setter accepts any Int32, and the
        /// default 0 matches the first listed code.
        /// </summary>
        public Int32 PurveyID
        {

            get { return __PurveyID; }
            set { __PurveyID = value; }
        }

        /// <summary>
        /// 采购入库明细ID（当存在此值 则反采购的库存量）
        /// </summary>
        public long BuyBillDetailID
        {
            // Returns 0 when never set, the same as an explicitly zeroed ID, so a test for whether
            // this ID is present can only check for a non-zero value.
            get { return __BuyBillDetailID; }
            set { __BuyBillDetailID = value; }
        }
        /// <summary>
        /// 无税单价
        /// </summary>
        public decimal NoTaxPrice
        {
            get { return __NoTaxPrice; }
            set { __NoTaxPrice = value; }
        }
        /// <summary>
        /// 实际计价单位
        /// </summary>
        public string ActualUnit
        {
            get { return __ActualUnit; }
            set { __ActualUnit = value; }
        }
        /// <summary>
        /// 实际计价数量
        /// </summary>
        public decimal ActualAmount
        {
            get { return __ActualAmount; }
            set { __ActualAmount = value; }
        }
        /// <summary>
        /// 实际计价单价
        /// </summary>
        public decimal ActualPrice
        {
            get { return __ActualPrice; }
            set { __ActualPrice = value; }
        }
        /// <summary>
        /// 实际计价无税单价
        /// </summary>
        public decimal ActualNoTaxPrice
        {
            get { return __ActualNoTaxPrice; }
            set { __ActualNoTaxPrice = value; }
        }
        /// <summary>
        /// 材料占用方式
        /// </summary>
        public string MaterialCategory
        {
            // Returns null on a new instance, since the backing field has no initializer.
            get { return __MaterialCategory; }
            set { __MaterialCategory = value; }
        }

        /// <summary>
        /// The four text properties from here to the end are plain strings with no length or
        /// content checks, and each is null until assigned.
        /// </summary>
        public string Usage
        {
            get { return __Usage; }
            set { __Usage = value; }
        }

        public string UseDepartment
        {
            get { return __UseDepartment; }
            set { __UseDepartment = value; }
        }

        public string InOutUsage
        {
            get { return __InOutUsage; }
            set { __InOutUsage = value; }
        }

        public string InOutProject
        {
            get { return __InOutProject; }
            set { __InOutProject = value; }
        }

        #endregion

    }

}
