namespace ObteLix.Sales.SalesProcess
{
    /// <summary>
    /// 买房目的（单选）
    /// </summary>
    public enum EBuyPurpose
    {
        /// <summary>
        /// Starts at 1, so 0 means no answer was given.
        /// </summary>
        GaiShan = 1,
        Zhiye = 2,
        TouZi = 3,
        Qita = 4
    }

    /// <summary>
    /// 房屋规格要求（单选）
    /// </summary>
    public enum EHouseArea
    {
        LessThen100 = 1, //100及以下
        G100L120 = 2,
        G120L140 = 3,
        /// <summary>
        /// G140L160 was given value 10 while its neighbours keep 3 and 4; sort by range, not by
        /// value.
        /// </summary>
        G140L160 = 10,
        G160L180 = 4,
        G180L200 = 5,
        G200L220 = 6,
        G220L250 = 7,
        G250L300 = 8,
        G300 = 9, //300以上
        /// <summary>
        /// 99 means unknown and must be left out of range comparisons.
        /// </summary>
        UnKnow = 99, //未知
    }

    /// <summary>
    /// 物业类型（单选）
    /// </summary>
    public enum EPropertyType
    {
        DuoCeng = 1,
        XiaoGaoCeng = 2,
        GaoCeng = 3,
        BieShu = 4,
        /// <summary>
        /// The values skip numbers; 99 means unknown.
        /// </summary>
        PaiWu = 11,
        XieZiLou = 20,
        WeiZhi = 99 //未知
    }

    /// <summary>
    /// 生活偏好（单选）
    /// </summary>
    public enum ELiveStyle
    {
        Single = 1, //单身公寓
        Couples = 2, //小两口居住
        CouplesAndChilren = 3, //三口之家
        WithParents = 4, //五口及以下与父母同住
        WithOffspring = 5, //五口及以下与孩子同住
        /// <summary>
        /// 99 means unknown.
        /// </summary>
        UnKnow = 99, //未知
    }

    /// <summary>
    /// 可接受价格（单选）
    /// </summary>
    public enum ECanAcceptPrice
    {
        LessThan300 = 1, //300万及以下
        G300L400 = 2,
        G400L500 = 3,
        G500L600 = 4,
        G600L800 = 5,
        GreaterThan800 = 6,
        /// <summary>
        /// 99 means unknown; the prices go up with the value from 1 to 6.
        /// </summary>
        UnKnow = 99, //未知
    }
}
