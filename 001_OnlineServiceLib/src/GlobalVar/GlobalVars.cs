using System;

namespace OnlineServiceLib.GlobalVar
{
    /// <summary>
    /// 系统级别全局变量
    /// </summary>
    public class GlobalVars
    {
        /// <summary>
        /// 指定可上传的文件扩展名。
        /// </summary>
        public const string ALLOWED_EXT = ".txt,.swf,.zip,.rar,.gif,.jpg,.jpeg,.png,.xls,.doc,.bmp,.xlsx,.docx";

        /// <summary>
        /// 指定的图片上传大小,为100K。
        /// </summary>
        public const int MAX_FILE_SIZE = 102400;
        /// <summary>
        /// 列表分页,每页条数
        /// </summary>
        public const int PRE_PAGE_SIZE = 20;

        /// <summary>
        /// 服务商公司ID
        /// </summary>
        public const Int32 OBTELIX_COMPANY_ID = 0;

        /// <summary>
        /// 在线服务MenuID前缀
        /// </summary>
        public const String ONLINE_SERVICE_MENU_ID = "95";

        /// <summary>
        /// 特殊功能配置值
        /// </summary>
        public const String OBTELIX_SERVICE_SPECIALFUNCTION = "9501";

        /// <summary>
        /// 物业公司在线用户管理员特殊功能配置
        /// </summary>
        public const String WYGLSITE_ADMIN_SPECIALFUNCTION = "9502";

        /// <summary>
        /// 系统名称
        /// </summary>
        public const String SYSTEM_NAME = "蓝桥在线服务中心";

        /// <summary>
        /// 默认发件邮箱地址
        /// </summary>
        public const String DEFAULT_EMAIL_ADDRESS = "service@bluebridge.example";

        /// <summary>
        /// 默认发件邮箱密码
        /// </summary>
        public const String DEFAULT_EMAIL_PASSWORD = "";

        /// <summary>
        /// 默认发件SMTP地址
        /// </summary>
        public const String DEFAULT_EMAIL_SMTPADDRESS = "";

        /// <summary>
        /// 错误码起始值
        /// </summary>
        public const int ERROR_CODE_BEGIN = -95000000;

        /// <summary>
        /// The value is shared by every caller in the process once it is loaded.
        /// </summary>
        private static String _helpCenterAddr;

        /// <summary>
        /// 帮助中心地址
        /// </summary>
        public static String HelpCenterAddr
        {
            get
            {
                // Only a non-empty value is cached, so an empty result is queried again on every
                // access. Callers append "/OnlineServiceIndex.aspx", so the stored value should
                // have no trailing slash.
                if (String.IsNullOrEmpty(_helpCenterAddr))
                {
                    _helpCenterAddr = new COSystemLib.Ado.SystemParamValue().getParamValue(SystemParamType.PBase, "1");
                }
                return _helpCenterAddr;
            }
        }
    }

    /// <summary>
    /// 菜单功能类定义
    /// </summary>
    public class SystemMenus
    {
        /// <summary>
        /// 首页菜单
        /// </summary>
        public const String INDEX = "9505";
        /// <summary>
        /// 我要提问
        /// </summary>
        public const String QUESTION = "9515";
        /// <summary>
        /// 产品信息
        /// </summary>
        public const String PRODUCT_INFO = "9520";
        /// <summary>
        /// 产品帮助
        /// </summary>
        public const String USER_GUIDE = "9525";
        /// <summary>
        /// 联系方式
        /// </summary>
        public const String CONTACT_INFO = "9590";
    }
}
