namespace OnlineServiceLib.GlobalVar.Product
{
    /// <summary>
    /// 升级步骤
    /// </summary>
    public enum UpgradeStep
    {
        /// <summary>
        /// 正执行中
        /// </summary>
        Unknow=0,

        /// <summary>
        /// 上传升级文件
        /// </summary>
        UploadFile=1,

        /// <summary>
        /// 解压
        /// </summary>
        UnZip=2,

        /// <summary>
        /// 更新文件
        /// </summary>
        UpdateFile=3,

        /// <summary>
        /// 执行sql
        /// </summary>
        ExecuteSql=4

    }
}
