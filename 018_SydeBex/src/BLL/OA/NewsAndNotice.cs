using System;
using System.Collections.Generic;
using System.Data;
using COSystemLib.Base;
using SydeBex.Entity.OA;
using HumanResourceLib.Recruitting;
using System.Data.SqlClient;
using AdministrationLib.Document;

namespace SydeBex.BLL.OA
{
    /// <summary>
    /// 新闻与公告
    /// </summary>
    public class NewsAndNotice
    {
        private long _userId;

        private string _kindId;
        public string KindId
        {
            get { return _kindId; }
            set { _kindId = value; }
        }

        public long UserId
        {
            get { return _userId; }
            set { _userId = value; }
        }      

        private long _newsId;
        public long NewsID { get => _newsId; set => _newsId = value; }

        private int _isUnReadOnly;
        public int IsUnReadOnly { get => _isUnReadOnly; set => _isUnReadOnly = value; }


        public List<NewsAndNoticeE> GetIndexList2()
        {
            Resource res = new Resource();
            DataTable dt = res.queryIndex();
            NSList<NewsAndNoticeE> list = new NSList<NewsAndNoticeE>(dt);
            if (IsUnReadOnly == 1)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    if (list[i].ReadCount > 0)
                    {
                        list.RemoveAt(i);
                        i--;
                    }
                }
            }

            return list;
        }
        /// <summary>
        /// 获取首页信息
        /// </summary>
        /// <returns></returns>
        public List<NewsAndNoticeE> GetIndexList()
        {
            Resource res = new Resource();
            DataTable dt = res.queryIndex();
            NSList<NewsAndNoticeE> list = new NSList<NewsAndNoticeE>(dt);

            DataTable dtKind = res.queryKind();
            NSList<NewsKindE> kindList = new NSList<NewsKindE>(dtKind);

            List<NewsAndNoticeE> ret = new List<NewsAndNoticeE>();
            for (int i = 0; i < kindList.Count; i++)
            {
                if (kindList[i].Layer != 1)
                {
                    continue;
                }
                string id = kindList[i].KindId;

                ret.Add(new NewsAndNoticeE() { Title = kindList[i].KindName, ID = -1, KindId = id });

                for (int j = 0; j < list.Count; j++)
                {
                    if (list[j].KindId.Substring(0, 4).Equals(id.Substring(0, 4)))
                    {
                        ret.Add(list[j]);
                    }
                }
            }

            return ret;
        }

        internal NSList<NewsAndNoticeE> GetKindList()
        {
            string condition = " and a.KindId='" + (KindId ?? string.Empty).Replace("'", "''") + "'";
            Resource res = new Resource();
            DataTable dt = res.query(condition);
            return new NSList<NewsAndNoticeE>(dt);
        }

        /// <summary>
        /// 获取个人最近公告数
        /// </summary>
        /// <returns></returns>
        public int GetRecentCount()
        {
            Resource res = new Resource();
            return res.GetNoReadCount();

        }

        /// <summary>
        /// 设置已读
        /// </summary>
        /// <returns></returns>
        public ReturnCode ReadNews()
        {
            ReturnCode ret = new ReturnCode();
            ret.Code = 100;
            Resource res = new Resource();

            DataTable dt = res.getResource(NewsID);

            if (dt != null && dt.Rows.Count > 0)
            {
                ReadLog readLog = new ReadLog();
                long id = readLog.add("WEB_Resource", dt.Rows[0]["ResourceID"].ToString());
                ret.Code = -2;
                ret.Summary = "设置已读失败!";
            }
            else
            {
                ret.Code = -1;
                ret.Summary = "获取信息失败!";

            }
            return ret;
        }

        /// <summary>
        /// 全部已读
        /// </summary>
        /// <returns></returns>
        public ReturnCode ReadAllNews()
        {
            return new AdministrationLib.News.Resource().ReadAll();
        }
        /// <summary>
        /// 获取图片新闻列表
        /// </summary>
        /// <returns></returns>
        public NSList<NewsAndNoticeE> GetHomePicNewsList()
        {
            Resource res = new Resource();
            DataTable dt = res.GetHomePicNews();
            return new NSList<NewsAndNoticeE>(dt);
        }

        /// <summary>
        /// 获取图片新闻列表
        /// </summary>
        /// <returns></returns>
        public NSList<NewsAndNoticeE> GetMobileHomePicNews()
        {
            Resource res = new Resource();
            DataTable dt = res.GetMobileHomePicNews();
            return new NSList<NewsAndNoticeE>(dt);
        }

        public List<ScrollNewsE> GetScollNews()
        {
            Resource res = new Resource();
            DataTable dt = res.GetScroll();
            return ConvertHelper<ScrollNewsE>.FillModel(dt);
        }
    }
}
