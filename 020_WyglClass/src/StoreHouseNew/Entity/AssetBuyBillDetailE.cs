/*
 * Holds one line item of a purchase request as a set of independent fields. Each property's setter
 * stores the value as given and its getter returns it, with no checks or conversion. No property
 * reads or changes another, so totals, stock figures and coded flags only agree if whoever fills
 * the object sets them together. A new instance starts at the language defaults: 0 for every
 * number and null for every string.
 */
namespace WyglClass.StoreHouseNew.Entity{
	public class AssetBuyBillDetailE{
		/// <summary>
		/// The identifiers here (ID, BuyBillID, MaterialID, CodeID, PicFileID) are plain longs that
		/// start at 0, and the class keeps no separate flag, so an ID of 0 looks the same as one
		/// that was never set.
		/// </summary>
		private long _id;
		private long _buybillid;
		private string _materialname;
		private long _materialid;
		private string _materialcode;
		/// <summary>
		/// This field starts at 0, which is one of the codes listed on MaterialType, so an instance
		/// whose type was never assigned reads as that code rather than as missing.
		/// </summary>
		private int _materialtype;
		private string _code;
		private long _codeid;
		private string _brand;
		private string _spec;
		private string _model;
		private string _unit;
		/// <summary>
		/// Amount, Price, UnitConvertRate and TotalMoney are stored separately and nothing derives
		/// one from another. For example, setting Amount 3 and Price 2.5 without setting TotalMoney
		/// still reads back TotalMoney 0. UnitConvertRate also starts at 0, not 1.
		/// </summary>
		private decimal _amount;
		private decimal _price;
		private decimal _unitconvertrate;
		private decimal _totalmoney;
		private string _buyreason;
		private string _contractcode;
		private string _contractmaterialname;
		/// <summary>
		/// From here through _stockmodelamountdetail the unreceived and stock quantities are
		/// strings, not decimals. Any arithmetic or comparison on them needs parsing first, and
		/// null, empty or non-numeric text is stored and returned unchanged.
		/// </summary>
		private string _buyunreveiveamount;
		private string _stockamount;
		private string _stockmodelamount;
		private string _stockamountdetail;
		private string _stockmodelamountdetail;
		private string _supplier;
		private string _suppliercode;
		private string _suppliercontact;
		private string _supplierversion;
		private long _picfileid;
		/// <summary>
		/// Unlike the stock figures above, the in-stock quantity is a decimal. It starts at 0 and
		/// has no link to Amount.
		/// </summary>
		private decimal _instockamount;
		private string _remark;
		/// <summary>
		/// This field starts at 0, so unless set it reads as the 0 case of the flag described on
		/// IsAreaGroup. Any other integer is also accepted as is.
		/// </summary>
		private int _isareagroup;
		public long ID
		{
			set{ _id=value;}
			get{return _id;}
		}
		/// <summary>
		///购买申请单ID
		///</summary>
		public long BuyBillID
		{
			set{ _buybillid=value;}
			get{return _buybillid;}
		}
		/// <summary>
		///材料名称
		///</summary>
		public string MaterialName
		{
			set{ _materialname=value;}
			get{return _materialname;}
		}
		/// <summary>
		///材料ID
		///</summary>
		public long MaterialID
		{
			set{ _materialid=value;}
			get{return _materialid;}
		}
		/// <summary>
		///材料编码
		///</summary>
		public string MaterialCode
		{
			set{ _materialcode=value;}
			get{return _materialcode;}
		}
		/// <summary>
		///0:物料;10:固定资产
		///</summary>
		public int MaterialType
		{
			set{ _materialtype=value;}
			get{return _materialtype;}
		}
		/// <summary>
		///材料号
		///</summary>
		public string Code
		{
			set{ _code=value;}
			get{return _code;}
		}
		/// <summary>
		///材料号ID
		///</summary>
		public long CodeID
		{
			set{ _codeid=value;}
			get{return _codeid;}
		}
		/// <summary>
		///品牌
		///</summary>
		public string Brand
		{
			set{ _brand=value;}
			get{return _brand;}
		}
		/// <summary>
		///规格
		///</summary>
		public string Spec
		{
			set{ _spec=value;}
			get{return _spec;}
		}
		/// <summary>
		///型号
		///</summary>
		public string Model
		{
			set{ _model=value;}
			get{return _model;}
		}
		/// <summary>
		///单位
		///</summary>
		public string Unit
		{
			set{ _unit=value;}
			get{return _unit;}
		}
		/// <summary>
		///数量
		///</summary>
		public decimal Amount
		{
			set{ _amount=value;}
			get{return _amount;}
		}
		/// <summary>
		///单价
		///</summary>
		public decimal Price
		{
			set{ _price=value;}
			get{return _price;}
		}
		/// <summary>
		///单位换算
		///</summary>
		public decimal UnitConvertRate
		{
			set{ _unitconvertrate=value;}
			get{return _unitconvertrate;}
		}
		/// <summary>
		///总金额
		///</summary>
		public decimal TotalMoney
		{
			set{ _totalmoney=value;}
			get{return _totalmoney;}
		}
		/// <summary>
		///购买原因
		///</summary>
		public string BuyReason
		{
			set{ _buyreason=value;}
			get{return _buyreason;}
		}
		/// <summary>
		///合同号
		///</summary>
		public string ContractCode
		{
			set{ _contractcode=value;}
			get{return _contractcode;}
		}
		/// <summary>
		///合同物料名称
		///</summary>
		public string ContractMaterialName
		{
			set{ _contractmaterialname=value;}
			get{return _contractmaterialname;}
		}
		/// <summary>
		///购买未收货量
		///</summary>
		public string BuyUnReveiveAmount
		{
			set{ _buyunreveiveamount=value;}
			get{return _buyunreveiveamount;}
		}
		/// <summary>
		///物料编码的库存总量
		///</summary>
		public string StockAmount
		{
			set{ _stockamount=value;}
			get{return _stockamount;}
		}
		/// <summary>
		///型号的库存总量
		///</summary>
		public string StockModelAmount
		{
			set{ _stockmodelamount=value;}
			get{return _stockmodelamount;}
		}
		/// <summary>
		///物料编码的物资类型：库存，暂存，报废
		///</summary>
		public string StockAmountDetail
		{
			set{ _stockamountdetail=value;}
			get{return _stockamountdetail;}
		}
		/// <summary>
		///型号的物资类型：库存，暂存，报废
		///</summary>
		public string StockModelAmountDetail
		{
			set{ _stockmodelamountdetail=value;}
			get{return _stockmodelamountdetail;}
		}
		/// <summary>
		///供应商
		///</summary>
		public string Supplier
		{
			set{ _supplier=value;}
			get{return _supplier;}
		}
		/// <summary>
		///供应商编码
		///</summary>
		public string SupplierCode
		{
			set{ _suppliercode=value;}
			get{return _suppliercode;}
		}
		/// <summary>
		///供应商联系方式
		///</summary>
		public string SupplierContact
		{
			set{ _suppliercontact=value;}
			get{return _suppliercontact;}
		}
		/// <summary>
		///供应商库版本
		///</summary>
		public string SupplierVersion
		{
			set{ _supplierversion=value;}
			get{return _supplierversion;}
		}
		/// <summary>
		///照片附件ID
		///</summary>
		public long PicFileID
		{
			set{ _picfileid=value;}
			get{return _picfileid;}
		}
        /// <summary>
        ///入库数量
        ///</summary>
        public decimal InStockAmount
        {
            set { _instockamount = value; }
            get { return _instockamount; }
        }
		/// <summary>
		///备 注
		///</summary>
		public string Remark
		{
			set{ _remark=value;}
			get{return _remark;}
		}
        /// <summary>
        /// 1：存在分户 0:不存在分户
        /// </summary>
        public int IsAreaGroup
        {
            set { _isareagroup = value; }
            get { return _isareagroup; }
        }
		
	}
}
