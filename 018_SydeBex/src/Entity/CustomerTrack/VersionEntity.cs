using System;
using System.Collections.Generic;
using COSystemLib.Base;

namespace SydeBex.Entity.CustomerTrack
{
    /// <summary>
    /// App version and update details sent to clients.
    /// </summary>
    public class VersionEntity
    {
        /// <summary>
        /// 版本ID
        /// </summary>
        public int VersionID { get; set; }

        /// <summary>
        /// 版本号
        /// </summary>
        public int VersionNumber { get; set; }

        /// <summary>
        /// 版本名字
        /// </summary>
        public string VersionName { get; set; }

        /// <summary>
        /// 软件名称
        /// </summary>
        public string SoftName { get; set; }

        /// <summary>
        /// 文件
        /// </summary>
        public List<string> LsFile { get; set; }

        /// <summary>
        /// 文件ID
        /// </summary>
        public long FileID { get; set; }

        /// <summary>
        /// 文件唯一ID
        /// </summary>
        public string FileEncryptMaxID { get; set; }

        /// <summary>
        /// 服务器时间
        /// </summary>
        public DateTime ServerDatetime { get; set; }

        /// <summary>
        /// 系统类型  0 android  1 ios  2桌面桌面端 ）
        /// </summary>
        public int SystemType { get; set; }

        /// <summary>
        /// 是否强制更新
        /// </summary>
        public int NeedForcedUpdate { get; set; }

        /// <summary>
        /// 文件路径
        /// </summary>
        public string FileUrl { get; set; }

        /// <summary>
        /// 更新内容
        /// </summary>
        public string VersionFeature { get; set; }

        /// <summary>
        /// 是否定制下载（0 官方下载1定制下载）
        /// </summary>
        public int IsCustomizeDownload { get; set; }

        /// <summary>
        /// 定制下载地址
        /// </summary>
        public string CustomizeDownload { get; set; }

        /// <summary>
        /// 浏览器升级地址
        /// </summary>
        public string BrowserUpgradeUrl { get; set; }
    }
}
