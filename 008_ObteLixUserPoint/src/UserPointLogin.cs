/*
 * Supports card-holder sign-in for the point system. Login passes the encrypted password to a
 * stored procedure, with a flag set when the password equals the last six characters of the card
 * id. ValidateUser checks a card against a phone number. GetRandomCode creates a six-digit code,
 * queues a text message into CRM_MessageSend and stores the code for 30 minutes, replacing earlier
 * codes. ValidateRandomPwd and ModifyPwd leave their checks to stored procedures and return the
 * procedure's code.
 */
using System;
using System.Linq;
using System.Text;
using COSystemLib;
using COSystemLib.Base;
using System.Data;
using COSystemLib.Object.BaseObjects.CommonBase;
using System.Web;
using System.Web.UI;
using COSystemLib.Ado;

namespace ObteLix.UserPoint
{
    public class UserPointLogin
    {
        /// <summary>
        /// Returns the table filled by Crm_UserPoint_Login and discards its ReturnCode. The
        /// default-password comparison uses the plain text before pwd is encrypted.
        /// </summary>
        public DataTable Login(string cardId, string pwd)
        {
            int isDefault = 0;
            string password = string.Empty;
            // Card ids shorter than six characters skip the check and keep isDefault at 0. For the
            // card "88001234567", the default password is "234567".
            if (cardId.Length >= 6)
            {
                password = cardId.Substring(cardId.Length - 6, 6);
                if (password.Equals(pwd))
                {
                    isDefault = 1;
                }
            }
            DataTable dt = new DataTable();

            ParameterList p = new ParameterList();
            p.addParameter("@CardID", SqlDbType.VarChar, 20, cardId);
            p.addParameter("@Pwd", SqlDbType.VarChar, 50, PublicFuction.Encrypt(pwd));
            p.addParameter("@IsDefault", SqlDbType.Int, 0, isDefault);
            ReturnCode rc = DataSource.RunProc("Crm_UserPoint_Login", p, dt);

            return dt;
        }

        /// <summary>
        /// 验证用户
        /// </summary>
        /// <param name="cardId">用户卡号</param>
        /// <param name="mobilePhone">手机号</param>
        /// <returns></returns>
        public bool ValidateUser(string cardId, string mobilePhone)
        {
            bool returnFlag = false;
            DataTable dt = new DataTable();
            StringBuilder sb = new StringBuilder();
            // Uses the newest non-cancelled Sales_Coupons row for the card. If none exists, it
            // falls back to System_Users rows whose PostTitle equals the card id.
            sb.Append("if exists(select top 1 * from Sales_Coupons where CardID = @CardID and IsCanceled = 0 order by SendDate desc)\r\n"); 
            sb.Append("begin\r\n");
            sb.Append("select top 1 * from Sales_Coupons where CardID = @CardID and IsCanceled = 0 order by SendDate desc\r\n"); 
            sb.Append("end\r\n");
            sb.Append("else\r\n");
            sb.Append("begin\r\n");
            sb.Append("select * from System_Users where PostTitle = @CardID\r\n");
            sb.Append("end");

            ParameterList p = new ParameterList();
            p.addParameter("@CardID", SqlDbType.VarChar, 50, cardId);
            DataSource.Query(sb.ToString(), p, dt);
            if (dt != null && dt.Rows.Count > 0)
            {
                // The match must be exact, with no trimming or reformatting. Only the first row is
                // checked, and that row must have a MobilePhone column.
                if (mobilePhone.Equals(dt.Rows[0]["MobilePhone"].ToString()))
                {
                    returnFlag = true;
                }
            }
            return returnFlag;
        }

        public int GetRandomCode(string cardId, string mobilePhone)
        {
            SystemSendMobile td = new SystemSendMobile();
            string randomPwd = CreateRandomPwd(6);
            string msgTemplate = GetMsgTemplate();
            // The template receives four phone digits as {0} and the code as {1}. Substring(7, 4)
            // needs at least 11 characters; "13812345678" gives "5678".
            msgTemplate = string.Format(msgTemplate, mobilePhone.Substring(7, 4), randomPwd);
            int code = SendMsg(mobilePhone, msgTemplate).Code;
            // The message is queued before the code is stored. The result of AddRandomPwd is
            // ignored, so the return value reflects only the insert into the message queue.
            AddRandomPwd(cardId, mobilePhone, randomPwd);
            return code;
        }

        public ReturnCode SendMsg(string phoneNum, string content)
        {
            // Only adds a row to the CRM_MessageSend queue; nothing here sends the message itself.
            string sql = "insert into CRM_MessageSend(Destination,MessageContent)values(@Destination,@MessageContent)";
            ParameterList p = new ParameterList();
            p.addParameter("@Destination", SqlDbType.VarChar, 12, phoneNum);
            p.addParameter("@MessageContent", SqlDbType.VarChar, content.Length + 1, content);
            return DataSource.Execute(sql, p);
        }

