/*
 * Reads users page by page from the Proc_NCSync_SystemUsers stored procedure, filtered by the
 * last-sync time stored in system parameter 30320002/4. Each page goes through DealDT, then
 * becomes two JSON batches: person records with a nested job entry, and login accounts. Each batch
 * is posted to a path under the configured base URL, and the result is logged both to the DB
 * logger and to System_OperationLog. The loop runs on a separate thread and is controlled by the
 * instance flag ISGOON. After the last page it writes the current time back to parameter 4, which
 * becomes the next run's lower bound.
 */
using COSystemLib;
using COSystemLib.Ado;
using COSystemLib.Base;
using COSystemLib.Log;
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading;
using WyglClass.Charge;

namespace WyglClass.OA
{
    public class UserInfoSyncForNC
    {
        #region 声明变量
        private static ILogger dbLog = new DBLogger();
        private string baseUrl = "";
        /// <summary>
        /// Read once in the constructor and sent unchanged to the stored procedure for every page,
        /// so one run always uses a single time window.
        /// </summary>
        private string LastSyncDateTime = "";
        /// <summary>
        /// Static, so a size set by one SyncStart call stays in effect for every instance and every
        /// later run; 300 applies only until a call passes a positive size.
        /// </summary>
        private static int PageSize = 300;
        //是否循环执行
        bool ISGOON = true;

        public UserInfoSyncForNC()
        {
            baseUrl = new SystemParamValue().getParamValue("30320002", "1");
            // Parameter 4 is the value UpdateSyncTime overwrites at the end of a complete run.
            LastSyncDateTime = new SystemParamValue().getParamValue("30320002", "4").Trim();
        }

        #endregion

        #region 执行同步
        /// <summary>
        /// 同步用户和人员[按照默认值200来同步]
        /// </summary>
        public void Sync()
        {
            // Passing 200 means the static default of 300 is only used if Sync(int) is called with
            // a value below 1.
            Sync(200);
        }

        /// <summary>
        /// 同步用户和人员
        /// </summary>
        public void Sync(int Num)
        {
            Thread thread = null;
            // The lambda captures Num for the new thread; Sync returns at once and the paging
            // happens on that thread.
            ThreadStart threadStart = new ThreadStart(() => SyncStart(Num));
            thread = new Thread(threadStart);
            thread.Start();
        }

        /// <summary>
        /// 启动同步
        /// </summary>
        public void SyncStart(int Num)
        {
            // A Num of 0 or a negative value keeps the current PageSize; for example, Num = 50
            // sets it to 50 for all instances.
            PageSize = Num < 1 ? PageSize : Num;
            long totalCount = 0;
            int PageNum = 0;//分页页码
            //总页码
            int totalpages = 1;
            //符合条件的数据集
            DataTable resultDT = new DataTable();
            string SignStr = "";
            // ISGOON starts true and nothing in SyncStart sets it back to true, so a second
            // SyncStart on the same instance after a finished run skips the loop.
            while (ISGOON)
            {
                //获取未上传的数据
                resultDT = GetDT(PageSize, PageNum, out totalCount);
                // The first request sends page number 0, and PageNum then counts completed pages
                // for the stop test below.
                PageNum++;
                //总页码数，向上取整
                totalpages = (int)Math.Ceiling((totalCount * 1.0) / PageSize);
                // Example label: "1/3;共650条;每次同步:300条", used to tag both log entries for this
                // page.
                SignStr = PageNum + "/" + totalpages + ";共" + totalCount + "条;每次同步:" + PageSize + "条";

                // A page can come back empty after DealDT drops every row; posting is then
                // skipped, but the page still counts toward the total.
                if (resultDT.Rows.Count > 0)
                {
                    SyncUser(resultDT, SignStr);
                    // Person records are posted before the account records built from the same
                    // rows.
                    SyncOperator(resultDT, SignStr);
                }
                //循环反送计数
                if (PageNum >= totalpages)
                {
                    ISGOON = false;
                    // Reached only after the last page, so an exception thrown earlier leaves the
                    // old timestamp and the next run re-reads the same window.
                    UpdateSyncTime();
                }
            }
        }

