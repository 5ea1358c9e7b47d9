/*
 * Sends one e-mail over SMTP from settings held in public properties. Send checks the server host
 * and that the SMTP user looks like an e-mail address. It then builds a MailMessage with the
 * attachments and only the recipients that pass IsEmail, and sends it with the given credentials.
 * Validation and SMTP failures set Error and ErrorMsg and return false; these are never cleared,
 * so a reused instance keeps reporting an old error. Other exceptions, such as a null Recipient,
 * an unreadable attachment or a bad From address, escape Send.
 */
using System;
using System.Net.Mail;
using System.Text;

namespace Zalbevo.Common.Mail
{
    /// <summary>
    /// 邮件发送类
    /// </summary>
    public class PostMail
    {
        private string _subject = "";
        /// <summary>
        /// 邮件主题
        /// </summary>
        public string Subject
        {
            get { return _subject; }
            set { _subject = value; }
        }

        private string _body = "";
        /// <summary>
        /// 邮件内容
        /// </summary>
        public string Body
        {
            get { return _body; }
            set { _body = value; }
        }

        private string _from="";
        /// <summary>
        /// 发件箱地址
        /// </summary>
        public string From
        {
            get { return _from; }
            set { _from = value; }
        }

        private string _fromName="";
        /// <summary>
        /// 发件箱标题
        /// </summary>
        public string FromName
        {
            get { return _fromName; }
            set { _fromName = value; }
        }

        private string _recipientName="";
        /// <summary>
        /// 收件箱名称
        /// </summary>
        public string RecipientName
        {
            get { return _recipientName; }
            set { _recipientName = value; }
        }

        private string _mailDomain="";
        /// <summary>
        /// 邮箱域
        /// </summary>
        public string MailDomain
        {
            get { return _mailDomain; }
            set { _mailDomain = value; }
        }

        /// <summary>
        /// Port 25 sends without SSL; Send turns on SSL for any other port.
        /// </summary>
        private int _mailserverport = 25;
        /// <summary>
        /// 服务器端口
        /// </summary>
        public int Mailserverport
        {
            get { return _mailserverport; }
            set { _mailserverport = value; }
        }

        private string _username="";
        /// <summary>
        /// SMTP验证用户
        /// </summary>
        public string Username
        {
            get { return _username; }
            set { _username = value; }
        }

        private string _password="";
        /// <summary>
        /// SMTP验证密码
        /// </summary>
        public string Password
        {
            get { return _password; }
            set { _password = value; }
        }

        private bool _html=true;
        /// <summary>
        /// 是否Html格式
        /// </summary>
        public bool Html
        {
            get { return _html; }
            set { _html = value; }
        }
        
        /// <summary>
        /// Must be set before Send, which reads its Length without a null check.
        /// </summary>
        private string[] _recipient=null;
        /// <summary>
        /// 收件箱地址
        /// </summary>
        public string[] Recipient
        {
            get { return _recipient; }
            set { _recipient = value; }
        }
        
        /// <summary>
        /// Holds file paths; each one is opened as an Attachment, and a missing file throws out of
        /// Send.
        /// </summary>
        private string[] _attms=null;
        /// <summary>
        /// 附件路径
        /// </summary>
        public string[] Attms
        {
            get { return _attms; }
            set { _attms = value; }
        }

        private bool _error = false;
        /// <summary>
        /// 发送是否有错误
        /// </summary>
        public bool Error
        {
            get { return _error; }
        }

        private string _errorMsg = "";
        /// <summary>
        /// 发送错误信息
        /// </summary>
        public string ErrorMsg
        {
            get { return _errorMsg; }
        }

        private string Base64Encode(string value)
        {
            byte[] buffer = Encoding.Default.GetBytes(value);
            return Convert.ToBase64String(buffer);
        }

        /// <summary>
        /// 验证是否为E-mail格式
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        public bool IsEmail(string val)
        {
            return Utils.IsMatch(val, @"^\w+([-+.]\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*$");
        }

        /// <summary>
        /// 发送邮件,注意邮件格式由程序自动判断
        /// </summary>
        /// <returns></returns>
        public bool Send()
        {
            if(MailDomain.Equals(""))
            {
                _error = true;
                _errorMsg = "邮箱域不能为空";
                return false;
            }
            // The SMTP login must itself be in e-mail form, not just non-empty.
            if (Username.Equals("") || !IsEmail(Username))
            {
                _error = true;
                _errorMsg = "SMTP用户为空或不是Email格式";
                return false;
            }
            MailMessage mailmessage = new MailMessage();
            Encoding chinseencoding = Encoding.GetEncoding("gb2312");
            // gb2312 encodes the display name. An empty or malformed From makes MailAddress throw,
            // and Send does not catch it.
            mailmessage.From = new MailAddress(From, FromName, chinseencoding);
            //增加附件
            int i=0;
            if (_attms != null)
            {
                for (i = 0; i < _attms.Length; i++)
                {
                    Attachment attachmentaa = new Attachment(_attms[i]);
                    mailmessage.Attachments.Add(attachmentaa);
                }
            }
            int ok = 0;
            //收件人地址
            for (i = 0; i < _recipient.Length; i++)
            {
                if (IsEmail(_recipient[i]))
                {
                    mailmessage.To.Add(_recipient[i]);
                    ok++;
                }
            }
            if (ok < 1)
            {
                _error = true;
                _errorMsg = "收件人地址至少要填写一个";
                return false;
            }
            mailmessage.Subject = Subject;
            //设置邮件主体
            mailmessage.IsBodyHtml = Html;
            mailmessage.Body = Body;
            mailmessage.Priority = System.Net.Mail.MailPriority.Normal;
            // The body uses gb2312 like the sender name; the Html flag decides whether it is
            // marked as HTML.
            mailmessage.BodyEncoding = Encoding.GetEncoding("gb2312");
            //邮件发送
            SmtpClient smtpclient = new SmtpClient();
            smtpclient.Host = MailDomain;
            smtpclient.Port = Mailserverport;
            //如果需要验证
            smtpclient.Credentials = new System.Net.NetworkCredential(Username, Password);
            // Any port but 25 turns on SSL, for example 465 or 587.
            if (!Mailserverport.Equals(25))
            {
                smtpclient.EnableSsl = true;
            }
            try
            {
                smtpclient.Send(mailmessage);
            }
            catch (SmtpException err)
            {
                // Only SmtpException is caught here, and its message becomes ErrorMsg.
                _error = true;
                _errorMsg = err.Message.ToString();
                return false;
            }
            return true;
        }
    }
}
