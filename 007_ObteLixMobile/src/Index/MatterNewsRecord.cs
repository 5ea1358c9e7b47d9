using System;
using System.Collections;
using System.Collections.Generic;
using COSystemLib.Base;
using System.Data;
using COSystemLib.Ado;
using AdministrationLib.Document;
using AdministrationLib.News;
using COSystemLib.Tools.DTO;
using HumanResourceLib.Recruitting;
using static ObteLix.Mobile.Common.Enums;
using HumanResourceLib.PersonnelDossier;

namespace ObteLix.Mobile.Index
{
    public class MatterNewsRecord : MatterRecord
    {
        public MatterNewsRecord()
            : base()
        {
            RecordType = EMatterRecordType.新闻公告;
        }

        private long _newsID;

        public long NewsID
        {
            get { return _newsID; }
            set { _newsID = value; }
        }


        public override void Read()
        {
            HumanResourceLib.Recruitting.Resource r = new HumanResourceLib.Recruitting.Resource();
            // Unread released notices still inside their display window. A LimitDay of 0 or null
            // is treated as 999999 days, which means no expiry.
            DataTable dt = r.query(" and A.IsRelease=1 and isnull(R.ReadCount,0)=0  And DateDiff(day,A.StartDate,getDate())<=(Case When IsNull(A.LimitDay,0) =0 Then 999999 Else A.LimitDay End)");//查询未读公告
            if (dt != null && dt.Rows.Count > 0)
            {
                UnReadCount = dt.Rows.Count;
                ReadLastItem(dt);
            }
            else
            {
                // With no unread notices, the most recently read one is shown instead, and
                // UnReadCount is not set.
                DataTable dtNew = r.query(1, "", " R.ReadDate desc,A.StartDate Desc");//查询最后一条已读公告
                if (dtNew != null && dtNew.Rows.Count > 0)
                {
                    ReadLastItem(dtNew);
                }
            }
        }

        public override void ReadCount()
        {
            HumanResourceLib.Recruitting.Resource r = new HumanResourceLib.Recruitting.Resource();
            // Uses the same filter as Read so that the count agrees with the list.
            UnReadCount = r.GetUnReadNews(" and A.IsRelease=1 and isnull(R.ReadCount,0)=0  And DateDiff(day,A.StartDate,getDate())<=(Case When IsNull(A.LimitDay,0) =0 Then 999999 Else A.LimitDay End)");//查询未读公告
        }


        /// <summary>
        /// Reuses ReadItem, which writes LastRecord on each row. After the loop, LastRecord
        /// therefore holds the last row.
        /// </summary>
        public List<RecordEntity> ReadRecord(DataTable dt)
        {
            //清空记录集合
            RecordList = new List<RecordEntity>();
            for (int i = 0, l = dt.Rows.Count; i < l; i++)
            {
                ReadItem(dt.Rows[i]);
                RecordList.Add(LastRecord);
            }
            return RecordList;
        }
        private void ReadLastItem(DataTable dt)
        {
            HumanResourceLib.Recruitting.Resource r = new HumanResourceLib.Recruitting.Resource();
            // The full notice is loaded again by ID, because the list query may lack the columns
            // ReadItem needs.
            string resourceId = PublicFuction.CNullToStr(dt.Rows[0]["ID"]);
            DataTable dtRes = r.geResource(resourceId);
            if (dtRes != null && dtRes.Rows.Count > 0)
            {
                ReadItem(dtRes.Rows[0]);
            }
        }
        private void ReadItem(DataRow dr)
        {
            DateTime PublicDate = PublicFuction.CNullToDate(dr["PublicDate"]);
            string Title = PublicFuction.CNullToStr(dr["Title"]);
            string UserName = PublicFuction.CNullToStr(dr["CreateUserName"]);
            long ID = PublicFuction.CNullToInt64(dr["ID"]);
            //添加摘要为了客户端搜索时使用
            string strSource = dr.Table.Columns.Contains("Summary")? dr["Summary"].ToString() : string.Empty;

            RecordEntity record = new RecordEntity(ID, Title, strSource, UserName, PublicDate);
            record.IsRead = dr.Table.Columns.Contains("IsRead") ? PublicFuction.CNullToInt(dr["IsRead"]) : 0;
            record.IsUseUrl = PublicFuction.CNullToInt(dr["IsUseUrl"]);
            record.URL = PublicFuction.CNullToStr(dr["URL"]);
            long ImgFileID = PublicFuction.CNullToInt64(dr["ImgFileID"]);
            record.Hits = PublicFuction.CNullToInt(dr["Hits"]);
            record.TopPoint = PublicFuction.CNullToInt(dr["TopPoint"]);
            SystemFile f = new SystemFile();
            DataTable dtFile = f.QueryFile(ImgFileID);
            // The image ID is reset to 0 when no file row exists, so clients never get a dangling
            // file ID.
            if (dtFile.Rows.Count == 0) ImgFileID = 0;
            record.PicFileID = ImgFileID;
            LastRecord = record;
        }

