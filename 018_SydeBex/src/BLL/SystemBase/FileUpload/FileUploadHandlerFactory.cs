/*
 * Picks the upload handler for a numeric business flag: 2, 3, 4 and 5 each map to one subclass,
 * and any other value gets the base handler, which writes under the site root. Callers then set
 * FilePath and FileName on the returned handler and call DoFileUpload. A new instance is made on
 * each call, so no handler state carries over between uploads.
 */
namespace SydeBex.BLL.SystemBase.FileUpload
{
    /// <summary>
    /// 文件上传工厂类
    /// </summary>
    public class FileUploadHandlerFactory
    {
        /// <summary>
        /// 根据业务类型创建业务处理器
        /// </summary>
        /// <param name="bussinessFlag"></param>
        public static CommonFileUploadHandler CreateFileUploadHandler(int bussinessFlag)
        {
            CommonFileUploadHandler handler;

            switch (bussinessFlag)
            {
                case 2:
                    handler = new SystemFileUploadHandler();
                    break;
                case 3:
                    handler = new ServicesFileUploadHandler();
                    break;
                case 4:
                    handler = new SignatureFileUploadHandler();
                    break;
                case 5:
                    handler = new O2OFileUploadHandler();
                    break;
                default:
                    handler = new CommonFileUploadHandler();
                    break;
            }

            return handler;
        }
    }
}
