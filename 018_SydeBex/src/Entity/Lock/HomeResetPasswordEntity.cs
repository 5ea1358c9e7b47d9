/*
 * Two plain carriers: one holds a mobile phone, verification code and new password together, and
 * the other holds a mobile phone and an error text. Neither class checks or transforms its values.
 */
using System;
using System.Web;

namespace SydeBex.Entity.Lock
{
    /// <summary>
    /// 验证口令好后，重置密码实体
    /// </summary>
    public class HomeResetPasswordEntity
    {
        private String _mobilephone;
        public String MobilePhone
        {
            get { return _mobilephone; }
            set { _mobilephone = value; }
        }

        private String _verificationcode;
        public String VerificationCode
        {
            get { return _verificationcode; }
            set { _verificationcode = value; }
        }

        /// <summary>
        /// The password is kept exactly as assigned; no hashing, trimming or length check happens
        /// in this class.
        /// </summary>
        private String _password;
        public String PassWord
        {
            get { return _password; }
            set { _password = value; }
        }
    }
    /// <summary>
    /// Values are stored as given, so null or empty fields reach whoever reads them.
    /// </summary>
    public class HomeAddLockErrorReportEntity
    {
        private String _mobilephone;
        public String MobilePhone
        {
            get { return _mobilephone; }
            set { _mobilephone = value; }
        }


        private String _lockerrorcontent;
        public String LockErrorContent
        {
            get { return _lockerrorcontent; }
            set { _lockerrorcontent = value; }
        }
    }
}
