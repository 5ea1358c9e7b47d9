/*
 * Holds one service repair ticket for the mini-program side as a plain entity on NSEntityBase,
 * with settable properties and no logic. Several facts are kept twice, as a code and as a display
 * name: level, build reason and state.
 */
using System;
using System.Collections.Generic;
using COSystemLib.Base;

namespace SydeBex.Entity.CRM.ServiceManagement
{
    public class ServiceApp : NSEntityBase
    {
        /// <summary>
        /// Starts null, since nothing here creates the list, so callers must assign it before
        /// adding photos.
        /// </summary>
        public List<ReportPhotoList> ReportPhotoList { get; set; }

        //小程序
        public long BusinessID { get; set; }//APP端用来比较id
        public string ServicesID { get; set; }//服务报修编号
        public string ServiceTypeName { get; set; } //服务类型名称
        public int UpgradeTimes { get; set; } //升级次数
        public string LevelName { get; set; }//服务级别名称
        public int ServiceLevel { get; set; }//服务级别
        public string IsBuildReasonName { get; set; } //是否建设原因名称
        public int IsBuildReason { get; set; } //是否建设原因
        public int IsDelay { get; set; } //是否延时
        public long LastFollowID { get; set; } //最新跟踪反馈单接报单ID
        public string SubUserName { get; set; } //提交人
        /// <summary>
        /// State is a string, while FollowState below is an int, so the two are not compared
        /// directly.
        /// </summary>
        public string ServiceState { get; set; } //服务状态
        public int FollowState { get; set; } //跟踪状态
        public string ServiceStateName { get; set; }//服务状态名称
        public string CustomerRoomName { get; set; } //客户房间全称
        public string CustomerName { get; set; } //客户名称
        /// <summary>
        /// A non-nullable DateTime, so an unset value reads as DateTime.MinValue rather than null.
        /// </summary>
        public DateTime ReceptionDate { get; set; } //来访日期
        public string Content { get; set; } // 服务内容
        public string Sources { get; set; }// 服务来源



        /// <summary>
        /// A single long, separate from the ReportPhotoList collection above.
        /// </summary>
        public long ReportPhoto { get; set; }//工单现场图片
        public string ContactPhone { get; set; }
    }


    
}
