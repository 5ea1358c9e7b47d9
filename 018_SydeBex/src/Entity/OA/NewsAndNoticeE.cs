/*
 * Holds one news or notice item on top of NSEntityBase, whose ID becomes the item's identity
 * through the read-only ResourceId. The other properties keep their own fields and return them
 * unchanged, covering the type, kind, counts, title, date, flags, creator and source. The flags
 * and the type are integers with no range checks.
 */
using System;
using COSystemLib.Base;

namespace SydeBex.Entity.OA
{
    public class NewsAndNoticeE : NSEntityBase
    {
        /// <summary>
        /// 唯一ID
        /// </summary>
        private Int64 _resourceId;
        public Int64 ResourceId
        {
            // Returns base.ID and has no setter, so the ID must be set through NSEntityBase.
            get { return base.ID; }
        }

        /// <summary>
        /// 类型：0：新闻 1：通知
        /// </summary>
        private Int32 _typeId;
        public Int32 TypeId
        {
            get { return _typeId; }
            set { _typeId = value; }
        }

        /// <summary>
        /// 分类
        /// </summary>
        private String _kindId;
        /// <summary>
        /// KindId and KindName are separate fields; setting one leaves the other unchanged.
        /// </summary>
        public String KindId
        {
            get { return _kindId; }
            set { _kindId = value; }
        }

        /// <summary>
        /// 分类
        /// </summary>
        private String _kindName;
        public String KindName
        {
            get { return _kindName; }
            set { _kindName = value; }
        }

        /// <summary>
        /// 阅读数
        /// </summary>
        private Int32 _readCount;
        /// <summary>
        /// ReadCount is stored as given; nothing here increments it.
        /// </summary>
        public Int32 ReadCount
        {
            get { return _readCount; }
            set { _readCount = value; }
        }

        /// <summary>
        /// 标题
        /// </summary>
        private String _title;
        public String Title
        {
            get { return _title; }
            set { _title = value; }
        }

        /// <summary>
        /// 发布日期
        /// </summary>
        private DateTime _publicDate;
        /// <summary>
        /// As a DateTime value type, PublicDate reads DateTime.MinValue when unset.
        /// </summary>
        public DateTime PublicDate
        {
            get { return _publicDate; }
            set { _publicDate = value; }
        }

        /// <summary>
        /// 是否显示标识
        /// </summary>
        private Int32 _showNewImage;
        /// <summary>
        /// ShowNewImage and TopPoint are Int32 values, so any integer is stored, not only 0 or 1.
        /// </summary>
        public Int32 ShowNewImage
        {
            get { return _showNewImage; }
            set { _showNewImage = value; }
        }

        /// <summary>
        /// 热点置顶
        /// </summary>
        private Int32 _topPoint;
        public Int32 TopPoint
        {
            get { return _topPoint; }
            set { _topPoint = value; }
        }

        /// <summary>
        /// 创建人身份ID
        /// </summary>
        private Int64 _createUserId;
        public Int64 CreateUserId
        {
            get { return _createUserId; }
            set { _createUserId = value; }
        }

        /// <summary>
        /// 操作人名称
        /// </summary>
        private String _createUserName;
        public String CreateUserName
        {
            get { return _createUserName; }
            set { _createUserName = value; }
        }

        /// <summary>
        /// 来源
        /// </summary>
        private String _fromBy;
        public String FromBy
        {
            get { return _fromBy; }
            set { _fromBy = value; }
        }

        /// <summary>
        /// 新闻图片
        /// </summary>
        private String _imgUrl;
        /// <summary>
        /// ImgUrl is stored as plain text with no URL format check.
        /// </summary>
        public String ImgUrl
        {
            get { return _imgUrl; }
            set { _imgUrl = value; }
        }
    }
}
