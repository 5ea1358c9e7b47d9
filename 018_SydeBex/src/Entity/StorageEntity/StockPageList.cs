/*
 * One display row of a stock list: material code, name, unit, spec, reference price, low and high
 * amounts, current amount, class name, store house name, a picture ID and its creation date. All
 * properties are plain stored values. No comparison of Amount against AmountLow or AmountHigh
 * happens here, so any out-of-range state must be worked out by whoever reads the row.
 */
using System;

namespace SydeBex.Entity.StorageEntity
{
    /// <summary>
    /// 库存列表显示对象  （主要显示的是材料在仓库中的库存）
    /// </summary>
    public class StockPageList
    {

        /// <summary>
        /// 记录ID
        /// </summary>
        private long _id;
        /// <summary>
        /// 记录ID
        /// </summary>
        public long ID
        {
            get { return _id; }
            set { _id = value; }
        }

        /// <summary>
        /// 材料编码
        /// </summary>
        private string _materialcode;
        /// <summary>
        /// 材料编码
        /// </summary>
        public string MaterialCode
        {
            get { return _materialcode; }
            set { _materialcode = value; }
        }

        /// <summary>
        /// 材料名 
        /// </summary>
        private string _materialname;
        /// <summary>
        /// 材料名
        /// </summary>
        public string MaterialName
        {
            get { return _materialname; }
            set { _materialname = value; }
        }

        /// <summary>
        /// 单位
        /// </summary>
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
        /// 规格 
        /// </summary>
        private string _spec;
        /// <summary>
        /// 规格
        /// </summary>
        public string Spec
        {
            get { return _spec; }
            set { _spec = value; }
        }
        /// <summary>
        /// 参考价格
        /// </summary>
        private decimal _refprice;
        /// <summary>
        /// 参考价格
        /// </summary>
        public decimal RefPrice
        {
            get { return _refprice; }
            set { _refprice = value; }
        }

        /// <summary>
        /// 材料的预下限
        /// </summary>
        private decimal _amountlow;
        /// <summary>
        /// AmountLow and AmountHigh are stored as given, and the class does not check that
        /// AmountLow is at most AmountHigh.
        /// </summary>
        public decimal AmountLow
        {
            get { return _amountlow; }
            set { _amountlow = value; }
        }

        /// <summary>
        /// 材料的预上限
        /// </summary>
        private decimal _amounthigh;
        public decimal AmountHigh
        {
            get { return _amounthigh; }
            set { _amounthigh = value; }
        }

        //当前的材料的库存量
        private decimal _amount;
        /// <summary>
        /// Amount is not clamped between AmountLow and AmountHigh; a row may hold any decimal here.
        /// </summary>
        public decimal Amount
        {
            get { return _amount; }
            set { _amount = value; }
        }

        //材料分类名称
        private string _ancestorname;
        public string AncestorName
        {
            get { return _ancestorname; }
            set { _ancestorname = value; }
        }

        //仓库名称
        private string _storehousename;
        public string StoreHouseName
        {
            get { return _storehousename; }
            set { _storehousename = value; }
        }

        /// <summary>
        /// 计算结存的时候需要 , 图纸的ID 参考 FileInfoE.ID
        /// </summary>
        private string _picid;
        /// <summary>
        /// PicID is held as a string and is null until set.
        /// </summary>
        public string PicID
        {
            get { return _picid; }
            set { _picid = value; }
        }

        private DateTime _createDate;
        /// <summary>
        /// 计算结存的时候需要 ，图纸的创建时间  参考 FileInfoE.CreateDate
        /// </summary>
        public DateTime CreateDate
        {
            // Reads DateTime.MinValue when no creation date has been assigned.
            get { return _createDate; }
            set { _createDate = value; }
        }


    }
}
