namespace WyglClass.StoreHouse.Common.Enums
{
    /// <summary>
    /// State of a purchase bill (SH_MaterialBuyBill.BillState). A purchase made while approval is
    /// required starts as 待提交 (a draft); otherwise it is stored as 已提交.
    /// </summary>
    public enum EBillState
    {
        待提交 = 0,
        已提交 = 1
    }
}
