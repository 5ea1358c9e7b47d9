/*
 * Describes an app version check result: whether a newer version exists, whether updating is
 * forced, and the version number, change log, publish date and URL.
 */
using COSystemLib.Base;

namespace SydeBex.Entity.System
{
    public class AppVersionEntity : NSEntityBase
    {
        /// <summary>
        /// Yes or no is held as text, not bool, so the producer and the reader must agree on the
        /// exact strings; nothing here converts them.
        /// </summary>
        private string _HasNewVersion;

        /// <summary>
        ///  是否存在新版本
        /// </summary>
        public string HasNewVersion
        {
            get { return _HasNewVersion; }
            set { _HasNewVersion = value; }
        }

        private string _IsMustUpdate;

        /// <summary>
        ///  是否强制升级
        /// </summary>
        public string IsMustUpdate
        {
            get { return _IsMustUpdate; }
            set { _IsMustUpdate = value; }
        }

        private string _VersionNumber;

        /// <summary>
        ///  版本号
        /// </summary>
        public string VersionNumber
        {
            get { return _VersionNumber; }
            set { _VersionNumber = value; }
        }

        private string _UpdateInfo;

        /// <summary>
        ///  更新日志
        /// </summary>
        public string UpdateInfo
        {
            get { return _UpdateInfo; }
            set { _UpdateInfo = value; }
        }

        /// <summary>
        /// Kept as text rather than DateTime, so no date parsing or format check happens here.
        /// </summary>
        private string _PublishDate;

        /// <summary>
        ///  发布日期
        /// </summary>
        public string PublishDate
        {
            get { return _PublishDate; }
            set { _PublishDate = value; }
        }

        /// <summary>
        /// Stored exactly as given, with no URL validation.
        /// </summary>
        private string _PublishUrl;

        /// <summary>
        ///  发布URL
        /// </summary>
        public string PublishUrl
        {
            get { return _PublishUrl; }
            set { _PublishUrl = value; }
        }

    }
}
