/*
 * Holds Package's shared static state: a table mapping each interface number (NWCode) to the name
 * of the Package method that handles it, a second table for interfaces callable without login, and
 * the encryption, timeout and cache switches read from appSettings. The static constructor fills
 * both tables and then reads the configuration, once, before any Package member is first used.
 * Each instance carries its own request, response and fitment-response packages and response text.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Reflection;
using COSystemLib.Base;

namespace SydeBex
{
    /// <summary>
    /// Package的字段与启动：请求/应答包、接口号字典(dict)、免登录接口字典、加密与超时配置
    /// </summary>
    public partial class Package
    {
        /// <summary>
        /// 接口号 NWCode -> Package方法名
        /// </summary>
        private static Dictionary<string, string> dict = new Dictionary<string, string>();

        /// <summary>
        /// 不需要登录(NWExID)即可调用的接口 NWCode -> Package方法名
        /// </summary>
        private static Dictionary<string, string> unNeedLoginMethodDict = new Dictionary<string, string>();

        private static readonly object lck = new object();

        /// <summary>
        /// 加密暗号，为空时用默认暗号
        /// </summary>
        public static string EncryptKey;

        /// <summary>
        /// 请求与应答是否加密
        /// </summary>
        public static bool IsEncrypt;

        /// <summary>
        /// 网站请求超时(秒)
        /// </summary>
        public static int Timeout;

        /// <summary>
        /// 1：免登录接口带了NWExID时也验证
        /// </summary>
        public static int IsNoNWexIDCheck;

        /// <summary>
        /// 1：不用Application中缓存的Key，每次从库中取
        /// </summary>
        public static int IsNoCache;

        /// <summary>
        /// 收费查询走的数据访问方式，原样传给收费与支付的业务层
        /// </summary>
        public static int IsUsingDBAccess;

        private RequestPackage packrequest = new RequestPackage();
        private RsponsePackage packresponse = new RsponsePackage();
        private FitmentRsponsePackage fitmentpackresponse = new FitmentRsponsePackage();
        private string Response = string.Empty;

        /// <summary>
        /// Dictionary.Add throws on a duplicate key, so a DicInit method that registers a code
        /// already present (1 and 2 included) throws from this constructor. After that, every use
        /// of Package fails with TypeInitializationException.
        /// </summary>
        static Package()
        {
            // 登录与登出(ServerDemo测试页的请求样例：NWCode 1 登录，2 登出)
            dict.Add("1", "Login");
            dict.Add("2", "Logout");
            // 各业务的 *DicInit 向 dict / unNeedLoginMethodDict 注册接口号
            foreach (MethodInfo init in typeof(Package).GetMethods(BindingFlags.Static | BindingFlags.NonPublic))
            {
                // Only parameterless static non-public methods are picked, so Invoke can pass null
                // for both target and arguments. GetMethods returns them in no guaranteed order,
                // so no DicInit may rely on another having run first.
                if (init.Name.EndsWith("DicInit") && init.GetParameters().Length == 0)
                {
                    init.Invoke(null, null);
                }
            }
            // 申购流程接口(30502010)的注册方法不以 DicInit 结尾，也在此注册
            Package_MaterialApplyBuyBill();
            // Configuration is read only after registration succeeds. A later call to GetConfig
            // rereads appSettings into the same static fields.
            GetConfig();
        }

        /// <summary>
        /// 读取配置(appSettings)：IsEncrypt、EncryptKey、Timeout、IsNoNWexIDCheck、IsNoCache、IsUsingDBAccess
        /// </summary>
        public static void GetConfig()
        {
            // Encryption is on only when the setting is exactly "1"; any other text leaves it off.
            IsEncrypt = PublicFuction.CNullToStr(ConfigurationManager.AppSettings["IsEncrypt"]) == "1";
            EncryptKey = PublicFuction.CNullToStr(ConfigurationManager.AppSettings["EncryptKey"]);
            Timeout = PublicFuction.CNullToInt(ConfigurationManager.AppSettings["Timeout"]);
            IsNoNWexIDCheck = PublicFuction.CNullToInt(ConfigurationManager.AppSettings["IsNoNWexIDCheck"]);
            IsNoCache = PublicFuction.CNullToInt(ConfigurationManager.AppSettings["IsNoCache"]);
            IsUsingDBAccess = PublicFuction.CNullToInt(ConfigurationManager.AppSettings["IsUsingDBAccess"]);
        }
    }
}
