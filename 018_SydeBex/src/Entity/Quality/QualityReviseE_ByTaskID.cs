/*
 * Holds a smaller set of inspection detail fields than QualityReviseE, adding the check plan
 * window, a text form of the rectified flag and a list of attachments, together with FileE, a
 * small attachment record of id, file name and URL. Every property is a plain get/set over a
 * private field with no checks or derived values, so unset fields read 0, null or
 * DateTime.MinValue.
 */
using System;
using System.Collections.Generic;

namespace SydeBex.Entity.Quality
{
    /// <summary>
    /// Shares many property names with QualityReviseE, but it is not derived from that class and
    /// nothing here copies between the two.
    /// </summary>
    public class QualityReviseE_ByTaskID
    {
        private long _id;

        /// <summary>
        /// 任务检查订单详情表标识
        /// </summary>
        public long ID
        {
            get { return _id; }
            set { _id = value; }
        }

        private long _qualitytaskid;

        /// <summary>
        /// 任务检查订单标识
        /// </summary>
        public long QualityTaskID
        {
            get { return _qualitytaskid; }
            set { _qualitytaskid = value; }
        }

        private string _schduleRule;

        /// <summary>
        /// 日计划/周计划
        /// </summary>
        public string SchduleRule
        {
            get { return _schduleRule; }
            set { _schduleRule = value; }
        }

        private long _checkcontentid;

        /// <summary>
        /// 实出计划配置标识
        /// </summary>
        public long CheckContentID
        {
            get { return _checkcontentid; }
            set { _checkcontentid = value; }
        }

        private string _checkcontent;

        /// <summary>
        /// 检查内容名称
        /// </summary>
        public string CheckContent
        {
            get { return _checkcontent; }
            set { _checkcontent = value; }
        }

        private long _plan;

        /// <summary>
        /// 检查计划订单
        /// </summary>
        public long PlanID
        {
            get { return _plan; }
            set { _plan = value; }
        }

        private long _pointid;

        /// <summary>
        /// 缺陷画面点标识
        /// </summary>
        public long PointID
        {
            get { return _pointid; }
            set { _pointid = value; }
        }

        private string _pointName;

        /// <summary>
        /// 缺陷点名称
        /// </summary>
        public string PointName
        {
            get { return _pointName; }
            set { _pointName = value; }
        }

        private long _itemId;

        /// <summary>
        /// 实操数据项标识
        /// </summary>
        public long ItemID
        {
            get { return _itemId; }
            set { _itemId = value; }
        }

        private int _isPass;

        /// <summary>
        /// 合格情况
        /// </summary>
        public int IsPass
        {
            get { return _isPass; }
            set { _isPass = value; }
        }

        private DateTime _reviseLimit;

        /// <summary>
        /// 限期整改时间
        /// </summary>
        public DateTime ReviseLimit
        {
            get { return _reviseLimit; }
            set { _reviseLimit = value; }
        }

        private int _reviseType;

        /// <summary>
        /// 整改措施
        /// </summary>
        public int ReviseType
        {
            get { return _reviseType; }
            set { _reviseType = value; }
        }

        private decimal _checkscore;

        /// <summary>
        /// 检查扣分
        /// </summary>
        public decimal CheckScore
        {
            get { return _checkscore; }
            set { _checkscore = value; }
        }

        private string _checkremark;

        /// <summary>
        /// 检查备注
        /// </summary>
        public string CheckRemark
        {
            get { return _checkremark; }
            set { _checkremark = value; }
        }

        /// <summary>
        /// One attachment id, kept apart from FileList; this class does not keep them consistent.
        /// </summary>
        private long _fileid;

        /// <summary>
        /// 检查照片附件
        /// </summary>
        public long FileID
        {
            get { return _fileid; }
            set { _fileid = value; }
        }

        /// <summary>
        /// IsImprove and ReviseStateStr are set separately; changing the int does not update the
        /// text.
        /// </summary>
        private int _isImprove;

        /// <summary>
        /// 是否已整改
        /// </summary>
        public int IsImprove
        {
            get { return _isImprove; }
            set { _isImprove = value; }
        }

        private string _reviseStateStr;

        /// <summary>
        /// 是否已整改文字
        /// </summary>
        public string ReviseStateStr
        {
            get { return _reviseStateStr; }
            set { _reviseStateStr = value; }
        }

        /// <summary>
        /// CheckStart and CheckEnd are stored as given; nothing checks that the start comes before
        /// the end.
        /// </summary>
        private DateTime _checkStart;

        /// <summary>
        /// 检查计划时间-开始
        /// </summary>
        public DateTime CheckStart
        {
            get { return _checkStart; }
            set { _checkStart = value; }
        }

        private DateTime _checkEnd;

        /// <summary>
        /// 检查计划时间-截止
        /// </summary>
        public DateTime CheckEnd
        {
            get { return _checkEnd; }
            set { _checkEnd = value; }
        }

        /// <summary>
        /// Null until assigned; the getter returns the stored list itself, so caller changes to its
        /// items show up here.
        /// </summary>
        private List<FileE> _fileList;
        /// <summary>
        /// 附件
        /// </summary>
        public List<FileE> FileList
        {
            get { return _fileList; }
            set { _fileList = value; }
        }

        /// <summary>
        /// Stored as given, not computed from ReviseLimit, so it may be negative or out of step
        /// with that date.
        /// </summary>
        private int _dayLt;
        /// <summary>
        /// 整改剩余时间
        /// </summary>
        public int DeadlineDays
        {
            get { return _dayLt; }
            set { _dayLt = value; }
        }

    }

    /// <summary>
    /// Plain attachment record used by FileList; id, file name and URL are independent and
    /// unchecked.
    /// </summary>
    public class FileE
    {
        private long _fileID;
        /// <summary>
        /// 附件ID
        /// </summary>
        public long ID
        {
            get { return _fileID; }
            set { _fileID = value; }
        }

        private string _fileName;
        /// <summary>
        /// 附件文件名
        /// </summary>
        public string FileName
        {
            get { return _fileName; }
            set { _fileName = value; }
        }

        private string _url;
        /// <summary>
        /// 附件URL
        /// </summary>
        public string URL
        {
            // Stored as a plain string; no URL format is checked.
            get { return _url; }
            set { _url = value; }
        }

    }
}