        public string GetMsgTemplate()
        {
            string template = string.Empty;
            DataTable dt = new DataTable();
            // Takes ParamValue from the first row of that parameter type. If there is none, the
            // template is empty and so is the message.
            string sql = "select * from System_ParamValue where ParamTypeId = 20000000";
            DataSource.Query(sql, null, dt);
            if (dt != null && dt.Rows.Count > 0)
            {
                template = dt.Rows[0]["ParamValue"].ToString();
            }
            return template;
        }

        public bool AddRandomPwd(string cardId, string mobilePhone, string randomPwd)
        {
            // Deletes and inserts in one batch, so each card and phone pair holds at most one
            // code. Its expiry is 30 minutes after the calling machine's local time.
            string sql = "delete from CRM_CustomerRandomPassWord where MobilePhone = @MobilePhone and CardID = @CardID \r\n" +
                         "insert into CRM_CustomerRandomPassWord(CardID,MobilePhone,RandomPassWord,ValidTime)values(@CardID,@MobilePhone,@RandomPassWord,@ValidTime)";
            ParameterList p = new ParameterList();
            p.addParameter("@CardID", SqlDbType.VarChar, 20, cardId);
            p.addParameter("@MobilePhone", SqlDbType.VarChar, 20, mobilePhone);
            p.addParameter("@RandomPassWord", SqlDbType.VarChar, 6, randomPwd);
            p.addParameter("@ValidTime", SqlDbType.DateTime, 0, DateTime.Now.AddMinutes(30));
            ReturnCode rc = DataSource.Execute(sql,p);
            // Success is signalled only by a Code of 100.
            return rc.Code==100?true:false;
        }

        /// <summary>
        /// 验证验证码
        /// </summary>
        /// <param name="mobilePhone">手机号</param>
        /// <param name="randomCode">随机码</param>
        /// <returns>>-9030：随机数错误;-9020:与上次的验证码不一样，请将查看上一次的验证码;-9010:与上次的验证码不一样，随机数错误，请将查看上一次的验证码</returns>
        public int ValidateRandomPwd(string mobilePhone, string randomCode)
        {
            ParameterList p = new ParameterList();
            p.addParameter("@MobilePhone", SqlDbType.VarChar, 20, mobilePhone);
            p.addParameter("@RandomCode", SqlDbType.VarChar, 6, randomCode);
            ReturnCode rc = DataSource.RunProc("Crm_UserPoint_ValidateRandomPwd", p);
            return rc.Code;
        }

        /// <summary>
        /// 修改密码
        /// </summary>
        /// <param name="cardId">卡号</param>
        /// <param name="oldPwd">旧密码</param>
        /// <param name="newPwd">新密码</param>
        /// <returns>-9030：此用户不存在;-9020:旧密码不正确;-9010:新密码已被使用过</returns>
        public int ModifyPwd(string cardId, string oldPwd, string newPwd)
        {
            DataTable dt = new DataTable();

            ParameterList p = new ParameterList();
            p.addParameter("@CardId", SqlDbType.VarChar, 20, cardId);
            // An empty old password is sent as an empty string instead of being encrypted. The
            // two-argument overload uses this to change a password without the old one.
            p.addParameter("@OldPwd", SqlDbType.VarChar, 50, oldPwd == "" ? "" : PublicFuction.Encrypt(oldPwd));
            p.addParameter("@NewPwd", SqlDbType.VarChar, 50, PublicFuction.Encrypt(newPwd));
            ReturnCode rc = DataSource.RunProc("Crm_UserPoint_ModifyPwd", p, dt);
            return rc.Code;
        }

        public int ModifyPwd(string cardId, string newPwd)
        {
            return ModifyPwd(cardId, "", newPwd);
        }

        private string CreateRandomPwd(int length)
        {
            StringBuilder sb = new StringBuilder();
            char[] numChar = { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9' };
            // Each digit takes four random bytes as an unsigned integer, modulo 10. For example, a
            // value of 4294967295 yields '5'.
            using (System.Security.Cryptography.RNGCryptoServiceProvider ro = new System.Security.Cryptography.RNGCryptoServiceProvider())
            {
                byte[] buffer = new byte[4];
                for (int i = 0; i < length; i++)
                {
                    ro.GetBytes(buffer);
                    sb.Append(numChar[BitConverter.ToUInt32(buffer, 0) % 10]);
                }
            }
            return sb.ToString();
        }
    }
}
