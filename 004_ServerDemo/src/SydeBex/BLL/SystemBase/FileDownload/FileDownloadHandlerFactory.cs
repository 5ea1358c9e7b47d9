namespace SydeBex.BLL.SystemBase.FileDownload
{
    /// <summary>
    /// 文件下载工厂类: the download twin of FileUploadHandlerFactory. No business flag has a handler of
    /// its own, so every flag gets the common one.
    /// </summary>
    public class FileDownloadHandlerFactory
    {
        /// <summary>
        /// 根据业务类型创建业务处理器
        /// </summary>
        public static CommonFileDownloadHandler CreateFileDownloadHandler(int bussinessFlag)
        {
            return new CommonFileDownloadHandler();
        }
    }
}
