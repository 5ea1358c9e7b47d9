/*
 * Builds the home-page lists for news, official documents, mail and workflow tasks. Each public
 * Get...List method unpacks its request object and passes plain values to a private fetch method.
 * That method queries a data library or the BPM server and hands the raw rows to a matching
 * Fomart... method, which maps them to response objects carrying display URLs. News, document and
 * mail fetches add an empty FileSrc column and fill it with an image-page URL only where the image
 * ID is positive, because the formatters read that column on every row. Task lists open a BPM
 * connection per call and close it in a finally block; history and initiated tasks are enriched
 * through GetCurrStepHandleName while it is open.
 */
using SydeBex.Entity.OA;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace SydeBex.BLL.OA
{
    public class V10Index
    {
        #region  新闻中心
        /// <summary>
        /// 业主端首页-新闻列表
        /// </summary>
        /// <param name="Request"></param>
        /// <returns></returns>
        public List<V10IndexNewsResponse> GetNewsList(V10IndexNewsRequest o , long UserID )
        {
            #region 参数
            // The flags and TopNum are nullable and are read below through .Value without a check,
            // so any of them reached while null throws InvalidOperationException; when IsHomePic
            // is 1 the short-circuit means IsBar and IsMix are never read.
            var KindId = o.KindId;
            var IsHomePic = o.IsHomePic;
            var IsBar = o.IsBar;
            var IsMix = o.IsMix;
            var TopNum = o.TopNum;
            #endregion 

            var _r = new List<V10IndexNewsResponse>();
            // Any of the three picture flags switches to the picture query, and the ternary gives
            // priority in the order home picture, bar, mix. For example, IsHomePic=0, IsBar=1,
            // IsMix=1 yields ContentType 2.
            if(IsHomePic.Value ==1 || IsBar.Value==1 || IsMix.Value==1)
            {
                int ContentType = IsHomePic.Value ==1 ?1 : (IsBar.Value ==1 ? 2 : 3); 
                _r = GetPicNewsData(UserID ,KindId,ContentType,TopNum.Value);
            }
            else
            {
                // Plain text-news path; unlike the picture path, it always filters by KindId, even
                // when KindId is null.
                _r = GetNewsData( UserID, KindId,  TopNum.Value) ;
            }
            return _r;
        }

        /// <summary>
        /// 获取新闻对应的数据
        /// </summary>
        /// <returns></returns>
        private List<V10IndexNewsResponse> GetNewsData(long UserID , string kindID , int TopCount)
        { 
            var ds = new HumanResourceLib.Recruitting.Resource();

            //where查询
            string str = "  AND A.IsRelease=1 ";//文章状态为发布
            // The kind filter is always added here; a null kind becomes an empty string, so only
            // rows with an empty KindID match. Single quotes are doubled so the value cannot leave
            // the SQL string literal.
            str += " And A.KindID = '" + (kindID ?? "").Replace("'", "''") + "'";
            str += " And isnull( A.IsHomeText,0)= 1";
            // Keeps articles whose age in days since StartDate does not exceed LimitDay, treating
            // a null or zero LimitDay as 999999 days. Example: an article started 10 days ago is
            // dropped with LimitDay 7 but kept with LimitDay 0.
            str += " And DateDiff(day,A.StartDate,getDate())<=(Case When IsNull(A.LimitDay,0) =0 Then 999999 Else A.LimitDay End)  \n";//有效期内
            COSystemLib.Ado.SystemParamValue pv = new COSystemLib.Ado.SystemParamValue();
            // When this system setting is "1", only articles with no read count for the user are
            // kept; any other value leaves read articles in the list.
            string IsRead = pv.getParamValue("10052004","3");//读取设置
            if (IsRead.Equals("1"))//0表示显示所有文章
            { 
                str += " And IsNull(R.ReadCount,0)=0 ";//未读取
            } 
            // The fragment built above begins with AND, so it is appended to a condition inside
            // the library's query rather than standing alone; TopCount limits how many rows come
            // back.
            DataTable dt = ds.query(TopCount, str, UserID, String.Empty);
            // Added but never filled for text news, so every ImgFileURL in this list is empty; it
            // exists because FomartNewsData reads FileSrc from every row.
            dt.Columns.Add("FileSrc", typeof(System.String));
            return FomartNewsData(dt);
        }
        /// <summary>
        /// 获取新闻对应的数据(带图片)
        /// </summary>
        /// <returns></returns>
        private List<V10IndexNewsResponse> GetPicNewsData(long UserID ,string KindId, int ContentType, int TopCount)
        {
            var ds = new HumanResourceLib.Recruitting.Resource();

            //where查询
            string str = "  AND A.IsRelease=1 ";//文章状态为发布
            str += " And isnull( A.IsHomeText,0)= 1";
            str += " And DateDiff(day,A.StartDate,getDate())<=(Case When IsNull(A.LimitDay,0) =0 Then 999999 Else A.LimitDay End)  \n";//有效期内
           COSystemLib.Ado.SystemParamValue pv = new COSystemLib.Ado.SystemParamValue();
            string IsRead = pv.getParamValue("10052004","3");//读取设置
            if (IsRead.Equals("1"))//0表示显示所有文章
            { 
                str += " And IsNull(R.ReadCount,0)=0 ";//未读取
            }

            // ContentType picks which picture flag must be set; GetNewsList only ever passes 1, 2
            // or 3, one of which adds a filter.
            if (ContentType == 1) str += " and A.IsHomePic=1  ";
            if (ContentType == 2) str += " and A.IsBar=1  ";
            if (ContentType == 3) str += " and A.IsMix=1  ";

            // Unlike GetNewsData, the kind filter here is optional: a null or empty KindId returns
            // picture news of every kind.
            if (!String.IsNullOrEmpty(KindId))
            {
                str += " And A.KindID = '" + KindId.Replace("'", "''") + "'";
            }
            int pageNum = TopCount;
            DataTable dt = ds.GetHomePicNews(pageNum, str, "", UserID);

            dt.Columns.Add("FileSrc", typeof(System.String));
            long fileid;
            foreach (DataRow dr in dt.Rows) {
                // Rows whose ImgFileID converts to zero or less keep FileSrc unset, which ToString
                // later turns into an empty ImgFileURL.
                fileid = COSystemLib.Base.PublicFuction.CNullToInt64(dr["ImgFileID"]);
                if (fileid > 0)
                {
                    // Example: ImgFileID 42 gives
                    // /OfficeManagement/SystemManager/system/imgShow.aspx?fileID=42.
                    dr["FileSrc"] = @"/OfficeManagement/SystemManager/system/imgShow.aspx?fileID=" + fileid;
                }
            }
            return FomartNewsData(dt);
        }

        /// <summary>
        /// 新闻对应的数据格式化
        /// </summary>
        private List<V10IndexNewsResponse> FomartNewsData(DataTable dt)
        {
            // The setting's value is pasted into the fallback view page name, so it chooses
            // between ViewNews page variants; an empty value yields ViewNews.aspx.
            var IsEasyMode = new COSystemLib.Ado.SystemParamValue().getParamValue("10000001", "95");

            List<V10IndexNewsResponse> reponse = new List<V10IndexNewsResponse>();
            // Every row must carry id, Title, URL, FileSrc, PublicDate, TopPoint, ShowNewImage and
            // Hits. Because id, TopPoint and ShowNewImage are parsed as numbers and PublicDate as
            // a date, one null or malformed value throws and no list is returned.
            foreach (DataRow dr in dt.Rows)
            {
                // A non-empty URL from the row is used as is; otherwise the view page is built
                // from the id. Content is filled only when the query returned that column, and is
                // then HTML-stripped, trimmed and cut to 100 through CutStrLen.
                reponse.Add(new V10IndexNewsResponse()
                {
                    ID = long.Parse( dr["id"].ToString()),
                    Title = dr["Title"].ToString(),
                    URL=  !string.IsNullOrEmpty(dr["URL"].ToString()) ? dr["URL"].ToString() : "/OfficeManagement/Main/ViewNews" + IsEasyMode + ".aspx?id=" + dr["id"].ToString() ,
                    ImgFileURL = dr["FileSrc"].ToString(),
                    PublicDate= DateTime.Parse( dr["PublicDate"].ToString()).ToString("yyyy-MM-dd"),
                    TopPoint = int.Parse( dr["TopPoint"].ToString()),
                    IsNew=int.Parse( dr["ShowNewImage"].ToString()),
                    Content = dr.Table.Columns.Contains("Content") ? COSystemLib.Base.PublicFunction.CutStrLen( COSystemLib.Base.PublicFunction.ClearHtml( dr["Content"].ToString().Trim()),100) : "",
                    Hits = dr["Hits"].ToString()
                });
            }
            return reponse;
        }
        #endregion

        #region  公文流转
        /// <summary>
        /// 业主端首页-公文流转列表
        /// </summary>
        /// <param name="Request"></param>
        /// <returns></returns>
        public List<V10IndexDocumentResponse> GetDocumentList(V10IndexDocumentRequest o, long UserID)
        {
            #region 参数
            var TopNum = o.TopNum;
            var ClassTypeID = o.ClassTypeID;
            #endregion 
             
            // TopNum must have a value or .Value throws; ClassTypeID may stay null, in which case
            // no class filter is sent.
            return GetDocumentData(UserID, TopNum.Value, ClassTypeID);
        }
         
        /// <summary>
        /// 获取公文流转的数据
        /// </summary>
        /// <returns></returns>
        private List<V10IndexDocumentResponse> GetDocumentData(long UserID, int TopNum, int? ClassTypeID)
        { 
            // Carries named parameters to HomeMyReceive. Only keys actually added reach the
            // library, so @ShowAll and @ClassTypeID are present only in the cases below.
            System.Collections.Hashtable h = new System.Collections.Hashtable();

            COSystemLib.Ado.SystemParamValue pv = new COSystemLib.Ado.SystemParamValue();
            string ShowAll = pv.getParamValue("10052004", "3");//读取设置
            if (ShowAll.Equals("1"))//0表示显示所有文章
            {
                // @ShowAll "0" is sent only when the same unread setting used for news equals "1";
                // otherwise the key is absent.
                h.Add("@ShowAll", "0");
            }

            h.Add("@TopNum",TopNum );
            if (ClassTypeID.HasValue)
            {
                h.Add("@ClassTypeID", ClassTypeID);
            }            
            // The returned rows must include HeadPicID, which the loop below turns into the
            // sender's picture URL.
            DataTable dt = new AdministrationLib.Document.Document().HomeMyReceive(h, UserID);
             
            dt.Columns.Add("FileSrc", typeof(System.String));
            long fileid;
            foreach (DataRow dr in dt.Rows)
            {
                fileid = COSystemLib.Base.PublicFuction.CNullToInt64(dr["HeadPicID"]);
                if (fileid > 0)
                {
                    dr["FileSrc"] = @"/OfficeManagement/SystemManager/system/imgShow.aspx?fileID=" + fileid;
                }
            }
            return FomartDocumentData(dt);
        }

        /// <summary>
        /// 格式化数据
        /// </summary>
        /// <returns></returns>
        private List<V10IndexDocumentResponse> FomartDocumentData( DataTable dt)
        {
            // Same page-variant pattern as news, but read from parameter "94" and placed into the
            // DocumentView page name.
            var IsEasyMode = new COSystemLib.Ado.SystemParamValue().getParamValue("10000001", "94");

            List<V10IndexDocumentResponse> reponse = new List<V10IndexDocumentResponse>();  
            foreach (DataRow dr in dt.Rows)
            {
                // The document date comes from SendDate cut to day precision; an unparsable date
                // throws and aborts the list.
                reponse.Add(new V10IndexDocumentResponse()
                {
                    ID = long.Parse(dr["id"].ToString()),
                    Title = dr["Title"].ToString(),
                    URL="/OfficeManagement/RoutinelyManager/Document/DocumentView"+ IsEasyMode +".aspx?ID="+ dr["id"].ToString(),
                    ClassName = dr["ClassName"].ToString(),
                    CreateDate = DateTime.Parse(dr["SendDate"].ToString()).ToString("yyyy-MM-dd"), 
                    CreateUserImgURL = dr["FileSrc"].ToString(),
                    CreateUserName= dr["SendUserName"].ToString()
                });
            }
            return reponse;
        }
        #endregion

        #region  邮件管理
        /// <summary>
        /// 业主端首页-邮件列表
        /// </summary>
        /// <param name="Request"></param>
        /// <returns></returns>
        public List<V10IndexMailResponse> GetMailList(V10IndexMailRequest o, long UserID)
        {
            #region 参数             
            var TopNum = o.TopNum; 
            #endregion 

            // TopNum must have a value; mail has no class filter, so only the unread switch and
            // the count are sent.
            return GetMailData(UserID, TopNum.Value);
        }

        /// <summary>
        /// 获取邮件流转的数据
        /// </summary>
        /// <returns></returns>
        private List<V10IndexMailResponse> GetMailData(long UserID, int TopNum)
        {
            System.Collections.Hashtable h = new System.Collections.Hashtable();

            COSystemLib.Ado.SystemParamValue pv = new COSystemLib.Ado.SystemParamValue();
            string ShowAll = pv.getParamValue("10052004", "3");//读取设置
            if (ShowAll.Equals("1"))//0表示显示所有文章
            {
                // The same unread switch as for documents: "0" is sent only when the setting is
                // "1".
                h.Add("@ShowAll", "0");
            }

            h.Add("@TopNum", TopNum);
            
            // Mail rows need HeadPicID, id, Title, SendDate and SendUserName for the loop and the
            // formatter.
            DataTable dt = new AdministrationLib.Mail.Mail().HomeMyReceive(h, UserID);

            dt.Columns.Add("FileSrc", typeof(System.String));
            long fileid;
            foreach (DataRow dr in dt.Rows)
            {
                fileid = COSystemLib.Base.PublicFuction.CNullToInt64(dr["HeadPicID"]);
                if (fileid > 0)
                {
                    dr["FileSrc"] = @"/OfficeManagement/SystemManager/system/imgShow.aspx?fileID=" + fileid;
                }
            }
            return FomartMailData(dt);
        }

        /// <summary>
        /// 格式化数据
        /// </summary>
        /// <returns></returns>
        private List<V10IndexMailResponse> FomartMailData(DataTable dt)
        { 
            List<V10IndexMailResponse> reponse = new List<V10IndexMailResponse>();
            foreach (DataRow dr in dt.Rows)
            {
                reponse.Add(new V10IndexMailResponse()
                {
                    ID = long.Parse(dr["id"].ToString()),
                    Title = dr["Title"].ToString(),
                    URL = "/OfficeManagement/RoutinelyManager/Mail/MailView.aspx?ID=" + dr["id"].ToString(),
                    SendDate = FomartmailSendDate(DateTime.Parse(dr["SendDate"].ToString())), 
                    CreateUserImgURL = dr["FileSrc"].ToString(),
                    CreateUserName = dr["SendUserName"].ToString()
                });
            }
            return reponse;
        }
         
        /// <summary>
        /// 格式化日期
        /// 24小时以内显示“?小时前”，不满一小时且大于等于零分钟显示“?分钟前”,当天之外只显示日期不显示详细时间
        /// </summary>
        /// <returns></returns>
        private string FomartmailSendDate(DateTime time)
        {
            // Measures the time since sending against the local clock. Examples: 25 minutes gives
            // "25分钟前", 90 minutes gives "1小时前", 30 hours gives only the date. Because span.Days
            // counts whole days, 23h59m still shows "23小时前"; a future time gives a negative span
            // and so a negative minute count.
            TimeSpan span = DateTime.Now.Subtract(time);
            if (span.Days >= 1)
                return time.ToString("yyyy-MM-dd");
            if (span.TotalHours < 1)
                return Math.Floor(span.TotalMinutes) + "分钟前";
            return Math.Floor(span.TotalHours) + "小时前";
        }
        #endregion

        #region 任务管理
        /// <summary>
        /// 业主端首页-我的任务&已办事宜&历史任务
        /// </summary>
        /// <param name="Request"></param>
        /// <returns></returns>
        public List<V10IndexTaskResponse> GetTaskList(V10IndexTaskRequest o, long UserID)
        {
            #region 参数
            var Account = o.Account;
            var TopNum = o.TopNum;
            var TaskType = o.TaskType;
            #endregion 

            // 1 gives pending tasks, 2 history, and 3 tasks the user started; any other value,
            // including null, falls back to pending. TopNum.Value is read in every branch, so it
            // must be set.
            switch (TaskType)
            {
                case 1:
                    return GetTaskData(Account, TopNum.Value);
                case 2:
                    return GetHistoryTaskList(Account, UserID, TopNum.Value);
                case 3:
                    return GetMyTaskList(Account, UserID, TopNum.Value);
                default:
                    return GetTaskData(Account, TopNum.Value);
            } 
        }

        /// <summary>
        /// 获取待办任务的数据
        /// </summary>
        /// <returns></returns>
        private List<V10IndexTaskResponse> GetTaskData(string Account,int TopNum)
        {
            // Created before the try block so the finally can close it even when parameter reads
            // or Open fail.
            BPM.Client.BPMConnection cn = new BPM.Client.BPMConnection();
            BPM.Client.BPMTaskListCollection tk = null;
            try
            {
                COSystemLib.Ado.SystemParamValue pv = new COSystemLib.Ado.SystemParamValue();
                // Reads the BPM data source and a numeric setting from system parameters; a
                // missing or non-positive setting is replaced by 1580 before connecting.
                string bpmdatasource = pv.getParamValue("100801", "5");
                int bpmdataRoadFlow = COSystemLib.Base.PublicFuction.CNullToInt(pv.getParamValue("100801", "6"));
                if (bpmdataRoadFlow <= 0)
                {
                    bpmdataRoadFlow = 1580;
                }
                // Opens the connection as the requested account, so GetMyTaskList returns that
                // account's tasks.
                BPM.CnnData cData = new BPM.CnnData(bpmdatasource, COSystemLib.Base.PublicFuction.CNullToStr(Account), string.Empty, bpmdataRoadFlow);
                cn.Open(cData);
                //添加考虑到专家的情况,判断条件这里最好的方法，如果用到Group，就得增加相应的判定条件
                tk = cn.GetMyTaskList();
            }
            catch (Exception) { }
            finally
            {
                // Exceptions from connecting or reading are swallowed, so tk may still be null
                // when it is passed to Read below.
                cn.Close();
            }
            // BPM tasks are copied into the extended collection, third-party tasks are merged in,
            // and the whole set is sorted by receive time before being cut.
            PrideNex.Client.NSBPMTaskListCollection newtask = new PrideNex.Client.NSBPMTaskListCollection();
            newtask.Read(tk);
            // 增加第三方系统待办以及被委托人信息
            newtask = new PrideNex.Client.ThirdSystemTaskCollection().AddThirdSystemTask(newtask);
            newtask.Sort(PrideNex.BPMGlobal.TaskOrderType.ReceiveAt);
            
            PrideNex.Client.NSBPMTaskListCollection collection = new PrideNex.Client.NSBPMTaskListCollection();             
            // Item i is added before the check, and the loop stops once i exceeds TopNum-2.
            // Example: with TopNum=5, items 0 to 4 are added and 4>3 breaks, giving 5 items.
            // TopNum 0 or 1 still yields one item when any task exists.
            for (int i = 0; i < newtask.Count; i++)
            {
                PrideNex.Client.NSBPMTaskListItem item = newtask[i];
                collection.Add(item);//添加环节没有的信息
                if (i > TopNum - 2)
                    break;
            }
            return FomartTaskData(collection);
        }

        /// <summary>
        /// 获取历史任务的数据
        /// </summary>
        /// <returns></returns>
        private List<V10IndexTaskResponse> GetHistoryTaskList(string Account, long UserID,int TopNum)
        {            
            // History query with the date 90 days before now, the account, UserID and TopNum as
            // the last argument; it is the same call GetMyTaskList makes except for the boolean
            // argument and the final count.
            List<PrideNex.Client.NSTaskEntity> list = new PrideNex.Client.NSTask().QueryHistory(
                "", "", "", "", "", "", COSystemLib.Base.DateTimeExtend.ToDateString(DateTime.Now.AddDays(-90)), "", "", "", "",
                COSystemLib.Base.PublicFuction.CNullToStr(Account), UserID, false, "", 0, 1,0, TopNum);

            /*增加归档可通过界面查询到已办*/

            BPM.Client.BPMConnection cn = new BPM.Client.BPMConnection(); 
            // The connection is used only to look up current steps, with the same parameter
            // defaults and fallback as GetTaskData.
            try
            {
                COSystemLib.Ado.SystemParamValue pv = new COSystemLib.Ado.SystemParamValue();
                string bpmdatasource = pv.getParamValue("100801", "5");
                int bpmdataRoadFlow = COSystemLib.Base.PublicFuction.CNullToInt(pv.getParamValue("100801", "6"));
                if (bpmdataRoadFlow <= 0)
                {
                    bpmdataRoadFlow = 1580;
                }
                BPM.CnnData cData = new BPM.CnnData(bpmdatasource, COSystemLib.Base.PublicFuction.CNullToStr(Account), string.Empty, bpmdataRoadFlow);
                cn.Open(cData); 
                //添加考虑到专家的情况,判断条件这里最好的方法，如果用到Group，就得增加相应的判定条件 
                for (int i = 0; i < list.Count; i++)
                {
                    PrideNex.Client.NSTaskEntity item = list[i];
                    int StepID = 0;
                    string suser = "";
                    // For each task, the step display name comes back through suser and the step
                    // ID through StepID. Only a positive StepID, meaning an open human step held
                    // by the current account, is written onto the item; Remark then carries the
                    // name FomartTaskData shows as StepName.
                    string StepName = GetCurrStepHandleName(item, cn, out suser, out StepID);
                    if (StepID > 0)
                    {
                        item.StepID = StepID;
                        item.Remark = suser;
                    }
                }
            }
            catch (Exception) { }
            finally
            {
                cn.Close();
            }

            // A failure during the step lookup is swallowed; items updated before it keep their
            // changes, and the list is returned either way.
            return FomartTaskData(list);
        }

        /// <summary>
        /// 获取发起任务的数据
        /// </summary>
        /// <returns></returns>
        private List<V10IndexTaskResponse> GetMyTaskList(string Account, long UserID, int TopNum)
        { 

            // Same history call as GetHistoryTaskList with the boolean argument set to true,
            // followed by the same step enrichment.
            List<PrideNex.Client.NSTaskEntity> list = new PrideNex.Client.NSTask().QueryHistory(
                "", "", "", "", "", "", COSystemLib.Base.DateTimeExtend.ToDateString(DateTime.Now.AddDays(-90)), "", "", "", "",
                COSystemLib.Base.PublicFuction.CNullToStr(Account), UserID, true, "", 0, 1, 0, 10 );

            /*增加归档可通过界面查询到已办*/

            BPM.Client.BPMConnection cn = new BPM.Client.BPMConnection();
            try
            {
                COSystemLib.Ado.SystemParamValue pv = new COSystemLib.Ado.SystemParamValue();
                string bpmdatasource = pv.getParamValue("100801", "5");
                int bpmdataRoadFlow = COSystemLib.Base.PublicFuction.CNullToInt(pv.getParamValue("100801", "6"));
                if (bpmdataRoadFlow <= 0)
                {
                    bpmdataRoadFlow = 1580;
                }
                BPM.CnnData cData = new BPM.CnnData(bpmdatasource, COSystemLib.Base.PublicFuction.CNullToStr(Account), string.Empty, bpmdataRoadFlow);
                cn.Open(cData);
                //添加考虑到专家的情况,判断条件这里最好的方法，如果用到Group，就得增加相应的判定条件 
                for (int i = 0; i < list.Count; i++)
                {
                    PrideNex.Client.NSTaskEntity item = list[i];
                    int StepID = 0;
                    string suser = "";
                    // Same enrichment as in GetHistoryTaskList: StepID and Remark change only when
                    // the current account holds an open human step.
                    string StepName = GetCurrStepHandleName(item, cn, out suser, out StepID);
                    if (StepID > 0)
                    {
                        item.StepID = StepID;
                        item.Remark = suser;
                    }
                }
            }
            catch (Exception) { }
            finally
            {
                cn.Close();
            }

            return FomartTaskData(list);
        }

        /// <summary>
        /// 待办格式化数据
        /// </summary>
        /// <returns></returns>
        private List<V10IndexTaskResponse> FomartTaskData(PrideNex.Client.NSBPMTaskListCollection dt)
        {
            List<V10IndexTaskResponse> reponse = new List<V10IndexTaskResponse>();
            foreach (PrideNex.Client.NSBPMTaskListItem dr in dt)
            {
                // Pending tasks open the process form with both task and step IDs, and the owner's
                // department comes from the item's Extend data.
                reponse.Add(new V10IndexTaskResponse()
                {
                    TaskID = dr.TaskID,
                    StepID = dr.StepID,
                    Title = "["+ dr.ProcessName +"]"+ dr.Description,
                    URL = "/BPMSite/Forms/Process.aspx?tid=" + dr.TaskID + "&pid=" + dr.StepID,
                    ReceiveAt = dr.CreateAt.ToString("yyyy-MM-dd HH:mm:ss"),
                    OwnerUserName=dr.OwnerDisplayName, OwnerUserDepartmentName= dr.Extend.OwnterDepartmentName, 
                    StepName=dr.StepName, ProcessName=dr.ProcessName
                });
            }
            return reponse;
        }

        /// <summary>
        /// 已办格式化数据
        /// </summary>
        /// <returns></returns>
        private List<V10IndexTaskResponse> FomartTaskData(List<PrideNex.Client.NSTaskEntity> dt)
        {
            List<V10IndexTaskResponse> reponse = new List<V10IndexTaskResponse>();
            foreach (PrideNex.Client.NSTaskEntity dr in dt)
            {
                // Completed and started tasks open Read.aspx with only the task ID; StepName is
                // taken from Remark, which holds the step name only when GetCurrStepHandleName
                // found one.
                reponse.Add(new V10IndexTaskResponse()
                {
                    TaskID = dr.TaskID,
                    StepID = dr.StepID,
                    Title = "[" + dr.ProcessName + "]" + dr.Description,
                    URL = "/BPMSite/Forms/Read.aspx?tid=" + dr.TaskID,
                    ReceiveAt = dr.CreateAt.ToString("yyyy-MM-dd HH:mm:ss"),
                    OwnerUserName = dr.OwnerDisplayName,
                    OwnerUserDepartmentName = dr.OwnerDepartmentName,
                    StepName = dr.Remark,
                    ProcessName = dr.ProcessName
                });
            }
            return reponse;
        }

        /// <summary>
        /// 得到所有流程的流程名、当前步骤名称、当前步骤用户
        /// CurrUser:当前流程未处理的步骤用户
        /// 流程未结束时返回：当前步骤名称、处理人
        /// 流程已结束时返回：结束结点、结束意见
        /// </summary>
        /// <returns></returns>
        private string GetCurrStepHandleName(PrideNex.Client.NSTaskEntity t, BPM.Client.BPMConnection cn, out string StepName, out int StepID)
        {
            // These defaults are what callers get back when no matching step is found; StepID 0
            // makes callers skip the update.
            StepID = 0;
            StepName = "开始";
            string CurrUser = string.Empty;
            //增加通用的根据流程ID得到当前处理环节步骤信息
            BPM.Client.BPMStepCollection steps = BPM.Client.BPMTask.GetInProcessSteps(cn, t.TaskID);//正在处理步骤
            // A task with FinishAt equal to DateTime.MinValue returns an empty string with the
            // defaults untouched, so callers leave it unchanged.
            if (t.FinishAt == DateTime.MinValue)
            {
                //未结束流程不需要返回当前步骤以及当前步骤用户
                return "";
            }
            foreach (BPM.Client.BPMProcStep item in steps)
            {
                // Only unfinished human steps contribute a handler name or a step match.
                if (!item.IsHumanStep||(item.Finished))
                    continue;//用户可以是岗位，判断是否是执行完成，如果完成就不再做处理，避免已批多次
                //StepDisplayName： 已经批准等，后面会发生改变（退回） 
                string suser = string.IsNullOrEmpty(item.AgentDisplayName) ? string.IsNullOrEmpty(item.HandlerFullName) ? item.OwnerDisplayName : item.HandlerFullName : item.AgentDisplayName;
                // The display name prefers the agent, then the handler's full name, then the
                // owner. Appending only when "name," is not already present removes repeats: steps
                // for A, B, A build "A,B,".
                if (CurrUser.IndexOf(suser  + ",") == -1)
                    CurrUser = CurrUser + (string.IsNullOrEmpty(item.AgentDisplayName) ? string.IsNullOrEmpty(item.HandlerFullName) ? item.OwnerDisplayName : item.HandlerFullName : item.AgentDisplayName)   + ",";
                // A step whose agent or owner account equals SystemUsers.Account supplies the
                // reported StepID and display name; when several match, the last one in the
                // collection wins.
                if (COSystemLib.Base.PublicFuction.CNullToStr(item.AgentAccount).Equals(COSystemLib.Ado.SystemUsers.Account) || COSystemLib.Base.PublicFuction.CNullToStr(item.OwnerAccount).Equals(COSystemLib.Ado.SystemUsers.Account))
                {
                    StepID = item.StepID;
                    StepName = item.StepDisplayName;
                }
            }
            // Drops the trailing comma, so "A,B," becomes "A,B"; an empty list stays empty.
            if (CurrUser.Length > 0 && CurrUser.EndsWith(","))
            {
                CurrUser = CurrUser.Substring(0, CurrUser.Length - 1);
            }
            return CurrUser;
        }
        #endregion
    }
}
