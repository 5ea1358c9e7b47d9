using System;

namespace SydeBex.Entity
{
    /// <summary>
    /// 楼宇工程检查项明细表（巡检管理）
    /// </summary>
    public class BuildItemInspectE
    {
        /// <summary>
        /// ID
        /// </summary>
        public long ID
        {
            // Each inspection record is keyed by this local ID, while ServerID holds the ID the
            // server returns after inserting it, so the two are separate values.
            get;
            set;
        }

        /// <summary>
        /// 楼宇ID
        /// </summary>
        public long BuildID
        {
            get;
            set;
        }

        /// <summary>
        /// 房屋编号
        /// </summary>
        public long HouseID
        {
            get;
            set;
        }

        /// <summary>
        /// 检查项ID
        /// </summary>
        public long CheckItemID
        {
            get;
            set;
        }

        /// <summary>
        /// 打分结果(主观打分)
        /// </summary>
        public short ItemResult
        {
            // This is a short, so a score has to fit between -32768 and 32767.
            get;
            set;
        }

        /// <summary>
        /// 备注
        /// </summary>
        public string ItemRemark
        {
            get;
            set;
        }

        /// <summary>
        /// 操作人ID
        /// </summary>
        public long OpUserID
        {
            get;
            set;
        }

        /// <summary>
        /// 操作时间
        /// </summary>
        public DateTime OpDate
        {
            get;
            set;
        }

        /// <summary>
        /// 服务端接收插入的ID
        /// </summary>
        public long ServerID
        {
            // This keeps its default of 0 until a server-side ID is assigned.
            get;
            set;
        }

        /// <summary>
        /// 是否已上传
        /// </summary>
        public short IsUpload
        {
            // This is stored as a short flag rather than a bool.
            get;
            set;
        }

        /// <summary>
        /// 照片URL地址
        /// </summary>
        public string[] Photos
        {
            // This array can be null or empty, so readers should check for both before going
            // through the photo URLs.
            get;
            set;
        }
    }
}
