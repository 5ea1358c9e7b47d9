/*
 * Serves work-check client-app records through the HumanResourceLib App data layer, wrapped as
 * ResponseData envelopes. It saves an app, looks one up by code or by ID plus managing user, and
 * counts or lists that app's synced users. Each method calls the library and turns the returned
 * DataTable or ReturnCode into a typed list through NSList and Package.GetResponseData. When that
 * packaging throws, it answers with code 4000 and a fixed message instead. Methods share no state,
 * and each builds a fresh library App object.
 */
using COSystemLib.Ado;
using COSystemLib.Base;
using SydeBex.Entity;
using SydeBex.Entity.HR.WorkCheck;
using SydeBex.Entity.Message;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;

namespace SydeBex.HR.WorkCheck
{
    public class App
    {
        /// <summary>
        /// 添加记录
        /// </summary>
        /// <param name="App"></param> 
        /// <returns></returns>
        public ResponseData Add(AppE App)
        {
           
            
            Hashtable ht = new Hashtable();
            long ID = 0;
            string AppCode = string.Empty;
            ht.Add("AppName", App.AppName);
            ht.Add("Brands", App.Brands);
            ht.Add("Model", App.Model);
            ht.Add("DataType", App.DataType);
            ht.Add("ConditionString", App.ConditionString);
            ht.Add("SQLText", App.SQLText);
            ht.Add("CreateUserID", App.CreateUserID);
            // ManageUserID is filled from CreateUserID, so the creator becomes the manager that
            // GetAppID later filters on.
            ht.Add("ManageUserID", App.CreateUserID);

            COSystemLib.Base.ReturnCode ReCode =new COSystemLib.Base.ReturnCode();
            // An ID above zero edits that row; zero or below inserts, and the library hands back
            // the new ID and AppCode through the ref arguments.
            if (App.ID > 0)
            {
                ReCode = new HumanResourceLib.Assess.WorkCheck.App().Edit(ht, App.ID);
            }
            else
            {
                ReCode = new HumanResourceLib.Assess.WorkCheck.App().Add(ht, ref ID, ref AppCode);
            }
            System.Data.DataTable dt = new DataTable();
            try
            {
                List<AppE> au = new List<AppE>();
                // Only an insert copies the generated code and ID onto the input, so the caller
                // receives them in the single-item list; an edit returns the object as sent.
                if (App.ID <= 0)
                {
                    App.AppCode = AppCode;
                    App.ID = ID;
                }
                au.Add(App);
                return Package.GetResponseData<AppE>(au, ReCode);
            }
            catch (Exception e)
            {
                ResponseData rd = new ResponseData();
                rd.NWRespCode = "4000";
                rd.NWErrMsg = "处理失败！";
                return rd;
            }
        }

        /// <summary>
        /// 查询单条记录
        /// </summary>
        /// <param name="AppCode"></param> 
        /// <returns></returns>
        public ResponseData GetApp(string AppCode)
        {
            // A null code becomes empty and single quotes are doubled before the code is placed in
            // the filter text.
            DataTable dt = new HumanResourceLib.Assess.WorkCheck.App().Query(" And A.AppCode='" + (AppCode ?? string.Empty).Replace("'", "''") + "'");
            try
            {
                NSList<AppE> au = new NSList<AppE>(dt);
                return Package.GetResponseData<AppE>(au);
            }
            catch (Exception e)
            {
                ResponseData rd = new ResponseData();
                rd.NWRespCode = "4000";
                rd.NWErrMsg = "处理失败！";
                return rd;
            }
        }

        public ResponseData GetAppID(AppE App)
        {
            DataTable dt = new HumanResourceLib.Assess.WorkCheck.App().Query(" And A.ID=" + App.ID + " And A.ManageUserID="+App.ManageUserID);
            // No matching row, such as an ID managed by a different user, returns 4000 before
            // packaging is tried.
            if(dt.Rows.Count==0)
            {
                ResponseData rd1 = new ResponseData();
                rd1.NWRespCode = "4000";
                rd1.NWErrMsg = "没有找到您管理的客户端信息！";
                return rd1;
            }
            try
            {
                NSList<AppE> au = new NSList<AppE>(dt);
                return Package.GetResponseData<AppE>(au);
            }
            catch (Exception e)
            {
                ResponseData rd = new ResponseData();
                rd.NWRespCode = "4000";
                rd.NWErrMsg = "处理失败！";
                return rd;
            }
        }


        public ResponseData GetAppUserCount(AppE App)
        {

            long UserCount = new HumanResourceLib.Assess.WorkCheck.App().GetAppUserCount(App.ID);
            // The count is returned as text in both the code and message fields, with no list
            // payload.
            return new ResponseData() { NWRespCode = UserCount.ToString(), NWErrMsg = UserCount.ToString() };
        }

        /// <summary>
        /// 查询同步数据前10数量
        /// </summary>
        /// <param name="App"></param>
        /// <returns></returns>
        public ResponseData GetAppSyncUser(AppE App)
        {
            // The second argument limits the preview to 10 users.
            DataTable dt = new HumanResourceLib.Assess.WorkCheck.App().SyncUser(App.ID, 10);
            try
            {
                NSList<UserE> au = new NSList<UserE>(dt);
                return Package.GetResponseData<UserE>(au);
            }
            catch (Exception e)
            {
                ResponseData rd = new ResponseData();
                rd.NWRespCode = "4000";
                rd.NWErrMsg = "处理失败！";
                return rd;
            }
        }


        /// <summary>
        /// 查询同步数据
        /// </summary>
        /// <param name="App"></param> 
        /// <returns></returns>
        public ResponseData GetAppUserList(AppE App)
        {
            //同步人员数据到ERP系统中来
            new HumanResourceLib.Assess.WorkCheck.App().SyncUser(App.ID, App.AppName);
            // Querying after the sync call means freshly synced users are included; only users
            // with IsDifficulty 1 or 2 and a non-empty certificateName are kept.
            DataTable dt = new HumanResourceLib.Assess.WorkCheck.App().QueryMethodUser(" And A.AppID=" + App.ID + " And U.IsDifficulty IN(1,2) And U.certificateName<>'' ");
            try
            {
                NSList<UserE> au = new NSList<UserE>(dt);
                return Package.GetResponseData<UserE>(au);
            }
            catch (Exception e)
            {
                ResponseData rd = new ResponseData();
                rd.NWRespCode = "4000";
                rd.NWErrMsg = "处理失败！";
                return rd;
            }
        }
    }
}
