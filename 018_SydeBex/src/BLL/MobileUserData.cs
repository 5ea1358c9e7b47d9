/*
 * Builds the summary a mobile client receives after login. It covers counts of pending tasks,
 * recent notices, unread mail and unread system and push messages, plus the mobile menu and the
 * user and company details. Get and GetFromCollection each fill a fresh MobileUserDataE section by
 * section, and DataFlag chooses which sections run. The two methods differ only in how the menu
 * table is fetched (QueryMobile or QueryMobileFromCollection). UserId, Account and Mac should be
 * set before calling, because the sections hand them to the OA and SystemBase business objects
 * they create. Sections that are not selected leave their fields on the entity at default values.
 */
using System;
using System.Collections.Generic;
using COSystemLib.Base;
using System.Data;
using SydeBex.BLL.OA;
using SydeBex.Entity.System;

namespace SydeBex.BLL
{
    /// <summary>
    /// 移动登陆返回的统计数据(待办、公告、消息)
    /// </summary>
    public class MobileUserData
    {

        /// <summary>
        /// Used by the notice, menu, push-message and user sections; the task section uses Account
        /// instead.
        /// </summary>
        public long UserId
        {
            get { return _userId; }
            set { _userId = value; }
        }
        private long _userId;

        /// <summary>
        /// 手机标示
        /// </summary>
        public string Mac { get; set; }

 
        /// <summary>
        /// 登陆名
        /// </summary>
        public string Account
        {
            get { return _account; }
            set { _account = value; }
        }
        private string _account;

        /// <summary>
        /// 需要更新的计数(1,2,3,4,若为空则全部更新)
        /// </summary>
        public string DataFlag { get; set; }

        /// <summary>
        /// 根据数据库直接检索
        /// </summary>
        /// <returns></returns>
        public SydeBex.Entity.MobileUserDataE Get()
        {
            // DataFlag is matched by searching for ",n,", so each code must have a comma on both
            // sides. For example, ",2,3," runs the task and notice sections, "2,3" matches no
            // section, and null or "" runs all seven sections (codes 1 to 7).
            SydeBex.Entity.MobileUserDataE entity = new SydeBex.Entity.MobileUserDataE();
            //待办任务数
            if (string.IsNullOrEmpty(DataFlag) || DataFlag.IndexOf(",2,") > -1)
            {
                SydeBex.BLL.OA.Task task = new OA.Task();
                // Account is the only input the task count gets, so it must hold the login name
                // before Get runs.
                task.Account = this.Account;
                //当前符合移动端的任务个数
                entity.TaskCount = task.GetTaskCountByAccount();
            }
            //公告通知数
            if (string.IsNullOrEmpty(DataFlag) || DataFlag.IndexOf(",3,") > -1)
            {
                SydeBex.BLL.OA.NewsAndNotice nan = new NewsAndNotice();
                // The notice count is taken for this user, and the returned value is cast to int.
                nan.UserId = UserId;
                //取得最近7天的公告通知个数
                entity.NewsCount = (int)nan.GetRecentCount();
            }
            //邮箱消息
            if (string.IsNullOrEmpty(DataFlag) || DataFlag.IndexOf(",4,") > -1)
            {
                SydeBex.BLL.OA.Email email = new Email();
                entity.UnReadMailCount = email.GetInboxUnReadCount();
            }
            //系统消息条数
            if (string.IsNullOrEmpty(DataFlag) || DataFlag.IndexOf(",5,") > -1)
            {
                COSystemLib.Ado.SystemTimeMessage msg = new COSystemLib.Ado.SystemTimeMessage();
                entity.TimeMessageCount = Convert.ToInt32(msg.getNoReadCount());
            }  
            //菜单列表
            if (string.IsNullOrEmpty(DataFlag) || DataFlag.IndexOf(",1,") > -1)
            {
                // The menu rows for UserId come back as a DataTable, which NSList turns into MenuE
                // items.
                DataTable dt = new COSystemLib.Ado.SystemMenu().QueryMobile(UserId);
                entity.Menus = new COSystemLib.Base.NSList<SydeBex.Entity.System.MenuE>(dt);

            }
            //未读推送消息数量
            if (string.IsNullOrEmpty(DataFlag) || DataFlag.IndexOf(",6,") > -1)
            {
                SydeBex.BLL.SystemBase.PushMessage pushMsg = new SydeBex.BLL.SystemBase.PushMessage();
                //取得用户指定设备未读信息
                int unreadcount = pushMsg.GetUnReadCount(UserId, Mac);
                entity.UnReadPushMsgCount = unreadcount;
            }
            if (string.IsNullOrEmpty(DataFlag) || DataFlag.IndexOf(",7,") > -1)
            {
                //登录用户信息
                SydeBex.BLL.SystemBase.SystemUsers suserBll = new SydeBex.BLL.SystemBase.SystemUsers();
                SydeBex.Entity.System.UserE_GetByUserID ue = new SydeBex.Entity.System.UserE_GetByUserID();
                ue.UserID = UserId;
                List<SydeBex.Entity.System.UserE> userList = suserBll.GetByUserID(ue);
                // Only the first matching user record is kept; when none is found UserInfo stays
                // unset, while company info is still queried below.
                if (userList.Count > 0)
                {
                    entity.UserInfo = userList[0];
                }
                //公司信息
                SydeBex.BLL.SystemBase.SystemCompany sCompanyBll = new SydeBex.BLL.SystemBase.SystemCompany();
                entity.CompanyInfo = sCompanyBll.Query();
            }
            return entity;
        }

