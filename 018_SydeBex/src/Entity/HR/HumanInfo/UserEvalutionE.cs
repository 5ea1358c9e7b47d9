namespace SydeBex.Entity.HR.HumanInfo
{
    /// <summary>
    /// Evaluation row where every field, score and date included, is text, so nothing here is
    /// parsed or range-checked.
    /// </summary>
    public class UserEvalutionE
    {
        #region Property  

        /// <summary>
        /// 用户姓名
        /// </summary>
        public string UserName
        {
            get;
            set;
        }

        /// <summary>
        /// 证书名称
        /// </summary>
        public string CertificateName
        {
            get;
            set;
        }

        /// <summary>
        /// 职称
        /// </summary>
        public string PostTitle
        {
            get;
            set;
        }

        /// <summary>
        /// 考核年份
        /// </summary>
        public string Year
        {
            // Held as text, so an empty or non-numeric year is accepted.
            get;
            set;
        }


        /// <summary>
        /// 考核类型(年终考核、新进人员考核、晋升考核等)
        /// </summary>
        public string Kind
        {
            get;
            set;
        }

        /// <summary>
        /// 考核日期
        /// </summary>
        public string KindDate
        {
            // Stored as text, not DateTime, so no date format is enforced.
            get;
            set;
        }

        /// <summary>
        /// 评价
        /// </summary>
        public string Evaluation
        {
            get;
            set;
        }

        /// <summary>
        ///  是否面谈
        /// </summary>
        public string IsInterview
        {
            get;
            set;
        }

        /// <summary>
        /// 评定得分
        /// </summary>
        public string EvaluatorScore
        {
            // Stored as text; compare numerically only after parsing.
            get;
            set;
        }

        /// <summary>
        /// 评定人姓名
        /// </summary>
        public string EvaluatorUserName
        {
            get;
            set;
        }

        /// <summary>
        /// 评定人证书名称
        /// </summary>
        public string EvaluatorCertificateName
        {
            get;
            set;
        }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark
        {
            get;
            set;
        }

        /// <summary>
        /// 员工ID
        /// </summary>
        public string UserID
        {
            // A string here, unlike the long UserID of UserFamilyInfoE; convert when joining the
            // two.
            get;
            set;
        }

        #endregion
    }
}
