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
        DataSourceForInformedWay = 3    //绑定到线索途径的下拉框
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
    }


}
