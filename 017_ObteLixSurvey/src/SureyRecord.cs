/*
 * Reads survey results into a list of SurveyEntity objects and turns an entity's effective start
 * date into a short relative label for display. Read creates a SurveyResult, calls Query with a
 * Hashtable, and wraps the returned DataTable in an NSList. The entity's display property copies
 * EffectiveDateBegin into the inherited CreateDateTime and then compares it with the current date.
 */
using System;
using System.Data;
using COSystemLib.Base;
using System.Collections;

namespace ObteLix.Survey
{
    /// <summary>
    /// 提供调查记录查询的功能
    /// </summary>
    public class SureyRecord
    {
        /// <summary>
        /// 初始化SureyRecord类进行实例化的工作
        /// </summary>
        public SureyRecord()
        {
        }

        /// <summary>
        /// 查询调查结果，生成调查记录列表
        /// </summary>
        public NSList<SurveyEntity> Read()
        {
            SurveyResult s = new SurveyResult();
            // The Hashtable gets no entries before it is passed to Query.
            System.Collections.Hashtable ht = new Hashtable();
            DataTable dt = s.Query(ht);
            // The NSList constructor turns the DataTable's rows into SurveyEntity items.
            return new NSList<SurveyEntity>(dt);
        }
    }

    /// <summary>
    /// One survey record. Each property only reads and writes its own private field. CreateDateTime
    /// is inherited from NSEntityBase.
    /// </summary>
    public class SurveyEntity : NSEntityBase
    {
        private string _SurveyName;
        private DateTime _EffectiveDateBegin;
        private DateTime _EffectiveDateEnd;
        private string _UserName;
        private DateTime _StartTime;
        private DateTime _LastTime;
        private long _SubjectID;

        /// <summary>
        /// 获取或设置任务名
        /// </summary>
        public string SurveyName
        {
            get { return _SurveyName; }
            set { _SurveyName = value; }
        }
        /// <summary>
        /// 获取或设置调查开始时间
        /// </summary>
        public DateTime EffectiveDateBegin
        {
            get { return _EffectiveDateBegin; }
            set { _EffectiveDateBegin = value; }
        }
        /// <summary>
        /// 获取或设置调查结束时间
        /// </summary>
        public DateTime EffectiveDateEnd
        {
            get { return _EffectiveDateEnd; }
            set { _EffectiveDateEnd = value; }
        }
        /// <summary>
        /// 获取或设置患者的编号或名字
        /// </summary>
        public string UserName
        {
            get { return _UserName; }
            set { _UserName = value; }
        }
        /// <summary>
        /// 获取或设置填写调查的开始时间
        /// </summary>
        public DateTime StartTime
        {
            get { return _StartTime; }
            set { _StartTime = value; }
        }
        /// <summary>
        /// 最后一次答卷时时间
        /// </summary>
        public DateTime LastTime
        {
            get { return _LastTime; }
            set { _LastTime = value; }
        }
        /// <summary>
        /// 对象的ID
        /// </summary>
        public long SubjectID
        {
            get { return _SubjectID; }
            set { _SubjectID = value; }
        }
        /// <summary>
        /// 获取显示到界面的字符串
        /// </summary>
        public string CreateDateTimeDisplayStr
        {
            get
            {
                // Every read of this property overwrites the inherited CreateDateTime with
                // EffectiveDateBegin, so reading it changes that base value.
                this.CreateDateTime = EffectiveDateBegin;
                // For a time on today's date, a label for the part of the day goes before the
                // time. Hours 0 to 11 keep the morning label.
                if (CreateDateTime.Date == DateTime.Now.Date)
                {
                    int hour = CreateDateTime.Hour;
                    string d = "早上";
                    // For example, 14:30 today gives the afternoon label followed by 14:30, and
                    // 20:05 gives the evening label followed by 20:05.
                    if (hour >= 12 && hour < 18)
                    {
                        d = "下午 ";
                    }
                    else
                        if (hour >= 18 && hour < 24)
                        {
                            d = "晚上";
                        }
                    return d + CreateDateTime.ToString("HH:mm");
                }
                //如果是昨天的情况
                if (CreateDateTime.AddDays(1).Date == DateTime.Now.Date)
                {
                    return "昨天 " + CreateDateTime.ToString("HH:mm");
                }
                //如果是前天的情况
                if (CreateDateTime.AddDays(2).Date == DateTime.Now.Date)
                {
                    return "前天 " + CreateDateTime.ToString("HH:mm");
                }
                //其他
                return CreateDateTime.ToString("MM月dd日");
            }
        }
    }
}
