/*
 * Records one read of a market analysis article: which article by AnalyID, which user, the client
 * IP as text, and when. CreateDate is the local time at construction unless it is overwritten. The
 * class is a plain serializable property holder with no logic.
 */
using System;

namespace Zalbevo.Model
{
    /// <summary>
    /// 实体类 MarketAnalysisReadLogInfo 。(属性说明自动提取数据库字段的描述信息)
    /// </summary>
    [Serializable]
    public class MarketAnalysisReadLogInfo
    {
        public MarketAnalysisReadLogInfo()
        { }
        #region Model
        private int _id=0;
        private int _analyid=0;
        /// <summary>
        /// UserID and ClientIP are independent, so an instance can carry an IP while UserID is left
        /// at its default 0.
        /// </summary>
        private int _userid=0;
        private string _clientip="";
        private DateTime _createdate=DateTime.Now;
        /// <summary>
        /// 表记录唯一标识
        /// </summary>
        public int ID
        {
            set{ _id=value;}
            get{return _id;}
        }
        /// <summary>
        /// 市场分析ID
        /// </summary>
        public int AnalyID
        {
            set{ _analyid=value;}
            get{return _analyid;}
        }
        /// <summary>
        /// 阅读用户的编号
        /// </summary>
        public int UserID
        {
            set{ _userid=value;}
            get{return _userid;}
        }
        /// <summary>
        /// 阅读用户的IP
        /// </summary>
        public string ClientIP
        {
            set{ _clientip=value;}
            get{return _clientip;}
        }
        /// <summary>
        /// 阅读时间
        /// </summary>
        public DateTime CreateDate
        {
            set{ _createdate=value;}
            get{return _createdate;}
        }
        #endregion Model

    }
}
