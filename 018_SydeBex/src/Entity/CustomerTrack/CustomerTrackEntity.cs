/*
 * Defines the follow-up (track) shapes used around a customer clue: a key-only base, a paged query
 * filter, a track record, a mobile display record and a mobile input record for adding a track.
 * All are get/set property bags that store values as given, with no validation. Dates are held as
 * strings throughout, so any format, or null, passes through unchanged. Only
 * MobileCustomerTrackEntity derives from NSEntityBase; the others stand alone or derive from
 * TrackIDEntity.
 */
using COSystemLib.Base;
using System;

namespace SydeBex.Entity.CustomerTrack
{
    /// <summary>
    /// Holds only the track key; CustomerTrackEntity inherits TrackID from it.
    /// </summary>
    public class TrackIDEntity
    {
        #region "Property"
        private long _TrackID;
        /// <summary>
        /// 主键
        /// </summary>
        public long TrackID
        {
            get { return _TrackID; }
            set { _TrackID = value; }
        }
        #endregion "Property"
    }
    /// <summary>
    /// Filter for looking up tracks by clue, PrecinctID, customer, visit-date range and keyword,
    /// with paging fields. Every ID defaults to 0 and every string to null.
    /// </summary>
    public class CustomerTrackQueryEntity
    {
        #region "属性"
        private long _ClueID;
        /// <summary>
        /// 跟踪表主键
        /// </summary>
        public long ClueID
        {
            get { return _ClueID; }
            set { _ClueID = value; }
        }
        private long _PrecinctID;
        /// <summary>
        /// 楼盘id
        /// </summary>
        public long PrecinctID
        {
            get { return _PrecinctID; }
            set { _PrecinctID = value; }
        }
        private long _CustomerID;
        /// <summary>
        /// 客户id
        /// </summary>
        public long CustomerID
        {
            get { return _CustomerID; }
            set { _CustomerID = value; }
        }
        /// <summary>
        /// The visit-date bounds are plain strings. Nothing here checks that BeginVisiteDate comes
        /// before EndVisiteDate, or that either one parses as a date.
        /// </summary>
        private String _BeginVisiteDate;
        /// <summary>
        /// 开始回访时间
        /// </summary>
        public String BeginVisiteDate
        {
            get { return _BeginVisiteDate; }
            set { _BeginVisiteDate = value; }
        }
        private String _EndVisiteDate;
        /// <summary>
        /// 结束时间
        /// </summary>
        public String EndVisiteDate
        {
            get { return _EndVisiteDate; }
            set { _EndVisiteDate = value; }
        }
        private string _Key;
        /// <summary>
        /// 查询关键字
        /// </summary>
        public string Key
        {
            get { return _Key; }
            set { _Key = value; }
        }
        /// <summary>
        /// PageIndex and PageSize are not range-checked and both default to 0. This class does not
        /// fix whether the first page is numbered 0 or 1.
        /// </summary>
        private int _PageIndex;
        /// <summary>
        /// 起始页
        /// </summary>
        public int PageIndex
        {
            get { return _PageIndex; }
            set { _PageIndex = value; }
        }
        private int _PageSize;
        /// <summary>
        /// 每页记录数
        /// </summary>
        public int PageSize
        {
            get { return _PageSize; }
            set { _PageSize = value; }
        }
        private string _VoiceFileUrl;
        /// <summary>
        /// 语音访问URL
        /// </summary>
        public string VoiceFileUrl
        {
            get { return _VoiceFileUrl; }
            set { _VoiceFileUrl = value; }
        }

        /// <summary>
        /// The length is an int count of KB, so a value of 2048 stands for 2 MB. Nothing ties it to
        /// the file that VoiceFileUrl points at.
        /// </summary>
        private int _VoiceFileLength;
        /// <summary>
        /// 语音文件大小（KB）
        /// </summary>
        public int VoiceFileLength
        {
            get { return _VoiceFileLength; }
            set { _VoiceFileLength = value; }
        }
        #endregion "属性"
    }
    /// <summary>
    /// Full track record. To the inherited TrackID it adds the clue, the receiver, the
    /// communication time and method, the content, the next-step date, the state and the creator.
    /// </summary>
    public class CustomerTrackEntity :TrackIDEntity
    {
        #region "Property"