        /// <summary>
        /// 全部标记为已读
        /// </summary>
        /// <returns></returns>
        public ReturnCode SetAllNewsRead()
        {
            AdministrationLib.News.Resource n = new AdministrationLib.News.Resource();
            return n.ReadAll();
        }
        /// <summary>
        /// 设置通知为已读
        /// </summary>
        /// <returns></returns>
        public ReturnCode SetReadNews()
        {
            ReturnCode rc = new ReturnCode();
            rc.Code = 100;
            AdministrationLib.News.Resource n = new AdministrationLib.News.Resource();
            DataTable dt = n.getResource(this.NewsID);
            if (dt != null && dt.Rows.Count > 0)
            {
                ReadLog log = new ReadLog();
                // The read log is added, but the returned code is still -2 with a failure message;
                // only a missing notice gives -1.
                long l = log.add("WEB_Resource", dt.Rows[0]["ResourceID"].ToString());  //添加已阅
                rc.Code = -2;
                rc.Summary = "设置已读失败!";
            }
            else
            {
                rc.Code = -1;
                rc.Summary = "获取信息失败!";
            }
            return rc;
        }

        /// <summary>
        /// 获得通知分类
        /// </summary>
        /// <returns></returns>
        public NSList<MatterNewsKindE> GetKindList()
        {
            Hashtable h = new Hashtable();
            //仅在APP显示
            h.Add("@IsAppShow", 1);
            ResourceKind nr = new ResourceKind();
            DataTable dt = nr.QueryKind(h);
            return new NSList<MatterNewsKindE>(dt);
        }
        /// <summary>
        /// 查找新闻
        /// </summary>
        /// <param name="PageSize"></param>
        /// <param name="CurrentPage"></param>
        /// <param name="Keyword"></param>
        /// <param name="isRead">0为未读，1/2为已读</param>
        /// <returns></returns>
        public List<RecordEntity> GetNewsList(int PageSize, int CurrentPage, string Keyword, int isRead)
        {
            //每页显示数目不能小于0

            PageSize = PageSize > 0 ? PageSize : 10;
            //页码
            CurrentPage--;
            CurrentPage = CurrentPage < 0 ? 0 : CurrentPage;
            //查询参数
            Hashtable h = new Hashtable();

            // The Keyword parameter is used as the category ID filter, not as search text.
            if (!string.IsNullOrEmpty(Keyword))
            {
                h.Add("@KindID", Keyword);
            }
            // Only 0 filters to unread notices; 1, 2 or any other value applies no read filter.
            if (isRead == 0)
            {
                h.Add("@IsRead", isRead);//未读
            }

            h.Add("@PageSize", PageSize);      //列数
            h.Add("@Page", CurrentPage);              //页码
            //数据查询
            AdministrationLib.News.Resource r = new AdministrationLib.News.Resource();
            DataTable dt = r.Query(h);
            //记录数
            int count = 0;
            //是否有数据
            if (dt.Rows.Count > 0)
            {
                //记录数
                count = PublicFuction.CNullToInt(dt.Rows[0]["ObteLix_Count"]);
            }
            //读取数据
            return ReadRecord(dt);
        }

    }
}
