/*
 * Combines a store house material balance record with extra values in one plain object. The upper
 * part holds material, store house, batch, amount, price, balance, freeze amount, last-operator
 * and date fields. The lower part holds KeyWord, ShowAssets, HideZeroStock, ShowDisable, Model and
 * ParentID, which nothing in the class reads or applies. Every property simply returns or stores
 * its backing field. Nothing computes Balance from Amount and Price or subtracts FreezeAmount from
 * Amount.
 */
using System;

namespace SydeBex.Entity.StorageEntity
{
    /// <summary>
    /// 仓库材料结存
    /// </summary>
    public class MaterialBalanceClassR
    {

        /// <summary>
        /// 记录ID
        /// </summary>
        private long _id;

        /// <summary>
        /// 材料ID
        /// </summary>
        private long _materialid;
        /// <summary>
        /// _materialcode is declared ahead of the properties but behaves like the other fields: it
        /// is null until MaterialCode is set.
        /// </summary>
        private string _materialcode;




        /// <summary>
        /// 记录ID
        /// </summary>
        public long ID
        {
            get { return _id; }
            set { _id = value; }
        }
        /// <summary>
        /// 材料ID
        /// </summary>
        public long MaterialID
        {
            get { return _materialid; }
            set { _materialid = value; }
        }
        /// <summary>
        /// 材料编码
        /// </summary>
        public string MaterialCode
        {
            get { return _materialcode; }
            set { _materialcode = value; }
        }

        /// <summary>
        /// 仓库ID
        /// </summary>
        private long _storehouseid;
        /// <summary>
        /// 仓库ID
        /// </summary>
        public long StoreHouseID
        {
            get { return _storehouseid; }
            set { _storehouseid = value; }
        }
        /// <summary>
        /// 批次号
        /// </summary>
        private string _batchno;
        /// <summary>
        /// 批次号
        /// </summary>
        public string BatchNo
        {
            get { return _batchno; }
            set { _batchno = value; }
        }
        /// <summary>
        /// 数量
        /// </summary>
        private decimal _amount;
        /// <summary>
        /// 数量
        /// </summary>
        public decimal Amount
        {
            get { return _amount; }
            set { _amount = value; }
        }
        /// <summary>
        /// 价格
        /// </summary>
        private decimal _price;
        /// <summary>
        /// 价格
        /// </summary>
        public decimal Price
        {
            get { return _price; }
            set { _price = value; }
        }
        /// <summary>
        /// 总价格
        /// </summary>
        private decimal _balance;
        /// <summary>
        /// 总价格
        /// </summary>
        public decimal Balance
        {
            // Balance is not derived here. With Amount 5 and Price 2 it still reads 0 until it is
            // assigned.
            get { return _balance; }
            set { _balance = value; }
        }
        /// <summary>
        /// 最后操作人
        /// </summary>
        private long _updateuserid;
        /// <summary>
        /// 最后操作人
        /// </summary>
        public long UpdateUserID
        {
            get { return _updateuserid; }
            set { _updateuserid = value; }
        }
        /// <summary>
        /// 最后操作时间
        /// </summary>
        private DateTime _updatedate;
        /// <summary>
        /// 最后操作时间
        /// </summary>
        public DateTime UpdateDate
        {
            get { return _updatedate; }
            // UpdateDate and CreateDate read DateTime.MinValue when never assigned.
            set { _updatedate = value; }
        }
        /// <summary>
        /// 创建时间
        /// </summary>
        private DateTime _createdate;
        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime CreateDate
        {
            get { return _createdate; }
            set { _createdate = value; }
        }
        /// <summary>
        /// 冻结数量
        /// </summary>
        private decimal _freezeamount;
        /// <summary>
        /// 当前材料的冻结数量
        /// </summary>
        public decimal FreezeAmount
        {
            // FreezeAmount is kept apart from Amount. The class does not subtract it or check that
            // it stays within Amount.
            get { return _freezeamount; }
            set { _freezeamount = value; }
        }





        /// <summary>
        /// KeyWord is null until set, and the class does no trimming or matching with it.
        /// </summary>
        private string _keyWord;
        public string KeyWord
        {
            get
            {
                return _keyWord;
            }

            set
            {
                _keyWord = value;
            }
        }
        /// <summary>
        /// ShowAssets and HideZeroStock are long while ShowDisable is int. The setters restrict
        /// none of them to particular values, and all read 0 when unset.
        /// </summary>
        private long _showAssets;
        public long ShowAssets
        {
            get
            {
                return _showAssets;
            }

            set
            {
                _showAssets = value;
            }
        }
        private long _hideZeroStock;
        public long HideZeroStock
        {
            get
            {
                return _hideZeroStock;
            }

            set
            {
                _hideZeroStock = value;
            }
        }
        private int _showDisable;
        public int ShowDisable
        {
            get
            {
                return _showDisable;
            }

            set
            {
                _showDisable = value;
            }
        }

        /// <summary>
        /// Model and ParentID are stored longs that default to 0, and the class gives them no
        /// further meaning.
        /// </summary>
        private long _model;
        public long Model
        {
            get
            {
                return _model;
            }

            set
            {
                _model = value;
            }
        }

        private long _parentid;
        public long ParentID
        {
            get
            {
                return _parentid;
            }

            set
            {
                _parentid = value;
            }
        }


    }
}