        /// <summary>
        /// 根据缓存是否建立更新
        /// </summary>
        /// <returns></returns>
        public SydeBex.Entity.MobileUserDataE GetFromCollection()
        {
            // Runs the same sections under the same DataFlag rules as Get, so a change to a
            // section in one method needs the same change in the other.
            SydeBex.Entity.MobileUserDataE entity = new SydeBex.Entity.MobileUserDataE();
            //待办任务数
            if (string.IsNullOrEmpty(DataFlag) || DataFlag.IndexOf(",2,") > -1)
            {
                SydeBex.BLL.OA.Task task = new OA.Task();
                task.Account = this.Account;
                //当前符合移动端的任务个数
                entity.TaskCount = task.GetTaskCountByAccount();
            }
            //公告通知数
            if (string.IsNullOrEmpty(DataFlag) || DataFlag.IndexOf(",3,") > -1)
            {
                SydeBex.BLL.OA.NewsAndNotice nan = new NewsAndNotice();
                nan.UserId = UserId;
                //取得最近7天的公告通知个数
                entity.NewsCount = (int)nan.GetRecentCount();
            }
            //邮箱消息
            if (string.IsNullOrEmpty(DataFlag) || DataFlag.IndexOf(",4,") > -1)
            {
                SydeBex.BLL.OA.Email email = new Email();
                entity.UnReadMailCount = email.GetInboxUnReadCount();
            }
            //系统消息条数
            if (string.IsNullOrEmpty(DataFlag) || DataFlag.IndexOf(",5,") > -1)
            {
                COSystemLib.Ado.SystemTimeMessage msg = new COSystemLib.Ado.SystemTimeMessage();
                entity.TimeMessageCount = Convert.ToInt32(msg.getNoReadCount());
            }

            //菜单列表
            if (string.IsNullOrEmpty(DataFlag) || DataFlag.IndexOf(",1,") > -1)
            {
                // The only difference from Get: the menu table comes from
                // QueryMobileFromCollection instead of QueryMobile and is wrapped the same way.
                DataTable dt = new COSystemLib.Ado.SystemMenu().QueryMobileFromCollection(UserId);
                entity.Menus = new COSystemLib.Base.NSList<SydeBex.Entity.System.MenuE>(dt);

            }
            //未读推送消息数量
            if (string.IsNullOrEmpty(DataFlag) || DataFlag.IndexOf(",6,") > -1)
            {
                SydeBex.BLL.SystemBase.PushMessage pushMsg = new SydeBex.BLL.SystemBase.PushMessage();
                //取得用户指定设备未读信息
                int unreadcount = pushMsg.GetUnReadCount(UserId, Mac);
                entity.UnReadPushMsgCount = unreadcount;
            }
            if (string.IsNullOrEmpty(DataFlag) || DataFlag.IndexOf(",7,") > -1)
            {
                //登录用户信息
                SydeBex.BLL.SystemBase.SystemUsers suserBll = new SydeBex.BLL.SystemBase.SystemUsers();
                SydeBex.Entity.System.UserE_GetByUserID ue = new SydeBex.Entity.System.UserE_GetByUserID();
                ue.UserID = UserId;
                List<SydeBex.Entity.System.UserE> userList = suserBll.GetByUserID(ue);
                if (userList.Count > 0)
                {
                    entity.UserInfo = userList[0];
                }
                //公司信息
                SydeBex.BLL.SystemBase.SystemCompany sCompanyBll = new SydeBex.BLL.SystemBase.SystemCompany();
                entity.CompanyInfo = sCompanyBll.Query();
            }
            return entity;
        }


    }
}
