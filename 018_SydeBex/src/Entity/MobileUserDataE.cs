/*
 * Bundles what a mobile client needs about the signed-in user into one object: several unread or
 * pending counts, a menu list, the user and company records, and a photo control setting. It
 * derives from NSEntityBase, so it also carries whatever members that base type defines. The
 * properties only store and return values, and no count is computed here. The menu list and the
 * user and company references are returned as the same objects they were set to.
 */
using System.Collections.Generic;
using COSystemLib.Base;
using SydeBex.Entity.System;

namespace SydeBex.Entity
{
    /// <summary>
    /// 用户相关信息
    /// （包含了未读消息个数，待办订单个数，未读内部信个数，菜单）
    /// </summary>
    public class MobileUserDataE : NSEntityBase
    {
        int _unReadMailCount;
        int _newsCount;
        int _taskCount;
        int _timeMessageCount;
        /// <summary>
        /// Menus starts as null, not as an empty list, so callers should check for null before
        /// iterating when it has not been set.
        /// </summary>
        List<MenuE> _menus;
        private int _unReadPushMsgCount;
        /// <summary>
        /// IsNewServiceManagement is an int, not a bool, so any integer can be stored; this class
        /// gives no meaning to particular values.
        /// </summary>
        private int _isNewServiceManagement;
        private UserE _userInfo;
        private CompanyE _companyInfo;
        /// <summary>
        /// QualityPhotoControl is kept as a string, with no parsing or checks here.
        /// </summary>
        private string _qualityPhotoControl;

        /// <summary>
        /// 获取未读消息个数
        /// </summary>
        public int UnReadMailCount
        {
            get
            {
                return _unReadMailCount;
            }
            set
            {
                _unReadMailCount = value;
            }
        }
        /// <summary>
        /// 获取未读新闻个数
        /// </summary>
        public int NewsCount
        {
            get
            {
                return _newsCount;
            }
            set
            {
                _newsCount = value;
            }
        }

        /// <summary>
        /// 获取未处理流程个数
        /// </summary>
        public int TaskCount
        {
            get
            {
                return _taskCount;
            }
            set
            {
                _taskCount = value;
            }
        }

        /// <summary>
        /// 通知消息个数
        /// </summary>
        public int TimeMessageCount
        {
            get
            {
                return _timeMessageCount;
            }
            set
            {
                _timeMessageCount = value;
            }
        }
        /// <summary>
        /// 未读的推送信息数量
        /// </summary>
		public int UnReadPushMsgCount
		{
			get { return _unReadPushMsgCount; }
			set { _unReadPushMsgCount = value; }
		}
        /// <summary>
        /// 新版客户服务
        /// </summary>
		public int IsNewServiceManagement
		{
			get { return _isNewServiceManagement; }
			set { _isNewServiceManagement = value; }
		}
        /// <summary>
        /// 菜单列表
        /// </summary>
        public List<MenuE> Menus
        {
            get
            {
                return _menus;
            }
            set
            {
                _menus = value;
            }
        }
        /// <summary>
        ///     当前用户登入的相关信息
        /// </summary>
		public UserE UserInfo
		{
			get { return _userInfo; }
			set { _userInfo = value; }
		}
        /// <summary>
        ///     当前公司
        /// </summary>
		public CompanyE CompanyInfo
		{
			get { return _companyInfo; }
			set { _companyInfo = value; }
		}
        /// <summary>
        ///     巡检图片控制
        /// </summary>
		public string QualityPhotoControl
		{
			get { return _qualityPhotoControl; }
			set { _qualityPhotoControl = value; }
		}

	}
}
