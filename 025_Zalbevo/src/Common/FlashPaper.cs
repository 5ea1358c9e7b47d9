/*
 * Converts document files to SWF by running an external converter program set up in an XML file.
 * FlashPaperConfig holds the settings, and DoFlash.GetConfig reads them from the file and caches
 * them for 600 seconds. ChangeToSwf checks the file type, the source file and the converter, picks
 * the output name by the configured FlashType, then runs the converter under the configured
 * account and waits for it. Failures are stored in IsError and ErrorMessage rather than thrown.
 * IsError is never reset, so after one failure every later ChangeToSwf call on that instance
 * returns early.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Xml;
using System.Collections.Generic;

namespace Zalbevo.Common
{
    /// <summary>
    /// FlashPaper配置信息
    /// </summary>
    public class FlashPaperConfig
    {
        /// <summary>
        /// This stays false unless the config file's allow attribute reads "on" in any case.
        /// </summary>
        private bool _allow = false;

        /// <summary>
        /// 是否开启flash转换
        /// </summary>
        public bool Allow
        {
            get { return _allow; }
            set { _allow = value; }
        }

        private string _flashpaper = "";

        /// <summary>
        /// FlashPaper路径
        /// </summary>
        public string FlashPaper
        {
            get { return _flashpaper; }
            set { _flashpaper = value; }
        }

        /// <summary>
        /// RENAME is also what a blank or unrecognised type attribute gives.
        /// </summary>
        private FlashType _type = FlashType.RENAME;

        /// <summary>
        /// 转换后的Flash文件类型
        /// </summary>
        public FlashType Type
        {
            get { return _type; }
            set{ _type = value; }
        }

        /// <summary>
        /// Entries are compared with the input file's lower-cased extension, which keeps its
        /// leading dot, so they must be written like ".doc".
        /// </summary>
        private List<string> _items = new List<string>();

        /// <summary>
        /// 允许转换的格式
        /// </summary>
        public List<string> Items
        {
            get { return _items; }
            set { _items = value; }
        }

        /// <summary>
        /// The converter process starts under this account. Before launch, the password is copied
        /// character by character into the SecureString that ProcessStartInfo takes.
        /// </summary>
        private string _username = "";

        /// <summary>
        /// 虚拟用户账号
        /// </summary>
        public string UserName
        {
            get { return _username; }
            set { _username = value; }
        }

        private string _password = "";

        /// <summary>
        /// 虚拟用户密码
        /// </summary>
        public string Password
        {
            get { return _password; }
            set { _password = value; }
        }

        private string _deskey = "";

        public string Deskey
        {
            get { return _deskey; }
            set { _deskey = value; }
        }
    }

    /// <summary>
    /// Flash文件处理类
    /// </summary>
    public class DoFlash
    {

        private bool _iserror = false;
        private string _errormessage = "";
        private string _savepath = "";
        private string _savename = "";

        public DoFlash()
        { }

        /// <summary>
        /// 是否发生错误
        /// </summary>
        public bool IsError
        {
            get { return _iserror; }
        }

        /// <summary>
        /// 错误信息
        /// </summary>
        public string ErrorMessage
        {
            get { return _errormessage; }
        }

        /// <summary>
        /// 扩张变量 保存的目录路径
        /// </summary>
        public string GetSavePath
        {
            get { return _savepath; }
        }

        /// <summary>
        /// 扩张变量 保存的文件名
        /// </summary>
        public string GetSaveName
        {
            get { return _savename; }
        }

        /// <summary>
        /// 字符转换为FlashType枚举值
        /// </summary>
        /// <param name="_type"></param>
        /// <returns></returns>
        private FlashType StringToFlashType(string _type) {
            // Matching ignores case. Null, blank, "RENAME" and any unknown text all give RENAME,
            // while "replace" gives REPLACE.
            FlashType type = FlashType.RENAME;
            if (_type == null || _type.Trim() == "") {
                return type;
            }
            _type = _type.ToUpper();
            switch (_type) { 
                case "RENAMEIFBEGIN":
                    type = FlashType.RENAMEIFBEGIN;
                    break;
                case "REPLACE":
                    type = FlashType.REPLACE;
                    break;
            }
            return type;
        }

        /// <summary>
        /// 取得配置
        /// </summary>
        public FlashPaperConfig GetConfig
        {
            get
            {
                // A cached config skips the file read, so errors raised while loading it show only
                // on the instance that loaded it.
                if (DoCache.GetCache("FlashPaperConfig") != null) return (FlashPaperConfig)DoCache.GetCache("FlashPaperConfig");
                FlashPaperConfig config = new FlashPaperConfig();
                try
                {
                    //读取FlashPaper配置文件
                    string fileName = Utils.GetMapPath("~/ProjectExpand/config/DoFlash.Config");
                    XmlDataDocument xmlDoc = new XmlDataDocument();
                    // A null resolver keeps Load from fetching external DTDs or entities the file
                    // refers to.
                    xmlDoc.XmlResolver = null;
                    xmlDoc.Load(fileName);

                    XmlNode xmlNode = xmlDoc.SelectSingleNode("config");
                    // A missing attribute makes .Value throw. The catch records the error, and the
                    // attributes read before it stay set.
                    string allow = xmlNode.Attributes["allow"].Value;
                    if (allow != null && allow.ToLower().Equals("on")) config.Allow = true;
                    else config.Allow = false;

                    config.FlashPaper = xmlNode.Attributes["flashpaper"].Value;
                    config.Type = StringToFlashType(xmlNode.Attributes["type"].Value);

                    config.UserName = xmlNode.Attributes["username"].Value;
                    config.Password = xmlNode.Attributes["password"].Value;
                    config.Deskey = xmlNode.Attributes["deskey"].Value;

                    XmlNodeList NodeItems = xmlNode.SelectNodes("item");
                    if (NodeItems == null) return config;
                    for (int i = 0; i < NodeItems.Count; i++)
                    {
                        // Values are lower-cased so the Contains test in ChangeToSwf matches
                        // regardless of case.
                        config.Items.Add(NodeItems[i].Attributes["value"].Value.ToLower());
                    }
                }
                catch (Exception ex)
                {
                    _iserror = true;
                    _errormessage = ex.ToString();
                }
                // Even a partly read config is cached after an error and returned for the next 600
                // seconds.
                DoCache.SetCache("FlashPaperConfig", config, 600);// 缓存10分钟
                return config;
            }
        }

        /// <summary>
        /// 文件转换为Swf格式文件
        /// </summary>
        /// <param name="inputfile"></param>
        /// <param name="outputfile"></param>
        public void ChangeToSwf(string inputfile, string outputfile)
        {   
            // Both names must contain a '.', or LastIndexOf returns -1 and Substring throws before
            // any error is recorded. For example, "/up/A.DOC" gives ".doc".
            string curExtension = inputfile.Substring(inputfile.LastIndexOf('.')).ToLower();
            string tExtension = outputfile.Substring(outputfile.LastIndexOf('.')).ToLower();
            // A non-SWF name gets ".swf" appended rather than replaced: "/out/a.pdf" becomes
            // "/out/a.pdf.swf".
            if (tExtension != ".swf") outputfile += ".swf";

            // Splits at the last '/': "/out/a.pdf.swf" gives "/out/" and "a.pdf.swf". With no '/',
            // the directory is empty and the whole name is kept.
            string savepath = outputfile.Remove(outputfile.LastIndexOf('/') + 1).ToLower();//保存目录
            string savename = outputfile.Substring(outputfile.LastIndexOf('/') + 1).ToLower();//新文件名
            FlashPaperConfig config = GetConfig;
            if (_iserror) return;
            // A disabled converter returns quietly, with IsError still false and ErrorMessage
            // unchanged.
            if (!config.Allow) return;

            if (!config.Items.Contains(curExtension))
            {
                _iserror = true;
                _errormessage = "不支持" + curExtension + "格式文件的转换";
                return;
            }
            // 得到绝对路径
            if (!File.Exists(Utils.GetMapPath(inputfile)))
            {
                _iserror = true;
                _errormessage = "文件" + inputfile + "不存在...";
                return;
            }

            // The converter path goes to File.Exists and to the process as it stands, without
            // Utils.GetMapPath.
            if (!File.Exists(config.FlashPaper))
            {
                _iserror = true;
                _errormessage = "找不到FlashPaper安装文件,可能服务器未安装FlashPaper或配置路径错误...";
                return;
            }
            switch (config.Type)
            {
                //重命名以避免改路径下的同名文件被覆盖
                case FlashType.RENAME:
                    // The name becomes Utils.MD5 of Utils.GetDateTimeString plus ".swf", placed in
                    // the requested directory. The requested file name is dropped.
                    _savename = Utils.MD5(Utils.GetDateTimeString) + ".swf";
                    _savepath = savepath + _savename;
                    break;
                //判断如果存在重命名
                case FlashType.RENAMEIFBEGIN:
                    // The check uses the path from Utils.GetMapPath. The requested name is kept
                    // only when no file has it yet.
                    if (File.Exists(Utils.GetMapPath(outputfile)))
                    {
                        _savename = Utils.MD5(Utils.GetDateTimeString) + ".swf";
                        _savepath = savepath + _savename;
                    }
                    else
                    {
                        _savename = savename;
                        // Unlike savepath and savename, which were lower-cased, outputfile keeps
                        // its original casing here.
                        _savepath = outputfile;
                    }
                    break;
                //替换掉使用指定目录的文件名
                case FlashType.REPLACE:
                    if (File.Exists(Utils.GetMapPath(outputfile)))
                    {
                        // The old file is deleted before the converter runs, so it is gone even if
                        // the conversion later fails.
                        File.Delete(Utils.GetMapPath(outputfile));
                    }
                    _savename = savename;
                    _savepath = outputfile;
                    break;
            }
            //设置启动FlashPaper调用命令
            try
            {
                //设置调用命令行工具
                ProcessStartInfo psi = new ProcessStartInfo();
                psi.FileName = config.FlashPaper;
                // Both paths pass through Utils.GetMapPath and are quoted so spaces survive:
                // "<input>" -o "<output>".
                psi.Arguments = string.Format("\"{0}\" -o \"{1}\"", Utils.GetMapPath(inputfile), Utils.GetMapPath(_savepath));

                //设置无界面方式运行
                psi.WindowStyle = ProcessWindowStyle.Hidden;
                psi.CreateNoWindow = true;
                // Starting a process under another UserName and Password requires UseShellExecute
                // to be false.
                psi.UseShellExecute = false;

                //使用主站帐户登陆
                psi.UserName = config.UserName;
                // 转换为安全字符串
                System.Security.SecureString ss = new System.Security.SecureString();
                char[] psw = config.Password.ToCharArray();

                foreach (char c in psw)
                {
                    ss.AppendChar(c);
                }
                //指定的密码
                psi.Password = ss;

                //调用进程
                Process p = new Process();
                p.StartInfo = psi;
                p.Start();

                //等待进程执行完毕
                p.WaitForExit();
                // WaitForExit above has no timeout, and the exit code is not read, so this message
                // means only that the process started and exited.
                p.Close();
                p.Dispose();
                _errormessage = "转换成功!";
            }
            catch (Exception ex)
            {
                // Start failures, such as a wrong account or password, are recorded here instead
                // of being thrown.
                _iserror = true;
                _errormessage = ex.ToString();
            }
        }
    }
}
