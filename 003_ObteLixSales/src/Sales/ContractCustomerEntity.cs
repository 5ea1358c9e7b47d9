namespace ObteLix.Sales.Sales
{
    /// <summary>
    /// Buyer on a contract. Only CustomerID is numeric; every other value, Birthday included, is a
    /// plain string, so nothing here checks formats. IDType and Gender hold codes, and IDTypeName
    /// and GenderName hold their display text. The pairs are set separately, so a changed code does
    /// not update its name.
    /// </summary>
    public class ContractCustomerEntity
    {
        /// <summary>
        /// 客户ID
        /// </summary>
        public long CustomerID { get; set; }
        /// <summary>
        /// 客户名称
        /// </summary>
        public string CustomerName { get; set; }
        /// <summary>
        /// 证件类型
        /// </summary>
        public string IDType { get; set; }
        /// <summary>
        /// 证件类型名称
        /// </summary>
        public string IDTypeName { get; set; }
        /// <summary>
        /// 证件号
        /// </summary>
        public string IDNumber { get; set; }
        /// <summary>
        /// 性别
        /// </summary>
        public string Gender { get; set; }
        /// <summary>
        /// 性别名称
        /// </summary>
        public string GenderName { get; set; }
        /// <summary>
        /// 生日
        /// </summary>
        public string Birthday { get; set; }
        /// <summary>
        /// 手机
        /// </summary>
        public string MobilePhone { get; set; }
        /// <summary>
        /// 座机
        /// </summary>
        public string HomePhone { get; set; }
        /// <summary>
        /// 邮箱
        /// </summary>
        public string MailAddress { get; set; }
        /// <summary>
        /// 邮编
        /// </summary>
        public string PostCode { get; set; }

    }
}
