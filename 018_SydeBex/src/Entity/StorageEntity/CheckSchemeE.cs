/*
 * Describes one stock-take scheme: its name, a cut-off time, from/to ranges of warehouse codes and
 * of material codes that bound what is counted, and create and update stamps. The class only
 * stores these values. No check of the ranges or of the cut-off happens here.
 */
using System;

namespace SydeBex.Entity.StorageEntity
{
    public class CheckSchemeE
    {
        private long _id;
        private string _schemename;
        private DateTime _todate;
        private string _fromstorehousecode;
        private string _tostorehousecode;
        private string _frommaterialcode;
        private string _tomaterialcode;
        private long _createuserid;
        private DateTime _createdate;
        private long _updateuserid;
        private DateTime _updatedate;
        private string _remark;

        public long ID
        {
            get { return _id; }
            set { _id = value; }
        }
        /// <summary>
        /// 方案名称
        /// </summary>
        public string SchemeName
        {
            get { return _schemename; }
            set { _schemename = value; }
        }
        /// <summary>
        /// 盘点截至时间
        /// </summary>
        public DateTime ToDate
        {
            get { return _todate; }
            // ToDate is a non-nullable DateTime, so an unset cut-off reads DateTime.MinValue
            // rather than null.
            set { _todate = value; }
        }
        /// <summary>
        /// 起始仓库编码
        /// </summary>
        public string FromStoreHouseCode
        {
            get { return _fromstorehousecode; }
            // The range ends are codes held as strings. Nothing here compares From against To or
            // requires both ends, and a null end is stored as is.
            set { _fromstorehousecode = value; }
        }
        /// <summary>
        /// 截至仓库编码
        /// </summary>
        public string ToStoreHouseCode
        {
            get { return _tostorehousecode; }
            set { _tostorehousecode = value; }
        }
        /// <summary>
        /// 起始物料编码
        /// </summary>
        public string FromMaterialCode
        {
            get { return _frommaterialcode; }
            set { _frommaterialcode = value; }
        }
        /// <summary>
        /// 截至物料编码
        /// </summary>
        public string ToMaterialCode
        {
            get { return _tomaterialcode; }
            set { _tomaterialcode = value; }
        }
        public long CreateUserID
        {
            get { return _createuserid; }
            // Creator and updater are stored as separate ID and date pairs. No setter copies one
            // pair into the other.
            set { _createuserid = value; }
        }
        public DateTime CreateDate
        {
            get { return _createdate; }
            set { _createdate = value; }
        }
        public long UpdateUserID
        {
            get { return _updateuserid; }
            set { _updateuserid = value; }
        }
        public DateTime UpdateDate
        {
            get { return _updatedate; }
            set { _updatedate = value; }
        }
        /// <summary>
        /// 说明
        /// </summary>
        public string Remark
        {
            get { return _remark; }
            set { _remark = value; }
        }
    }
}
