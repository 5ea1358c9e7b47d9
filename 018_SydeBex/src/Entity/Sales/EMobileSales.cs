namespace SydeBex.Entity.Sales
{
    /// <summary>
    /// 销售APP页面(Sales_MobilePageView_Add 记录的 PageID)，无文件给出其值，按声明顺序
    /// </summary>
    public enum EMobilePageName
    {
        /// <summary>
        /// Values are ordinals from 0 in declaration order and are stored as PageID, so add new
        /// pages only at the end.
        /// </summary>
        ToDoProcess,            //待办流程
        MyReserve,              //我的预定页面
        MyContract,             //我的签约页面
        CustomerHome,           //客户首页
        WillTimeoutCustomer,    //即将超时客户
        TimeoutCustomer,        //超时未跟进客户
        InviteToTrack,          //邀约待跟进客户
        BirthdayCustomer,       //客户生日提醒
        MyCustomer,             //我的客户
        NewClue,                //新增客户页面
        ClueDetail,             //客户详情页面
        ClueEdit,               //修改客户信息页面
        MyTrack,                //我的跟进页面
        SalesBriefing,          //销售简报页面
        Album,                  //相册列表页面
        PushMessageList,        //工作提醒列表
        ContractDetail,         //签约详情页面
        JudgeClueBelong,        //客户界定页面
        NearbyCustomer,         //附近客户页面
        CustomerMap,            //客户地图页面
        ClueAnalysis,           //客户分析页面
        BrokerCustomerRank,     //经纪人客户排名页面
        TeamCustomerRank,       //团队客户排名页面
        HouseLoanCount,         //算价次数统计页面
        StaffConcern,           //员工关怀页面
        HouseStatistics,        //成交、存量房源统计页面
        StaffCompleteRank,      //经纪人销售、回款完成指标排名统计页面
        ReserveDetail,          //认购详情页面
        MySmallReserve,         //我的认筹页面
        SmallReserveDetail,     //认筹详情页面
        MyPaid,                 //我的回款页面
        PaidDetail              //回款详情页面
    }

    /// <summary>
    /// 客户列表的来源(SearchSource)：0 为我的客户，其余按声明顺序从 1 起
    /// </summary>
    public enum EMobileSearchSource
    {
        /// <summary>
        /// Starts at 1 because 0 means my customers; reordering changes the values sent as
        /// SearchSource.
        /// </summary>
        WillTimeoutCustomer = 1,    //即将超时客户
        TimeoutCustomer,            //超时未跟进客户
        InviteToTrack,              //邀约待跟进客户
        Birthday                    //客户生日提醒
    }

    /// <summary>
    /// 预定、签约查询的提醒来源(@SearchSource)：0 为不限(Business.cs 传 SearchSource=0)，其余按声明顺序从 1 起
    /// </summary>
    public enum ESearchResource
    {
        NotToContract = 1,      //逾期未签约
        Untreated,              //预定超时
        UnFirstCharge,          //逾期未交首付
        UnContractPaid          //逾期未交清房款
    }

    /// <summary>
    /// 客户的移动来源(IsFromMobile)：0 非移动端、1 销售APP(AddClue)，经纪通取其后
    /// </summary>
    public enum ESalesMobileChannel
    {
        /// <summary>
        /// Fixed at 2 because 0 and 1 are already taken by non-mobile and the sales app.
        /// </summary>
        XZJJT = 2               //经纪通录入
    }
}
