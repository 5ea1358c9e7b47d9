namespace ObteLix.Sales.SalesProcess
{
    /// <summary>
    /// 线索提供者类型
    /// </summary>
    public enum EClueProvider
    {
        /// <summary>
        /// Stored as an integer; keep the values fixed.
        /// </summary>
        Consultant = 0,         //置业顾问
        Middleman = 1           //中介
    }

    /// <summary>
    /// 线索添加的途径
    /// </summary>
    public enum EAddActionFlag
    {
        /// <summary>
        /// The values start at 1; 0 is not a defined add path.
        /// </summary>
        Create = 1,                  //线索信息管理-点击新增
        CreateByTrack = 2,           //邀约客户任务-在任务办理中新增
        CreateByImport = 3,          //线索导入
        CreateByUsb = 4,             //U盘导入转入关注
        CreateByRecommend = 5,           //客户推荐
    }


    /// <summary>
    /// 路径来源类型
    /// </summary>
    public enum ECreateTrackTriggerType
    {
        /// <summary>
        /// Starts at 1, so a default 0 matches no trigger type.
        /// </summary>
        AddClue = 1,
        UpdateClue = 2,
        InviteTrack = 3
    }

    /// <summary>
    /// 导出类型
    /// </summary>
    public enum EQueryType
    {
        /// <summary>
        /// Default 0 is the plain query; the other values change the shape of the result set.
        /// </summary>
        Default = 0,                    //默认
        ExcelExport = 1,                //Excel导出
        DataSourceForClue = 2,          //绑定到收藏客户的下拉框
        DataSourceForInformedWay = 3,    //绑定到线索途径的下拉框
        Self                            //本人的客户(移动端)，取下一个值4
    }

    /// <summary>
    /// 转入置业顾问的类型
    /// </summary>
    public enum ESalesClueJudgeWay
    {
        /// <summary>
        /// Starts at 1, so 0 is not a valid way of assigning a clue.
        /// </summary>
        Section = 1,                    //按时间段转入
        Loop = 2,                       //按轮询顺序发送
        Track = 3                       //转入关注
    }

    /// <summary>
    /// 创建小类型
    /// </summary>
    public enum ETrackCreateBy
    {
        /// <summary>
        /// The values are not in declaration order; the stored integers decide the meaning, so keep
        /// them when reordering.
        /// </summary>
        Invite = 0,             //邀约客户
        CreateClue = 3,         //新增线索

        ChangeConsultant = 1,   //线索转让
        Import = 2,             //Excel导入
        USB = 4,                //U盘导入

        TimeOutChange = 5,      //到访超时
        经纪人APP,              //经纪人APP录入（其存储值在任何SQL中都未出现，取下一个值6）
    }

    /// <summary>
    /// 接触方式（SalesCustomerClue.cs 以 visiteWay == 1 判断电话）
    /// </summary>
    public enum EVisiteWay
    {
        Tel = 1                 //电话
    }

    /// <summary>
    /// 跟踪类型（电话接触记为 0，其余为 1）
    /// </summary>
    public enum ETrackType
    {
        Call = 0,               //电话
        IM = 1                  //其他
    }

    /// <summary>
    /// 跟踪方式（其他调用处传 1）
    /// </summary>
    public enum ETrackMethod
    {
        Call = 1                //电话
    }

    /// <summary>
    /// 首次接触方式（FirstVisiteWay=1 为电话，见电转访统计）
    /// </summary>
    public enum EnumVisitWay
    {
        Call = 1                //来电
    }

    /// <summary>
    /// 到访次数
    /// </summary>
    public enum EnumVisitTimes
    {
        First = 1               //首次
    }

    /// <summary>
    /// 线索状态（新客户以 CustomerState 1 开始）
    /// </summary>
    public enum EnumCustomerClueState
    {
        NewClue = 1             //新线索
    }

    /// <summary>
    /// 线索提供者（接 EClueProvider 的 0、1 之后）
    /// </summary>
    public enum EnumCustomerClueProvider
    {
        CallCenter = 2          //呼叫中心
    }

    /// <summary>
    /// 统计口径
    /// </summary>
    public enum EnumSummaryKind
    {
        byMonth = 1,            //按首次接触日期
        byContract = 2          //按合同
    }
}
