/*
 * Collects the data recorded for one point of a quality task in one object. It carries plan, task,
 * content and point identifiers, check outcome flags, rectification fields, the updating and
 * assigned users, and location readings. Every property simply reads or writes its private field,
 * with no validation, conversion or link between fields. Rules such as a flag holding only certain
 * values, or a deadline following from a day count, must therefore be kept by the code that fills
 * the object. Numeric fields start at 0, DateTime fields at DateTime.MinValue and strings at null.
 */
using System;

namespace SydeBex.Entity.Quality
{
    public class QualityTaskDetailE_Save
    {
        /// <summary>
        /// ID defaults to 0, and nothing here distinguishes an unset ID from an explicit 0.
        /// </summary>
        private long id;

        public long ID
        {
            get
            {
                return id;
            }
            set
            {
                id = value;
            }
        }

        /// <summary>
        /// 得到ＧＵＩＤ
        /// </summary>
        private string guid;

        /// <summary>
        /// 得到ＧＵＩＤ
        /// </summary>
        public string Guid
        {
            // Guid is held as a plain string rather than a System.Guid value, so any text is
            // accepted and no format check is made.
            get
            {
                return guid;
            }
            set
            {
                guid = value;
            }
        }

        /// <summary>
        /// 计划ID
        /// </summary>
        private long planID;

        /// <summary>
        /// 计划ID
        /// </summary>
        public long PlanID
        {
            // PlanID and QualityTaskID are stored independently, and nothing here checks that the
            // task belongs to the plan.
            get
            {
                return planID;
            }
            set
            {
                planID = value;
            }
        }

        /// <summary>
        /// 任务ID
        /// </summary>
        private long qualityTaskID;

        /// <summary>
        /// 任务ID
        /// </summary>
        public long QualityTaskID
        {
            get
            {
                return qualityTaskID;
            }
            set
            {
                qualityTaskID = value;
            }
        }

        private long checkContentID;

        /// <summary>
        /// CheckContentID reads 0 when unset, like the other long identifiers.
        /// </summary>
        public long CheckContentID
        {
            get
            {
                return checkContentID;
            }
            set
            {
                checkContentID = value;
            }
        }

        /// <summary>
        /// 点位ID
        /// </summary>
        private long pointID;

        /// <summary>
        /// 点位ID
        /// </summary>
        public long PointID
        {
            get
            {
                return pointID;
            }
            set
            {
                pointID = value;
            }
        }

        /// <summary>
        /// 点位名称
        /// </summary>
        private string pointName;

        /// <summary>
        /// 点位名称
        /// </summary>
        public string PointName
        {
            get
            {
                return pointName;
            }
            set
            {
                pointName = value;
            }
        }

        /// <summary>
        /// 点位GUID 手机端使用  开始使用数据ID,修改过数据的，使用GUID代替
        /// </summary>
        private string pointGuid;

        /// <summary>
        /// 点位GUID 手机端使用  开始使用数据ID,修改过数据的，使用GUID代替
        /// </summary>
        public string PointGuid
        {
            // PointID and PointGuid sit side by side with no rule linking them. Which one
            // identifies the point is decided by whoever reads the object.
            get
            {
                return pointGuid;
            }
            set
            {
                pointGuid = value;
            }
        }

        /// <summary>
        /// 点位类型 0普通点位，1扣分点位
        /// </summary>
        private int pointType;

        /// <summary>
        /// 点位类型 0普通点位，1扣分点位
        /// </summary>
        public int PointType
        {
            // PointType accepts any int, and the two values listed above are not enforced, so for
            // example 2 would be stored unchanged.
            get
            {
                return pointType;
            }
            set
            {
                pointType = value;
            }
        }

        /// <summary>
        /// 是否删除
        /// </summary>
        private int isDelete;

        /// <summary>
        /// 是否删除
        /// </summary>
        public int IsDelete
        {
            // IsDelete and IsChecked are ints, not bools, so callers compare them against numbers,
            // and no value range is enforced.
            get
            {
                return isDelete;
            }
            set
            {
                isDelete = value;
            }
        }

        /// <summary>
        /// 是否检查
        /// </summary>
        private int isChecked;

        /// <summary>
        /// 是否检查
        /// </summary>
        public int IsChecked
        {
            get
            {
                return isChecked;
            }
            set
            {
                isChecked = value;
            }
        }

        /// <summary>
        /// 是否合格
        /// </summary>
        private short isPass;

        /// <summary>
        /// 是否合格
        /// </summary>
        public short IsPass
        {
            // IsPass is a short while the other flags are int. Assigning an int expression to it
            // therefore needs an explicit cast, and values above 32767 cannot be held.
            get
            {
                return isPass;
            }
            set
            {
                isPass = value;
            }
        }

        /// <summary>
        /// 检查备注
        /// </summary>
        private string checkRemark;

        /// <summary>
        /// 检查备注
        /// </summary>
        public string CheckRemark
        {
            get
            {
                return checkRemark;
            }
            set
            {
                checkRemark = value;
            }
        }

        /// <summary>
        /// 上传附件ID
        /// </summary>
        private long fileID;

        /// <summary>
        /// 上传附件ID
        /// </summary>
        public long FileID
        {
            // FileID is a single long, so this object refers to at most one attachment id, with 0
            // as its unset value.
            get
            {
                return fileID;
            }
            set
            {
                fileID = value;
            }
        }