        private long _ReceptionUserID;
        /// <summary>
        /// 接待员ID
        /// </summary>
        public long ReceptionUserID
        {
            get { return _ReceptionUserID; }
            set { _ReceptionUserID = value; }
        }
        private long _ClueID;
        /// <summary>
        /// 跟踪表主键
        /// </summary>
        public long ClueID
        {
            get { return _ClueID; }
            set { _ClueID = value; }
        }
        private long _PrecinctID;
        /// <summary>
        /// 楼盘id
        /// </summary>
        public long PrecinctID
        {
            get { return _PrecinctID; }
            set { _PrecinctID = value; }
        }
        /// <summary>
        /// CustomerID is a string here, while ClueIDEntity, CustomerClueEntity and the query types
        /// use long. Copying between them therefore needs an explicit conversion, for example
        /// 42L.ToString() in one direction and long.Parse in the other; long.Parse throws on null
        /// or non-numeric text.
        /// </summary>
        private string _CustomerID;
        /// <summary>
        /// 客户id
        /// </summary>
        public string CustomerID
        {
            get { return _CustomerID; }
            set { _CustomerID = value; }
        }
        private string _CTime;
        /// <summary>
        /// 沟通时间
        /// </summary>
        public string CTime
        {
            get { return _CTime; }
            set { _CTime = value; }
        }
        private int _FolType;
        /// <summary>
        /// 跟踪方式
        /// </summary>
        public int FolType
        {
            get { return _FolType; }
            set { _FolType = value; }
        }
        private string _FolContent;
        /// <summary>
        /// 跟踪内容
        /// </summary>
        public string FolContent
        {
            get { return _FolContent; }
            set { _FolContent = value; }
        }
        private string _NextDate;
        /// <summary>
        /// 下一步计划时间
        /// </summary>
        public string NextDate
        {
            get { return _NextDate; }
            set { _NextDate = value; }
        }
        /// <summary>
        /// State is an int, not a bool, so any int can be stored in it.
        /// </summary>
        private int _State;
        /// <summary>
        /// 是否已到访
        /// </summary>
        public int State
        {
            get { return _State; }
            set { _State = value; }
        }
        /// <summary>
        /// CreateUserID and CreateUserName are stored separately, and nothing keeps the name in
        /// step with the ID.
        /// </summary>
        private long _CreateUserID;
        /// <summary>
        /// 创建用户ID
        /// </summary>
        public long CreateUserID
        {
            get { return _CreateUserID; }
            set { _CreateUserID = value; }
        }
        
        private string _CreateUserName;
        /// <summary>
        /// 创建用户姓名
        /// </summary>
        public string CreateUserName
        {
            get { return _CreateUserName; }
            set { _CreateUserName = value; }
        }
        #endregion "Property"
    }
    /// <summary>
    /// Mobile display record; unlike the other types here, it derives from NSEntityBase. It
    /// flattens clue, track, receiver and voice-file data into one object, and keeps display text
    /// such as ReceptionUserName and VisiteWayName next to the codes and IDs.
    /// </summary>
    public class MobileCustomerTrackEntity: NSEntityBase
    {
        #region "属性"
        private long _ClueID;
        /// <summary>
        /// 跟踪表主键
        /// </summary>
        public long ClueID
        {
            get { return _ClueID; }
            set { _ClueID = value; }
        }

        private string _ClueName;
        /// <summary>
        /// 客户姓名
        /// </summary>
        public string ClueName
        {
            get { return _ClueName; }
            set { _ClueName = value; }
        }
        private string _MobilePhone;
        /// <summary>
        /// 手机，客户手机
        /// </summary>
        public string MobilePhone
        {
            get { return _MobilePhone; }
            set { _MobilePhone = value; }
        }
        /// <summary>
        /// TrackID is declared directly here rather than inherited from TrackIDEntity, so this type
        /// cannot be passed where a TrackIDEntity is expected.
        /// </summary>
        private long _TrackID;
        /// <summary>
        /// 主键
        /// </summary>
        public long TrackID
        {
            get { return _TrackID; }
            set { _TrackID = value; }
        }
        private string _ActualTalkContent;
        /// <summary>
        /// 实际谈话内容
        /// </summary>
        public string ActualTalkContent
        {
            get { return _ActualTalkContent; }
            set { _ActualTalkContent = value; }
        }
        private string _VisiteDate;
        /// <summary>
        /// 回访时间
        /// </summary>
        public string VisiteDate
        {
            get { return _VisiteDate; }
            set { _VisiteDate = value; }
        }
        private string _VisiteWayName;
        /// <summary>
        /// 回访方式名称
        /// </summary>
        public string VisiteWayName
        {
            get { return _VisiteWayName; }
            set { _VisiteWayName = value; }
        }
        private long _ReceptionUserID;
        /// <summary>
        /// 接待员ID
        /// </summary>
        public long ReceptionUserID
        {
            get { return _ReceptionUserID; }
            set { _ReceptionUserID = value; }
        }
        private string _ReceptionUserName;
        /// <summary>
        /// 接待员名称
        /// </summary>
        public string ReceptionUserName
        {
            get { return _ReceptionUserName; }
            set { _ReceptionUserName = value; }
        }
        private string _PositionDes;
        /// <summary>
        /// 职位描述
        /// </summary>
        public string PositionDes
        {
            get { return _PositionDes; }
            set { _PositionDes = value; }
        }
        /// <summary>
        /// FileType is an int code with no defined set of values in this class; it defaults to 0.
        /// </summary>
        private int _FileType;
        /// <summary>
        /// 文件类型
        /// </summary>
        public int FileType
        {
            get { return _FileType; }
            set { _FileType = value; }
        }
        private string _VoiceFileUrl;
        /// <summary>
        /// 语音访问URL
        /// </summary>
        public string VoiceFileUrl
        {
            get { return _VoiceFileUrl; }
            set { _VoiceFileUrl = value; }
        }
        private int _VoiceFileLength;
        /// <summary>
        /// 语音文件大小（KB）
        /// </summary>
        public int VoiceFileLength
        {
            get { return _VoiceFileLength; }
            set { _VoiceFileLength = value; }
        }
        #endregion "属性"
    }
    /// <summary>
    /// Input for adding a track from mobile. It points to a voice file by VoiceFileID, not by URL
    /// as the display record does, and it carries the intention level, customer state and source
    /// along with the visit itself.
    /// </summary>
    public class MobileCustomerTrackAddEntity {
        #region "属性"
        private long _ClueID;
        /// <summary>
        /// 线索主键
        /// </summary>
        public long ClueID
        {
            get { return _ClueID; }
            set { _ClueID = value; }
        }
        private long _PrecinctID;
        /// <summary>
        /// 楼盘id
        /// </summary>
        public long PrecinctID
        {
            get { return _PrecinctID; }
            set { _PrecinctID = value; }
        }

