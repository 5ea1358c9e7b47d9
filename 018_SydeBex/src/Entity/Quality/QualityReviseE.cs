/*
 * Holds one inspection detail row across its whole life: what was checked and where, the check
 * outcome and deduction, who must rectify it and by when, the rectification analysis, and the
 * later review. Each property is a plain get/set over one private field, with no validation,
 * computation or cross-field rule, so keeping the stages consistent is left to whoever fills the
 * object. Unset ids, counts and flags read 0, strings and the two lists read null, and DateTime
 * fields read DateTime.MinValue. Several facts come in parallel sets, such as a file id and a
 * count for each of the check, rectification and review photos.
 */
using System;
using System.Collections.Generic;

namespace SydeBex.Entity.Quality
{
    /// <summary>
    /// No constructor is declared, so the default one leaves ItemProblemList and ItemSolutionList
    /// null; code that adds items must assign a list first.
    /// </summary>
    public class QualityReviseE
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

        /// <summary>
        /// Free text; nothing here limits it to the plan kinds named in its summary.
        /// </summary>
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

        /// <summary>
        /// The field _plan is the only storage behind PlanID despite the differing name.
        /// </summary>
        private long _plan;

        /// <summary>
        /// 检查计划订单
        /// </summary>
        public long PlanID
        {
            get { return _plan; }
            set { _plan = value; }
        }

        /// <summary>
        /// Ids and their display names are separate fields here (point, item, check user,
        /// rectifying user, reviewing user); setting an id leaves the matching name as it was.
        /// </summary>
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

        private string _itemName;

        /// <summary>
        /// 检查数据项
        /// </summary>
        public string ItemName
        {
            get { return _itemName; }
            set { _itemName = value; }
        }

        /// <summary>
        /// Kept apart from FileID further down; this class does not keep the two in step.
        /// </summary>
        private long _itemfileid;

        /// <summary>
        /// 实操检查数据项附件
        /// </summary>
        public long ItemFileID
        {
            get { return _itemfileid; }
            set { _itemfileid = value; }
        }


        /// <summary>
        /// An int flag like IsRevise, ReviseStatus, ReviewStatus, IsDelay and IsReviewPass; all
        /// take any integer and none is derived from another.
        /// </summary>
        private int _isPass;

        /// <summary>
        /// 合格情况
        /// </summary>
        public int IsPass
        {
            get { return _isPass; }
            set { _isPass = value; }
        }

        /// <summary>
        /// Decimal keeps fractional deductions exact, so adding 0.5 and 0.25 gives exactly 0.75,
        /// where a double could drift.
        /// </summary>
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
        /// Not tied to ReviseStatus or IsReviewPass; setting this flag changes no other field.
        /// </summary>
        private int _isRevise;

        /// <summary>
        /// 是否已整改
        /// </summary>
        public int IsRevise
        {
            get { return _isRevise; }
            set { _isRevise = value; }
        }

        private string _reviewResult;

        /// <summary>
        /// 整改验证结果
        /// </summary>
        public string ReviewResult
        {
            get { return _reviewResult; }
            set { _reviewResult = value; }
        }

        /// <summary>
        /// DateTime cannot be null, so an unset deadline reads DateTime.MinValue; code testing for
        /// no deadline must compare against that value.
        /// </summary>
        private DateTime _reviseLimit;

        /// <summary>
        /// 限期整改时间
        /// </summary>
        public DateTime ReviseLimit
        {
            get { return _reviseLimit; }
            set { _reviseLimit = value; }
        }

        /// <summary>
        /// An int separate from ReviseActionMode; the two are stored independently.
        /// </summary>
        private int _reviseType;

        /// <summary>
        /// 整改措施
        /// </summary>
        public int ReviseType
        {
            get { return _reviseType; }
            set { _reviseType = value; }
        }

        private long _reviseUserID;

        /// <summary>
        /// 整改人
        /// </summary>
        public long ReviseUserID
        {
            get { return _reviseUserID; }
            set { _reviseUserID = value; }
        }

        private string _reviseUserName;

        /// <summary>
        /// 整改人名称
        /// </summary>
        public string ReviseUserName
        {
            get { return _reviseUserName; }
            set { _reviseUserName = value; }
        }

        private long _reviewUserID;

        /// <summary>
        /// 验证人
        /// </summary>
        public long ReviewUserID
        {
            get { return _reviewUserID; }
            set { _reviewUserID = value; }
        }

        private string _reviewUserName;

        /// <summary>
        /// 验证人名称
        /// </summary>
        public string ReviewUserName
        {
            get { return _reviewUserName; }
            set { _reviewUserName = value; }
        }

        /// <summary>
        /// ReviseStatus and ReviewStatus are independent ints; filling the matching date fields
        /// does not set them.
        /// </summary>
        private int _reviseStatus;