        /// <summary>
        /// 同步人员信息
        /// </summary>
        public void SyncUser(DataTable dt, string SignStr)
        {
            string jsonStr = GetUserInfoJson(dt);
            string responseStr = DoHttpPost.DoPost(jsonStr, baseUrl + "/AddPsndocInfo", "text/xml");
            // The DB logger gets the full URL, request body and response, while AddLog stores only
            // a shortened summary.
            dbLog.LogMessage("NC人员信息同步（" + SignStr + "),请求地址:" + baseUrl + "/AddPsndocInfo" + "请求内容:" + jsonStr + " 请求结果:" + responseStr);
            AddLog("NC人员信息同步结果(" + SignStr + "):" + responseStr);
            // Each post is followed by a two-second pause, so every non-empty page takes at least
            // four seconds.
            Thread.Sleep(2000);
        }

        /// <summary>
        /// 同步用户信息
        /// </summary>
        public void SyncOperator(DataTable dt, string SignStr)
        {
            string jsonStr = GetOperatorJson(dt);
            string responseStr = DoHttpPost.DoPost(jsonStr, baseUrl + "/AddUserInfo", "text/xml");
            dbLog.LogMessage("NC用户信息同步(" + SignStr + "),请求地址:" + baseUrl + "/AddUserInfo" + "请求内容:" + jsonStr + "请求结果:" + responseStr);
            AddLog("NC用户信息同步结果(" + SignStr + "):" + responseStr);
            Thread.Sleep(2000);
        }

        /// <summary>
        /// 检查反馈结果
        /// </summary>
        /// <param name="ResponseStr"></param>
        public void CheckResult(string ResponseStr)
        {
            try
            {
                Newtonsoft.Json.Linq.JObject jo = Newtonsoft.Json.Linq.JObject.Parse(ResponseStr);
                // A missing "result" key makes the indexer return null, and ToString then throws
                // into the catch below. As a result, both a "1" result and a response that cannot
                // be read clear ISGOON.
                if (jo["result"].ToString() == "1")
                {
                    ISGOON = false;
                }
            }
            catch (Exception)
            {
                ISGOON = false;
            }
        }
        #endregion

        /// <summary>
        /// 获取符合要求的数据
        /// </summary>
        /// <returns></returns>
        public DataTable GetDT(int PageSize, int PageNum, out long totalCount)
        {
            DataSet ds = new DataSet();
            ParameterList @params = new ParameterList();
            @params.addParameter("@LastSyncDateTime", LastSyncDateTime);
            @params.addParameter("@pageSize", SqlDbType.BigInt, 0, PageSize);
            @params.addParameter("@pageNo", SqlDbType.BigInt, 0, PageNum);
            DataSource.RunProc("Proc_NCSync_SystemUsers", @params, ds);
            // The procedure returns two tables: table 0 holds the total row count in its first
            // cell, and table 1 holds the current page.
            totalCount = PublicFuction.CNullToInt(ds.Tables[0].Rows[0][0]);
            return DealDT(ds.Tables[1]);
        }