        private int _VisiteWay;
        /// <summary>
        /// 回访方式
        /// </summary>
        public int VisiteWay
        {
            get { return _VisiteWay; }
            set { _VisiteWay = value; }
        }
        /// <summary>
        /// VisiteDate and NextInviteDate are strings that default to null; no format or order
        /// between them is checked.
        /// </summary>
        private string _VisiteDate;
        /// <summary>
        /// 时间
        /// </summary>
        public string VisiteDate
        {
            get { return _VisiteDate; }
            set { _VisiteDate = value; }
        }
        private string _ActualTalkContent;
        /// <summary>
        /// 实际谈话内容
        /// </summary>
        public string ActualTalkContent
        {
            get { return _ActualTalkContent; }
            set { _ActualTalkContent = value; }
        }
        private string _NextInviteDate;
        /// <summary>
        /// 下一步计划时间
        /// </summary>
        public string NextInviteDate
        {
            get { return _NextInviteDate; }
            set { _NextInviteDate = value; }
        }
        private int _IntentionLevel;
        /// <summary>
        /// 意向级别
        /// </summary>
        public int IntentionLevel
        {
            get { return _IntentionLevel; }
            set { _IntentionLevel = value; }
        }
        private int _CustomerState;
        /// <summary>
        /// 客户状态
        /// </summary>
        public int CustomerState
        {
            get { return _CustomerState; }
            set { _CustomerState = value; }
        }
        
        private long _ReceptionUserID;
        /// <summary>
        /// 接待员ID
        /// </summary>
        public long ReceptionUserID
        {
            get { return _ReceptionUserID; }
            set { _ReceptionUserID = value; }
        }

        
        private string _PositionDes;
        /// <summary>
        /// 接待员描述
        /// </summary>
        public string PositionDes
        {
            get { return _PositionDes; }
            set { _PositionDes = value; }
        }
        
        private int _FileType;
        /// <summary>
        /// 文件类型
        /// </summary>
        public int FileType
        {
            get { return _FileType; }
            set { _FileType = value; }
        }
        private long _VoiceFileID;
        /// <summary>
        /// 语音文件ID
        /// </summary>
        public long VoiceFileID
        {
            get { return _VoiceFileID; }
            set { _VoiceFileID = value; }
        }
        /// <summary>
        /// NtraDeason is an int that defaults to 0; no value is checked.
        /// </summary>
        private int _NtraDeason;
        /// <summary>
        /// NtraDeason
        /// </summary>
        public int NtraDeason
        {
            get { return _NtraDeason; }
            set { _NtraDeason = value; }
        }

        
        /// <summary>
        /// SourceType has the same int type as CustomerClueQueryEntity.SourceType, so the same code
        /// can be copied across without conversion.
        /// </summary>
        private int _SourceType;
        /// <summary>
        /// 线索来源
        /// </summary>
        public int SourceType
        {
            get { return _SourceType; }
            set { _SourceType = value; }
        }

        #endregion "属性"
    }
}
