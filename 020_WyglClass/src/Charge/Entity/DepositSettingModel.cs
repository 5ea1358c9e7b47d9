namespace WyglClass.Charge.Entity
{
    /// <summary>
    /// 押金设置：one row of Wygl_Charge_DepostSetting with its house, type name and operator.
    /// </summary>
    public class DepositSettingModel
    {
        public long HouseID { get; set; }
        public string HouseName { get; set; }
        public long PrecinctID { get; set; }
        public string DepositType { get; set; }
        public string DepositTypeName { get; set; }
        public decimal DepositBalance { get; set; }
        public string OperationDate { get; set; }
        public long UserID { get; set; }
        public string UserName { get; set; }
    }
}
