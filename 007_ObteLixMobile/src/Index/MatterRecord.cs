/*
 * Base type for the index's pending-matter records. The static Create maps each EMatterRecordType
 * to its subclass. Subclasses override Read, ReadCount and ReadList to fill the shared LastRecord,
 * RecordList, UnReadCount and _recordCount; the base versions do nothing.
 */
using System;
using System.Collections.Generic;
using ObteLix.Mobile.Common;

namespace ObteLix.Mobile.Index
{
    /// <summary>
    /// 待办记录
    /// </summary>
    public class MatterRecord
    {
        /// <summary>
        /// Protected so subclasses can store the total match count of a list query; callers read it
        /// only through RecordCount.
        /// </summary>
        protected int _recordCount = 0;

        public MatterRecord() { }
        /// <summary>
        /// English aliases resolve to the same case as their Chinese member, since they share
        /// values: MyQCheck is 6 and yields MatterMyQualityCheck. Every named value has a case.
        /// </summary>
        public static MatterRecord Create(Enums.EMatterRecordType recordType)
        {
            MatterRecord result = null;
            switch (recordType)
            {
               

                case Enums.EMatterRecordType.待办流程:
                    result = new MatterMyWorkRecord();
                    break;
                case Enums.EMatterRecordType.工作提醒:
                    result = new MatterMessageRecord();
                    break;
                case Enums.EMatterRecordType.内部邮件:
                    result = new MatterEmailRecord();
                    break;
                case Enums.EMatterRecordType.新闻公告:
                    result = new MatterNewsRecord();
                    break;
                case Enums.EMatterRecordType.周计划总结:
                    result = new MatterWeekPlanRecord();
                    break;

                case Enums.EMatterRecordType.我的收文:
                    result = new MatterDocumentRecord();
                    break;
                case Enums.EMatterRecordType.待办检查:
                    result = new MatterMyQualityCheck();
                    break;
                case Enums.EMatterRecordType.待办识别和整改:
                    result = new MatterMyQualityRevise();
                    break;
                case Enums.EMatterRecordType.待办复核:
                    result = new MatterMyQualityReview();
                    break;
                case Enums.EMatterRecordType.待办核查:
                    result = new MatterMyQualityRecordCheck();
                    break;
                case Enums.EMatterRecordType.待办任务:
                    result = new MatterMyQualityTask();
                    break;
                case Enums.EMatterRecordType.共享任务:
                    result = new MatterMyShareWorkRecord();
                    break;
                case Enums.EMatterRecordType.待处理工单:
                    result = new MatterServicesToMe();
                    break;
                case Enums.EMatterRecordType.待督导审计:
                    result = new MatterMobileAuditToMe();
                    break;
                case Enums.EMatterRecordType.经办流程:
                    result = new MatterMyDealWork();
                    break;
                case Enums.EMatterRecordType.智能工单:
                    result = new MatterSmartServicesToMe();
                    break;
                case Enums.EMatterRecordType.品质管理:
                    result = new MatterMyQualityCheckV10();
                    break;

             

                default:
                    break;
            }

            // Only an integer cast to the enum that matches no case, such as
            // (EMatterRecordType)15, reaches this throw.
            if (result == null)
            {
                throw new Exception("创建对象失败,参数错误!");
            }
            return result;
        }

        private Enums.EMatterRecordType recordType;

        public Enums.EMatterRecordType RecordType
        {
            get { return recordType; }
            set { recordType = value; }
        }

        public string RecordTypeName
        {
            get
            {
                // Enum.ToString returns one of the names when several share a value, with no
                // guaranteed choice. For 0 it may be 待办流程, MyWorkRecord or MyTask.
                return RecordType.ToString();
            }
        }

        public int RecordCount
        {
            get { return this._recordCount; }
            
        }

        private RecordEntity lastRecord = null;

        public RecordEntity LastRecord
        {
            get { return lastRecord; }
            set { lastRecord = value; }
        }

        private List<RecordEntity> recordList;

        /// <summary>
        /// Stays null until a subclass assigns it, as ReadList does at its start.
        /// </summary>
        public List<RecordEntity> RecordList
        {
            get { return recordList; }
            set { recordList = value; }
        }

        /// <summary>
        /// 读取最新消息
        /// </summary>
        public virtual void Read()
        {

        }
        /// <summary>
        /// 读取个数
        /// </summary>
        public virtual void ReadCount()
        {

        }

        /// <summary>
        /// 读取列表Keyword过滤条件
        /// </summary>
        /// <param name="Keyword"></param>
        public virtual void ReadList(string Keyword)
        {

        }

        private string typeFlag;

        public string TypeFlag
        {
            get { return typeFlag; }
            set { typeFlag = value; }
        }


        /// <summary>
        /// UnReadCount is the unread total; it is separate from RecordCount, which holds the total
        /// matches of the last list query.
        /// </summary>
        int unReadCount = 0;

        public int UnReadCount
        {
            get { return unReadCount; }
            set { unReadCount = value; }
        }



        string historyWebUrl;

        public string HistoryWebUrl
        {
            get { return historyWebUrl; }
            set { historyWebUrl = value; }
        }


    }
}
