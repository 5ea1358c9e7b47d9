namespace ObteLix.Project.Model
{
    using COSystemLib.Base;
    using System;

    /// <summary>
    /// 项目文档实体
    /// </summary>
    public class ProjectDocumentEntity : NSEntityBase
    {
        /// <summary>
        /// 项目ID
        /// </summary>
        private long _ProjectID;

        /// <summary>
        /// 构件ID
        /// </summary>
        private int _CatalogID;

        /// <summary>
        /// 显示名称
        /// </summary>
        private string _DocumentName;

        /// <summary>
        /// 时间
        /// </summary>
        private DateTime _DocumentDate;

        /// <summary>
        /// 作者
        /// </summary>
        private string _DocumentAuthor;

        /// <summary>
        /// 备注
        /// </summary>
        private string _Remark;

        /// <summary>
        /// 创建时间
        /// </summary>
        private DateTime _CreateDateTime;

        /// <summary>
        /// 创建人主键
        /// </summary>
        private long _CreateUserID;

        /// <summary>
        /// 创建人姓名
        /// </summary>
        private string _CreateUserName;

        /// <summary>
        /// 修改时间
        /// </summary>
        private DateTime _UpdateDateTime;

        /// <summary>
        /// 修改人主键
        /// </summary>
        private long _UpdateUserID;

        /// <summary>
        /// 修改人姓名
        /// </summary>
        private string _UpdateUserName;

        /// <summary>
        /// 文件下载地址
        /// </summary>
        private long _AttachmentID;

        /// <summary>
        /// 附件ID
        /// </summary>
        private long _FileID;

        /// <summary>
        /// 文件路径
        /// </summary>
        private string _AttachmentURL;

        /// <summary>
        /// 文件名称
        /// </summary>
        private string _AttachmentName;

        /// <summary>
        /// 文件大小
        /// </summary>
        private long _AttachmentSize;

        /// <summary>
        /// 项目ID
        /// </summary>
        /// <value>The _ project ID.</value>
        public long ProjectID
        {
            // Project key. Holds 0 until set, since the field is a non-nullable long.
            get { return _ProjectID; }
            set { _ProjectID = value; }
        }

        /// <summary>
        /// 构件ID
        /// </summary>
        /// <value>The _ catalog ID.</value>
        public int CatalogID
        {
            // Catalog key. Holds 0 until set, since the field is a non-nullable int.
            get { return _CatalogID; }
            set { _CatalogID = value; }
        }

        /// <summary>
        /// 显示名称
        /// </summary>
        /// <value>The _ document name.</value>
        public string DocumentName
        {
            get { return _DocumentName; }
            set { _DocumentName = value; }
        }

        /// <summary>
        /// 时间
        /// </summary>
        /// <value>The _ document date.</value>
        public DateTime DocumentDate
        {
            // Holds DateTime.MinValue until set, because DateTime is a value type and cannot be
            // null.
            get { return _DocumentDate; }
            set { _DocumentDate = value; }
        }

        /// <summary>
        /// 作者
        /// </summary>
        /// <value>The _ document author.</value>
        public string DocumentAuthor
        {
            get { return _DocumentAuthor; }
            set { _DocumentAuthor = value; }
        }

        /// <summary>
        /// 备注
        /// </summary>
        /// <value>The remark.</value>
        public string Remark
        {
            get { return _Remark; }
            set { _Remark = value; }
        }

        /// <summary>
        /// 创建时间
        /// </summary>
        /// <value>The _ create date time.</value>
        public DateTime CreateDateTime
        {
            // Holds DateTime.MinValue until set. Callers cannot tell "not set" from a real value.
            get { return _CreateDateTime; }
            set { _CreateDateTime = value; }
        }

        /// <summary>
        /// 创建人主键
        /// </summary>
        /// <value>The create user ID.</value>
        public long CreateUserID
        {
            // Holds 0 until set. The type is long, not nullable.
            get { return _CreateUserID; }
            set { _CreateUserID = value; }
        }

        /// <summary>
        /// 创建人姓名
        /// </summary>
        /// <value>The name of the create user.</value>
        public string CreateUserName
        {
            get { return _CreateUserName; }
            set { _CreateUserName = value; }
        }

        /// <summary>
        /// 修改时间
        /// </summary>
        /// <value>The _ update date time.</value>
        public DateTime UpdateDateTime
        {
            // Holds DateTime.MinValue until set, the same as CreateDateTime.
            get { return _UpdateDateTime; }
            set { _UpdateDateTime = value; }
        }

        /// <summary>
        /// 修改人主键
        /// </summary>
        /// <value>The update user ID.</value>
        public long UpdateUserID
        {
            // Holds 0 until set. The type is long, not nullable.
            get { return _UpdateUserID; }
            set { _UpdateUserID = value; }
        }

        /// <summary>
        /// 修改人姓名
        /// </summary>
        /// <value>The name of the update user.</value>
        public string UpdateUserName
        {
            get { return _UpdateUserName; }
            set { _UpdateUserName = value; }
        }

        /// <summary>
        /// 文件下载地址
        /// </summary>
        /// <value>The attachment ID.</value>
        public long AttachmentID
        {
            // Stores a numeric key, even though its summary says download address. The path string
            // is kept in AttachmentURL.
            get { return _AttachmentID; }
            set { _AttachmentID = value; }
        }

        /// <summary>
        /// 附件ID
        /// </summary>
        /// <value>The file ID.</value>
        public long FileID
        {
            // A separate key from AttachmentID. Both are long values and both default to 0.
            get { return _FileID; }
            set { _FileID = value; }
        }

        /// <summary>
        /// 文件路径
        /// </summary>
        /// <value>The attachment URL.</value>
        public string AttachmentURL
        {
            get { return _AttachmentURL; }
            set { _AttachmentURL = value; }
        }

        /// <summary>
        /// 文件名称
        /// </summary>
        /// <value>The name of the attachment.</value>
        public string AttachmentName
        {
            get { return _AttachmentName; }
            set { _AttachmentName = value; }
        }

        /// <summary>
        /// 文件大小
        /// </summary>
        /// <value>The size of the attachment.</value>
        public long AttachmentSize
        {
            // Holds 0 until set, so 0 cannot be told apart from an empty file.
            get { return _AttachmentSize; }
            set { _AttachmentSize = value; }
        }
    }
}