        /// <summary>
        /// 整改类型 0现场整改，1立即整改
        /// </summary>
        private int reviseType;

        /// <summary>
        /// 整改类型 0现场整改，1立即整改
        /// </summary>
        public int ReviseType
        {
            // ReviseType stores any int, so values outside the two listed above pass through
            // unchecked.
            get
            {
                return reviseType;
            }
            set
            {
                reviseType = value;
            }
        }

        /// <summary>
        /// 整改反馈状态
        /// </summary>
        private int isRevise;

        /// <summary>
        /// 整改反馈状态
        /// </summary>
        public int IsRevise
        {
            // IsRevise is another int flag with no enforced range and no link to ReviseType.
            get
            {
                return isRevise;
            }
            set
            {
                isRevise = value;
            }
        }

        /// <summary>
        /// 更新人ID
        /// </summary>
        private long updateUserID;

        /// <summary>
        /// 更新人ID
        /// </summary>
        public long UpdateUserID
        {
            // UpdateUserID, ReviseUserID and ReviewUserID are independent longs that read 0 when
            // unset. Nothing requires them to differ from one another.
            get
            {
                return updateUserID;
            }
            set
            {
                updateUserID = value;
            }
        }

        /// <summary>
        /// 更新时间
        /// </summary>
        private DateTime updateDate;

        /// <summary>
        /// 更新时间
        /// </summary>
        public DateTime UpdateDate
        {
            // UpdateDate and ReviseLimit are non-nullable DateTime values, so an unset one reads
            // as DateTime.MinValue rather than null. A reader cannot tell an unset limit from that
            // date.
            get
            {
                return updateDate;
            }
            set
            {
                updateDate = value;
            }
        }

        /// <summary>
        /// 整改回执截止时间
        /// </summary>
        private DateTime reviseLimit;

        /// <summary>
        /// 整改回执截止时间
        /// </summary>
        public DateTime ReviseLimit
        {
            get
            {
                return reviseLimit;
            }
            set
            {
                reviseLimit = value;
            }
        }

        /// <summary>
        /// 整改人ID
        /// </summary>
        private long reviseUserID;

        /// <summary>
        /// 整改人ID
        /// </summary>
        public long ReviseUserID
        {
            get
            {
                return reviseUserID;
            }
            set
            {
                reviseUserID = value;
            }
        }

        /// <summary>
        /// 复查人ID
        /// </summary>
        private long reviewUserID;

        /// <summary>
        /// 复查人ID
        /// </summary>
        public long ReviewUserID
        {
            get
            {
                return reviewUserID;
            }
            set
            {
                reviewUserID = value;
            }
        }

        private string planProblemList;

        public string PlanProblemList
        {
            // PlanProblemList is a single string, not a collection, so any list it holds must be
            // packed into text by the writer and unpacked by the reader.
            get
            {
                return planProblemList;
            }
            set
            {
                planProblemList = value;
            }
        }

        /// <summary>
        /// 问题整改期限天数（问题类型中维护的覆盖组中的值）
        /// </summary>
        private int deadlineDays;

        /// <summary>
        /// 问题整改期限天数（问题类型中维护的覆盖组中的值）
        /// </summary>
        public int DeadlineDays
        {
            // DeadlineDays is not combined with UpdateDate or ReviseLimit anywhere in this class.
            // For example, setting DeadlineDays to 3 leaves ReviseLimit exactly as it was, rather
            // than moving it three days on.
            get
            {
                return deadlineDays;
            }
            set
            {
                deadlineDays = value;
            }
        }

        /// <summary>
        /// LocationID is a separate long from PointID, and no relation between the two is enforced.
        /// </summary>
        private long locationID;

        public long LocationID
        {
            get
            {
                return locationID;
            }
            set
            {
                locationID = value;
            }
        }

        /// <summary>
        /// Pointlat and Pointlng are strings, so no numeric parsing or range check happens. The
        /// text comes back exactly as stored, including any extra digits or spaces.
        /// </summary>
        private string pointlat;

        public string Pointlat
        {
            get
            {
                return pointlat;
            }
            set
            {
                pointlat = value;
            }
        }

        private string pointlng;

        public string Pointlng
        {
            get
            {
                return pointlng;
            }
            set
            {
                pointlng = value;
            }
        }

        /// <summary>
        /// UserIDMac is kept as the given text, with no format check.
        /// </summary>
        private string userIDMac;

        public string UserIDMac
        {
            get
            {
                return userIDMac;
            }
            set
            {
                userIDMac = value;
            }
        }

        /// <summary>
        /// AddrStr is stored apart from the coordinate strings, and neither is derived from the
        /// other.
        /// </summary>
        private string addrStr;

        public string AddrStr
        {
            get
            {
                return addrStr;
            }
            set
            {
                addrStr = value;
            }
        }

        /// <summary>
        /// IsImprove is an int flag with no enforced range.
        /// </summary>
        private int isImprove;

        public int IsImprove
        {
            get
            {
                return isImprove;
            }
            set
            {
                isImprove = value;
            }
        }

        /// <summary>
        /// LocationTime defaults to DateTime.MinValue, and assignment applies no time zone
        /// conversion, so the DateTime.Kind the caller set is kept.
        /// </summary>
        private DateTime locationTime;

        public DateTime LocationTime
        {
            get
            {
                return locationTime;
            }
            set
            {
                locationTime = value;
            }
        }
    }
}
