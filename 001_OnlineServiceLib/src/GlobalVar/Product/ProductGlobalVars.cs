using System;

namespace OnlineServiceLib.GlobalVar.Product
{
    /// <summary>
    /// Naming rules for upgrade files. The file-name prefix and the archive-name prefix are
    /// separate values and may differ. The upload path is built under UPGRADEFILE_BASEPATH.
    /// </summary>
    public class ProductGlobalVars
    {
        #region 升级文件下载命名规则
        /// <summary>
        /// 升级文件下载的FTP服务器ip
        /// </summary>
        public const String UPGRADEFILE_HOST_ADDR = "192.168.1.107";
        /// <summary>
        /// 升级文件下载的FTP服务器用户名
        /// </summary>
        public const String UPGRADEFILE_HOST_USER = "<ftp-user>";
        /// <summary>
        /// 升级文件下载的FTP服务器用密码
        /// </summary>
        public const String UPGRADEFILE_HOST_PASSWORD = "<ftp-password>";
        /// <summary>
        /// 文件BasePath
        /// </summary>
        public const String UPGRADEFILE_BASEPATH = "蓝桥新一代物业管理系统";
        /// <summary>
        /// 升级文件文件名前缀
        /// </summary>
        public const String UPGRADEFILE_FILEPREFIX = "V6.0";
        /// <summary>
        /// 升级文件文件压缩的文件名前缀
        /// </summary>
        public const String UPGRADEFILE_RARPREFIX = "V8.0";
        #endregion
    }
}
