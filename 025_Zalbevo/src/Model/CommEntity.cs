namespace Zalbevo.Model
{
    /// <summary>
    /// 状态枚举
    /// </summary>
    public enum StatusType
    {
        /// <summary>
        /// 空
        /// </summary>
        NULL = -1,
        /// <summary>
        /// 已删除
        /// </summary>
        DELETE = 0,
        /// <summary>
        /// 正常
        /// </summary>
        NORMAL = 1,
        /// <summary>
        /// 审核
        /// </summary>
        AUDIT = 2,
        /// <summary>
        /// 展示
        /// </summary>
        DISPLAY = 3
    }
    /// <summary>
    /// 审核状态
    /// </summary>
    public enum RecStatusType
    {
        /// <summary>
        /// 空
        /// </summary>
        NULL = -1,
        /// <summary>
        /// 初始
        /// </summary>
        INITIALIZE = 0,       
        /// <summary>
        /// 审核
        /// </summary>
        AUDIT=1,
        /// <summary>
        /// 通过
        /// </summary>
        PASS=2,
        /// <summary>
        /// 锁定
        /// </summary>
        LOCK=3
    }
    /// <summary>
    /// 处理状态
    /// </summary>
    public enum ChangeStatusType
    {
        /// <summary>
        /// 空
        /// </summary>
        NULL = -1,
        /// <summary>
        /// 未处理
        /// </summary>
        UNTREATED = 0,
        /// <summary>
        /// 处理中
        /// </summary>
        PROCESSING = 1,
        /// <summary>
        /// 已经处理
        /// </summary>
        DISPOSED = 2
    }
    /// <summary>
    /// 标识类型
    /// </summary>
    public enum LandType
    {
        /// <summary>
        /// 空
        /// </summary>
        NULL = -1,
        /// <summary>
        /// 备案
        /// </summary>
        RESERVE = 0,
        /// <summary>
        /// 公告
        /// </summary>
        BULLETIN=1,
        /// <summary>
        /// 成交
        /// </summary>
        CLINCH=2
    }
    /// <summary>
    /// 商品附件类型
    /// </summary>
    public enum ProductFilesType
    {        
       /// <summary>
        /// 空
        /// </summary>
        NULL = -1,
        /// <summary>
        /// 规格图
        /// </summary>
        SIZECHART = 0,
        /// <summary>
        /// 场景区分
        /// </summary>
        SCENESARE=1
    }
    /// <summary>
    /// 文件类型
    /// </summary>
    public enum FileType
    {
        /// <summary>
        /// 空
        /// </summary>
        NULL = -1,
        /// <summary>
        /// 图片
        /// </summary>
        IMAGE=0,
        /// <summary>
        /// 视频
        /// </summary>
        VIDEO=1,
        /// <summary>
        /// 文本
        /// </summary>
        TEXT=2,
        /// <summary>
        /// Word
        /// </summary>
        WORD=3,
        /// <summary>
        /// Excel
        /// </summary>
        EXCEL=4,
        /// <summary>
        /// Flash
        /// </summary>
        SWF=5,
        /// <summary>
        /// PowerPoint
        /// </summary>
        PPT=6,
        /// <summary>
        /// Pdf
        /// </summary>
        PDF=7,
        /// <summary>
        /// 其他
        /// </summary>
        ELSE=8
    }
    /// <summary>
    /// 排序方式
    /// </summary>
    public enum OrderType
    {
        /// <summary>
        /// 升
        /// </summary>
        Asc=0,
        /// <summary>
        /// 降
        /// </summary>
        Desc=1
    }
    /// <summary>
    /// 地图位置
    /// </summary>
    public enum MapPositionType
    {
        /// <summary>
        /// 空
        /// </summary>
        NULL = -1,
        /// <summary>
        /// 带范围的中心点坐标
        /// </summary>
        CENTER = 0,   
     
        /// <summary>
        /// 带范围的锚点坐标
        /// </summary>
        ANCHOR = 1,      
 
        /// <summary>
        /// 地图区域（路段）
        /// </summary>
        AREA = 2  
        
    }
}