        /// <summary>
        /// 是否填写整改分析表
        /// </summary>
        public int ReviseStatus
        {
            get { return _reviseStatus; }
            set { _reviseStatus = value; }
        }

        private int _reviewStatus;

        /// <summary>
        /// 是否填写整改情况
        /// </summary>
        public int ReviewStatus
        {
            get { return _reviewStatus; }
            set { _reviewStatus = value; }
        }

        /// <summary>
        /// ReviseReason and ReviseAction are free text with no length or format check, and read
        /// null until assigned.
        /// </summary>
        private string _reviseReason;

        /// <summary>
        /// 缺陷原因
        /// </summary>
        public string ReviseReason
        {
            get { return _reviseReason; }
            set { _reviseReason = value; }
        }

        private string _reviseAction;

        /// <summary>
        /// 改进措施
        /// </summary>
        public string ReviseAction
        {
            get { return _reviseAction; }
            set { _reviseAction = value; }
        }

        /// <summary>
        /// ImproveDate, ReviseBeginDate, ReviewBeginDate, ReviseDate and ReviewDate are stored as
        /// given; no order between them is enforced, so an end date may be set earlier than its
        /// begin date.
        /// </summary>
        private DateTime _improveDate;

        /// <summary>
        /// 整改分析表文件的生成时间
        /// </summary>
        public DateTime ImproveDate
        {
            get { return _improveDate; }
            set { _improveDate = value; }
        }

        private DateTime _reviseBeginDate;

        /// <summary>
        /// 整改分析表的来文时间
        /// </summary>
        public DateTime ReviseBeginDate
        {
            get { return _reviseBeginDate; }
            set { _reviseBeginDate = value; }
        }

        private DateTime _reviewBeginDate;

        /// <summary>
        /// 整改情况的来文时间
        /// </summary>
        public DateTime ReviewBeginDate
        {
            get { return _reviewBeginDate; }
            set { _reviewBeginDate = value; }
        }

        private DateTime _reviseDate;

        /// <summary>
        /// 整改分析表填写时间(流程结束)
        /// </summary>
        public DateTime ReviseDate
        {
            get { return _reviseDate; }
            set { _reviseDate = value; }
        }

        private DateTime _reviewDate;

        /// <summary>
        /// 整改情况填写时间（流程结束）
        /// </summary>
        public DateTime ReviewDate
        {
            get { return _reviewDate; }
            set { _reviewDate = value; }
        }

        private long _checkUserID;

        /// <summary>
        /// 检查人标识
        /// </summary>
        public long CheckUserID
        {
            get { return _checkUserID; }
            set { _checkUserID = value; }
        }

        private string _checkUserName;
        /// <summary>
        /// 检查人姓名
        /// </summary>
        public string CheckUserName
        {
            get { return _checkUserName; }
            set { _checkUserName = value; }
        }

        private DateTime _checkDate;
        /// <summary>
        /// 检查日期
        /// </summary>
        public DateTime CheckDate
        {
            get { return _checkDate; }
            set { _checkDate = value; }
        }

        /// <summary>
        /// A single string held alongside the typed ItemSolutionList; neither is built from the
        /// other.
        /// </summary>
        private string _planSolutionList;
        /// <summary>
        /// 计划解决方案
        /// </summary>
        public string PlanSolutionList
        {
            get { return _planSolutionList; }
            set { _planSolutionList = value; }
        }

        /// <summary>
        /// Likewise a plain string beside ItemProblemList, with no link between them.
        /// </summary>
        private string _planProblemList;
        /// <summary>
        /// 计划原因分析
        /// </summary>
        public string PlanProblemList
        {
            get { return _planProblemList; }
            set { _planProblemList = value; }
        }

        private string _itemCode;
        /// <summary>
        /// 检查数据项编码
        /// </summary>
        public string ItemCode
        {
            get { return _itemCode; }
            set { _itemCode = value; }
        }

        /// <summary>
        /// FileID, ReviseFileID and ReviewFileID each hold one photo id for the check,
        /// rectification and review steps; 0 when not assigned.
        /// </summary>
        private long _fileID;
        /// <summary>
        /// 检查照片ID
        /// </summary>
        public long FileID
        {
            get { return _fileID; }
            set { _fileID = value; }
        }
        /// <summary>
        /// 整改照片ID
        /// </summary>
        private long _reviseFileID;

        /// <summary>
        /// Exposes _reviseFileID for the rectification photo, matching FileID for the check step
        /// and ReviewFileID for the review step.
        /// </summary>
        public long ReviseFileID
        {
            get { return _reviseFileID; }
            set { _reviseFileID = value; }
        }

        private long _reviewFileID;
        /// <summary>
        /// 验证照片ID
        /// </summary>
        public long ReviewFileID
        {
            get { return _reviewFileID; }
            set { _reviewFileID = value; }
        }


