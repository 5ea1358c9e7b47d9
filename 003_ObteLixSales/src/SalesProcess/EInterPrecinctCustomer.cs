namespace ObteLix.Sales.SalesProcess
{
    /// <summary>
    /// 客户状态
    /// </summary>
    public enum ECustomerState
    {
        /// <summary>
        /// Starts at 1, so 0 is not a defined state.
        /// </summary>
        WenXun = 1,         //问询
        KanFang = 2,        //看房
        YuYue = 3,          //预约
        RenGou = 4,         //认购
        QianYue = 5,        //签约
        QiuShi = 6,         //求实
    }

    /// <summary>
    /// 判断客户是否来自置业顾问介绍
    /// </summary>
    public enum EIsCustomerToIntro
    {
        /// <summary>
        /// No is 1 and Yes is 2, so do not treat the value as a boolean 0/1.
        /// </summary>
        No = 1,         //未打
        Yes = 2,        //已打
    }

    /// <summary>
    /// 判断客户是否当前小区业主
    /// </summary>
    public enum EIsPrecinctProprietor
    {
        /// <summary>
        /// Here 0 means unknown and 2 means no, which is the reverse of the layout in
        /// EIsCustomerToIntro.
        /// </summary>
        UnKnow = 0,		    //未知
        CurrPrecinctProprietor = 1,		//当前小区业主
        No = 2,				//否
        CurrCompanyProprietor = 3		//当前公司业主
    }



}