        /// <summary>
        /// 去掉账号中含有中文的账户
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        public DataTable DealDT(DataTable dt)
        {
            // Walks backwards so that RemoveAt only shifts rows that have already been visited.
            for (int i = dt.Rows.Count - 1; i >= 0; i--)
            {
                //公司代码如果为空，根据ID再查一次
                if (string.IsNullOrEmpty(PublicFuction.CNullToStr(dt.Rows[i]["CW_Code"])))
                {
                    // A missing department code is looked up by the row's ID with a first argument
                    // of 0. This lookup runs even for rows that the account check below removes.
                    dt.Rows[i]["CW_Code"] = ExportUFIDAForWygl.GetCompanyCode(0, PublicFuction.CNullToInt64(dt.Rows[i]["ID"]));
                }
                //公司代码如果为空，根据ID再查一次
                if (string.IsNullOrEmpty(PublicFuction.CNullToStr(dt.Rows[i]["CW_CompanyCode"])))
                {
                    dt.Rows[i]["CW_CompanyCode"] = ExportUFIDAForWygl.GetCompanyCode(0, PublicFuction.CNullToInt64(dt.Rows[i]["ID"]));
                }
                //去掉含有中文账号
                string str = PublicFuction.CNullToStr(dt.Rows[i]["Account"]);
                for (int j = 0; j < str.Length; j++)
                {
                    // Any character above 127 drops the whole row; the break is needed because row
                    // i no longer exists after RemoveAt.
                    if ((int)str[j] > 127)//非ASCII码
                    {
                        dt.Rows.RemoveAt(i);
                        break;
                    }
                }

            }
            return dt;
        }

        #region 处理数据
        /// <summary>
        /// 返回用户人员信息JSON
        /// </summary>
        public string GetUserInfoJson(DataTable dt)
        {
            List<UserInfoEntity> UserInfoEntityList = new List<UserInfoEntity>();
            // Declared outside the loop, but the switch assigns it on every row, so no value
            // carries over between rows.
            string psn_type = ""; //人员类型编码PK
            string org_code = ""; //公司编码根据需要来获取
            string dept_code = "";
            foreach (DataRow dr in dt.Rows)
            {
                UserInfoEntity UserInfoEntity = new UserInfoEntity();
                List<JobsInfoEntity> jobinfos = new List<JobsInfoEntity>();
                JobsInfoEntity jobinfo = new JobsInfoEntity();
                #region 处理选择人员类型

                //人员类型编码：劳务派遣, //PK人员类型编码
                switch (PublicFuction.CNullToInt(dr["IsDifficulty"]))
                {
                    // IsDifficulty 1 maps to "02"; 2, null and every other value map to "01".
                    case 1://劳务派遣
                        psn_type = "02";
                        break;
                    case 2://不字段改为合同:
                        psn_type = "01";
                        break;
                    default:
                        psn_type = "01";
                        break;
                }
                #endregion
                #region 处理获取公司编码、部门编码
                org_code = PublicFuction.CNullToStr(dr["CW_CompanyCode"]);
                dept_code = PublicFuction.CNullToStr(dr["CW_Code"]);
                #endregion
                UserInfoEntity.psnid = PublicFuction.CNullToStr(dr["UserID"]);
                UserInfoEntity.code = PublicFuction.CNullToStr(dr["Account"]);
                UserInfoEntity.org_code = org_code;
                UserInfoEntity.name = PublicFuction.CNullToStr(dr["UserName"]);
                // UserStatus 1 becomes "2", and any other value, including null, becomes "0".
                UserInfoEntity.enableState = PublicFuction.CNullToInt(dr["UserStatus"]) == 1 ? "2" : "0"; //enableState：数据是否可用，默认为2,当状态为0时，不更新数据
                UserInfoEntity.joblevel = PublicFuction.CNullToStr(dr["joblevel"]); //岗位等级;
                UserInfoEntity.pk_job = PublicFuction.CNullToStr(dr["Business"]); //岗位名字;

                //以下主要传到对应的人员异动表
                jobinfo.psn_type = psn_type;
                // Group, post and main-job flag are fixed values, and each person gets exactly one
                // job entry.
                jobinfo.group_code = "001";
                jobinfo.psn_code = PublicFuction.CNullToStr(dr["UserID"]);
                jobinfo.org_code = org_code;
                jobinfo.dept_code = dept_code;
                jobinfo.indutydate = PublicFuction.CNullToDateString(dr["Workdate"]);
                jobinfo.post_code = "sscjs";
                jobinfo.isMainJob = "Y";

                jobinfos.Add(jobinfo);
                UserInfoEntity.jobinfos = jobinfos;
                UserInfoEntityList.Add(UserInfoEntity);
            }
            return Newtonsoft.Json.JsonConvert.SerializeObject(UserInfoEntityList);
        }

