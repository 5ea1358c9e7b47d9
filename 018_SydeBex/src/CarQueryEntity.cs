using System;

namespace SydeBex
{
    /// <summary>
    /// 车位查询辅助实体
    /// </summary>
    public class CarQueryEntity
    {
        /// <summary>
        /// 小区
        /// </summary>
        public long PrecinctID;
        /// <summary>
        /// 户室
        /// </summary>
        public long HouseID;
        /// <summary>
        /// 最后修改时间（大于等于）
        /// </summary>
        public DateTime UpdateStartTime;
        /// <summary>
        /// 最后修改时间（小于）
        /// </summary>
        public DateTime UpdateEndTime; 

			/// <summary>
			/// 最后一次提交时间
			/// </summary>
			public DateTime LastSyncTime;
        /// <summary>
        /// 客户姓名
        /// </summary>
        public string CustomerName;
        /// <summary>
        /// 车牌号码
        /// </summary>
        public string CarNo;
        /// <summary>
        /// 第几页
        /// </summary>
        private int pageIndex;
        /// <summary>
        /// Whether page numbering starts at 0 or 1 is not fixed by this class.
        /// </summary>
        public int PageIndex
        {
            get { return pageIndex; }
            set { pageIndex = value; }
        }
    }
}