        /// <summary>
        /// The three counts are stored values, not computed from any file list, so they can differ
        /// from what is actually attached.
        /// </summary>
        private long _fileCount;
        /// <summary>
        /// 检查照片数量
        /// </summary>
        public long FileCount
        {
            get { return _fileCount; }
            set { _fileCount = value; }
        }

        private long _reviseFileCount;
        /// <summary>
        /// 整改照片数量
        /// </summary>
        public long ReviseFileCount
        {
            get { return _reviseFileCount; }
            set { _reviseFileCount = value; }
        }

        private long _reviewFileCount;
        /// <summary>
        /// 验证照片数量
        /// </summary>
        public long ReviewFileCount
        {
            get { return _reviewFileCount; }
            set { _reviewFileCount = value; }
        }

        private int _isDelay;
        /// <summary>
        /// 是否提示延期
        /// </summary>
        public int IsDelay
        {
            get { return _isDelay; }
            set { _isDelay = value; }
        }

        /// <summary>
        /// PrecinctID, HouseName and AddrStr are separate; setting the id does not fill the name or
        /// address text.
        /// </summary>
        private long _precinctID;
        /// <summary>
        /// 区域ID
        /// </summary>
        public long PrecinctID
        {
            get { return _precinctID; }
            set { _precinctID = value; }
        }

        private string _houseName;
        /// <summary>
        /// 房屋名称
        /// </summary>
        public string HouseName
        {
            get { return _houseName; }
            set { _houseName = value; }
        }

        /// <summary>
        /// The getter hands back the stored list itself, so callers that add or remove items change
        /// this object's contents; the setter stores the reference without copying.
        /// </summary>
        private List<PlanDetailProblemListE> _itemProblemList;
        /// <summary>
        /// 原因分析详情
        /// </summary>
        public List<PlanDetailProblemListE> ItemProblemList
        {
            get { return _itemProblemList; }
            set { _itemProblemList = value; }
        }

        private List<PlanDetailSolutionItemE> _itemSolutionList;
        /// <summary>
        /// 解决措施详情
        /// </summary>
        public List<PlanDetailSolutionItemE> ItemSolutionList
        {
            get { return _itemSolutionList; }
            set { _itemSolutionList = value; }
        }

        private string _addrStr;
        /// <summary>
        /// 地点描述
        /// </summary>
        public string AddrStr
        {
            get { return _addrStr; }
            set { _addrStr = value; }
        }

        /// <summary>
        /// Same name and type as IsReviewPass on QualityReviewE_Save; nothing in this class copies
        /// the value between the two.
        /// </summary>
        private int _isReviewPass;
        /// <summary>
        /// 是否验证已通过已关闭
        /// </summary>
        public int IsReviewPass
        {
            get { return _isReviewPass; }
            set { _isReviewPass = value; }
        }

        /// <summary>
        /// Stored apart from ReviseAction and PlanSolutionList; none is filled from the others.
        /// </summary>
        private string _reviseSolution;
        /// <summary>
        /// 改进建议（解决方案）
        /// </summary>
        public string ReviseSolution
        {
            get { return _reviseSolution; }
            set { _reviseSolution = value; }
        }

        /// <summary>
        /// Revise2ndReason, ReviseReason1 and Revise2ndReason1 are independent strings, each null
        /// until assigned.
        /// </summary>
        private string _revise2ndReason;
        /// <summary>
        /// 二级原因
        /// </summary>
        public string Revise2ndReason
        {
            get { return _revise2ndReason; }
            set { _revise2ndReason = value; }
        }

        private string _reviseReason1;
        /// <summary>
        /// 整改缺陷
        /// </summary>
        public string ReviseReason1
        {
            get { return _reviseReason1; }
            set { _reviseReason1 = value; }
        }

        private string _revise2ndReason1;
        /// <summary>
        /// 二级原因1
        /// </summary>
        public string Revise2ndReason1
        {
            get { return _revise2ndReason1; }
            set { _revise2ndReason1 = value; }
        }

        /// <summary>
        /// _dayLt backs DeadlineDays; the value is stored as given rather than worked out from
        /// ReviseLimit, so it can be negative or out of date relative to that deadline.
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

        /// <summary>
        /// Free text; no set of allowed reason types is checked here.
        /// </summary>
        private string _reasonType;
        /// <summary>
        /// 原因类型
        /// </summary>
        public string ReasonType
        {
            get { return _reasonType; }
            set { _reasonType = value; }
        }

        /// <summary>
        /// The setter takes any int, and the default 0 is neither of the two modes named in the
        /// summary, so an unset row matches neither.
        /// </summary>
        private int _reviseActionMode;
        /// <summary>
        /// 整改方式 1 自主解决 2 转派CIP流程
        /// </summary>
        public int ReviseActionMode
        {
            get { return _reviseActionMode; }
            set { _reviseActionMode = value; }
        }


    }
}
