/*
 * Holds one record of a project near a land parcel: areas, use, floor area ratio, prices, a remark
 * and audit fields. Each property is a plain get/set over a private field with a non-null default.
 * Unlike LandDataInfo, the measures here are float rather than decimal, so they keep only about
 * seven significant digits. For example, 123456789 stored in ToPriceStarting reads back as
 * 123456792.
 */
using System;

namespace Zalbevo.Model
{
	/// <summary>
	/// 实体类 LandNearbyInfo 。(属性说明自动提取数据库字段的描述信息)
	/// </summary>
	[Serializable]
	public class LandNearbyInfo
	{
		public LandNearbyInfo()
		{}

        #region Model
        private int _id=0;
        /// <summary>
        /// This is an int, so it can hold only a numeric key, not a text code like
        /// LandDataInfo.LandNo.
        /// </summary>
        private int _recid=0;
        private string _title="";
        /// <summary>
        /// The region is a single code string, not split into state, province, city and county IDs
        /// as in LandDataInfo.
        /// </summary>
        private string _areaid="";
        /// <summary>
        /// The units given in the property comments (square metres, yuan per square metre,
        /// ten-thousand yuan) are not enforced anywhere. Values in other units are stored
        /// unchanged.
        /// </summary>
        private float _removing=0;
        private float _landarea=0;
        private string _usetype="";
        private string _far="";
        private float _pricetransfer=0;
        private float _topricestarting=0;
        private float _constructionarea=0;
        private string _remark="";
        /// <summary>
        /// New records start in the AUDIT state, like the other entities here.
        /// </summary>
        private StatusType _status=StatusType.AUDIT;
        private int _createuserid=0;
        /// <summary>
        /// Both dates take the local time at construction.
        /// </summary>
        private DateTime _createdate=DateTime.Now;
        private int _updateuserid=0;
        private DateTime _updatedate=DateTime.Now;
        /// <summary>
        /// 表记录唯一标识
        /// </summary>
        public int ID
        {
            set{ _id=value;}
            get{return _id;}
        }
        /// <summary>
        /// 地块编号
        /// </summary>
        public int RecID
        {
            set{ _recid=value;}
            get{return _recid;}
        }
        /// <summary>
        /// 项目名称
        /// </summary>
        public string Title
        {
            set{ _title=value;}
            get{return _title;}
        }
        /// <summary>
        /// 地区编码
        /// </summary>
        public string AreaID
        {
            set{ _areaid=value;}
            get{return _areaid;}
        }
        /// <summary>
        /// 占地面积（㎡）
        /// </summary>
        public float Removing
        {
            set{ _removing=value;}
            get{return _removing;}
        }
        /// <summary>
        /// 已入市面积（㎡）
        /// </summary>
        public float LandArea
        {
            set{ _landarea=value;}
            get{return _landarea;}
        }
        /// <summary>
        /// 物业
        /// </summary>
        public string UseType
        {
            set{ _usetype=value;}
            get{return _usetype;}
        }
        /// <summary>
        /// 容积率
        /// </summary>
        public string FAR
        {
            set{ _far=value;}
            get{return _far;}
        }
        /// <summary>
        /// 楼面地价（元/㎡）
        /// </summary>
        public float PriceTransfer
        {
            set{ _pricetransfer=value;}
            get{return _pricetransfer;}
        }
        /// <summary>
        /// 总地价（万元）
        /// </summary>
        public float ToPriceStarting
        {
            set{ _topricestarting=value;}
            get{return _topricestarting;}
        }
        /// <summary>
        /// 总建筑面积（㎡）
        /// </summary>
        public float ConstructionArea
        {
            set{ _constructionarea=value;}
            get{return _constructionarea;}
        }
        /// <summary>
        /// 备注
        /// </summary>
        public string Remark
        {
            set{ _remark=value;}
            get{return _remark;}
        }
        /// <summary>
        /// 数据状态
        /// </summary>
        public StatusType Status
        {
            set{ _status=value;}
            get{return _status;}
        }
        /// <summary>
        /// 创建人编号
        /// </summary>
        public int CreateUserID
        {
            set{ _createuserid=value;}
            get{return _createuserid;}
        }
        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime CreateDate
        {
            set{ _createdate=value;}
            get{return _createdate;}
        }
        /// <summary>
        /// 修改人编号
        /// </summary>
        public int UpdateUserID
        {
            set{ _updateuserid=value;}
            get{return _updateuserid;}
        }
        /// <summary>
        /// 修改时间
        /// </summary>
        public DateTime UpdateDate
        {
            set{ _updatedate=value;}
            get{return _updatedate;}
        }
        #endregion
    }
}