        /// <summary>
        /// 返回用户账号信息JSON
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        public string GetOperatorJson(DataTable dt)
        {
            List<OperatorInfoEntity> OperatorInfoEntityList = new List<OperatorInfoEntity>();
            foreach (DataRow dr in dt.Rows)
            {
                OperatorInfoEntity OperatorInfoEntity = new OperatorInfoEntity();
                OperatorInfoEntity.userid = PublicFuction.CNullToStr(dr["UserID"]);
                OperatorInfoEntity.user_name = PublicFuction.CNullToStr(dr["UserName"]);
                OperatorInfoEntity.user_code = PublicFuction.CNullToStr(dr["Account"]);
                OperatorInfoEntity.org_code = PublicFuction.CNullToStr(dr["CW_CompanyCode"]);
                // base_doc repeats Account, the same value sent as the person's code in
                // GetUserInfoJson, which ties each account to its person record.
                OperatorInfoEntity.base_doc = PublicFuction.CNullToStr(dr["Account"]);
                OperatorInfoEntity.enableState = PublicFuction.CNullToInt(dr["UserStatus"]) == 1 ? "2" : "0"; ;
                OperatorInfoEntityList.Add(OperatorInfoEntity);
            }
            return Newtonsoft.Json.JsonConvert.SerializeObject(OperatorInfoEntityList);
        }

        #endregion

        #region 写日志
        private static void AddLog(string msg)
        {
            // Example: an 850-character message is stored as its first 700 characters followed by
            // "....".
            if (msg.Length > 700)
            {
                msg = msg.Substring(0, 700) + "....";
            }
            string sql = @"INSERT INTO dbo.System_OperationLog(UserID,Summary,OperatorDate,IP,TypeID )
                            VALUES (@UserID,@Summary,GETDATE(),'',0)";
            ParameterList @params = new ParameterList();
            // Every entry is written under user ID 1, with an empty IP and TypeID 0.
            @params.addParameter("@UserID", SqlDbType.BigInt, 0, 1);//用户ID
            @params.addParameter("@Summary", SqlDbType.VarChar, 500, msg);//日志内容
            DataSource.Execute(sql, @params);
        }
        #endregion

        #region 更新同步时间
        /// <summary>
        /// 更新最后一次同步时间
        /// </summary>
        private static void UpdateSyncTime()
        {
            // The timestamp is taken when the run finishes, not when it starts, and it is written
            // into the same parameter the constructor reads as LastSyncDateTime.
            string sql = "update System_ParamValue set ParamValue='" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:sss") + "' where ParamTypeID='30320002' and ParamValueID=4";
            DataSource.Execute(sql);
        }
        #endregion

        #region 用户账号同步信息
        /// <summary>
        /// Newtonsoft serializes these public fields under their own names, so the field names are
        /// the JSON keys of the person payload.
        /// </summary>
        public class UserInfoEntity
        {
            public string psnid;
            public string code;
            public string org_code;
            public string name;
            public string enableState;
            public string pk_job;
            public string joblevel;
            public List<JobsInfoEntity> jobinfos;
        }

        /// <summary>
        /// Serialized as the jobinfos array inside each person object.
        /// </summary>
        public class JobsInfoEntity
        {
            public string group_code;
            public string psn_code;
            public string org_code;
            public string dept_code;
            public string post_code;
            public string indutydate;
            public string psn_type;
            public string isMainJob;
        }
        #endregion

        #region NC用户信息
        /// <summary>
        /// Each row produces one object in the account payload posted by SyncOperator.
        /// </summary>
        public class OperatorInfoEntity
        {
            public string userid;
            public string user_name;
            public string user_code;
            public string org_code;
            public string base_doc;
            public string enableState;
        }

        #endregion
    }
}
