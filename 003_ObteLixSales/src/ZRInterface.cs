using COSystemLib;
using COSystemLib.Base;
using COSystemLib.Ado;

namespace Obtelix.Sales
{
    #region 正人返回正确实体
    /// <summary>
    /// 正人返回正确实体
    /// </summary>
    public class ZRReturnEntity
    {
        /// <summary>
        /// 结果代码 0是正确其他是错误
        /// </summary>
        public string code;
        /// <summary>
        /// 错误消息
        /// </summary>
        public string msg;
    }
    /// <summary>
    /// 登陆返回实体
    /// </summary>
    public class ZRLoginReturnEntity : ZRReturnEntity
    {
        /// <summary>
        /// 结果
        /// </summary>
        public ZRLoginDataReturnEntity data;

    }
    /// <summary>
    /// 登陆返回实体
    /// </summary>
    public class ZRLoginDataReturnEntity
    {
        /// <summary>
        /// 云客云用户ID
        /// </summary>
        public string userid;
        /// <summary>
        /// 授权token
        /// </summary>
        public string access_token;
        /// <summary>
        /// 用户名称
        /// </summary>
        public string username;
        /// <summary>
        /// 用户性别
        /// </summary>
        public string sex;
        /// <summary>
        /// 用户头像
        /// </summary>
        public string logo;
        /// <summary>
        /// 昵称
        /// </summary>
        public string nickname;
        /// <summary>
        /// 简介
        /// </summary>
        public string intro;
        /// <summary>
        /// 用户城市
        /// </summary>
        public string userLogo;
        /// <summary>
        /// 城市ID
        /// </summary>
        public string Interests;

    }

    /// <summary>
    /// 项目
    /// </summary>
    public class ZRProjectEntity
    {
        /// <summary>
        /// 项目ID
        /// </summary>
        public string projectId;
        /// <summary>
        /// 城市
        /// </summary>
        public string city;
        /// <summary>
        /// 城市全称，带上省份
        /// </summary>
        public string cityFullName;
        /// <summary>
        /// 区域
        /// </summary>
        public string area;
        /// <summary>
        /// 建筑类型--逗号
        /// </summary>
        public string buildType;
        /// <summary>
        /// 楼盘类型--逗号，
        /// </summary>
        public string houseType;
        /// <summary>
        /// 物业类型
        /// </summary>
        public string propertyType;
        /// <summary>
        /// 主力户型
        /// </summary>
        public string mainLayout;
        /// <summary>
        /// 项目名称--完整，带别名
        /// </summary>
        public string projectName;
        /// <summary>
        /// 单价最低值（折前优惠均价，用于匹配项目之间的关联）
        /// </summary>
        public int avgPrice;
        /// <summary>
        /// 单价最高值（折前优惠均价，用于匹配项目之间的关联）
        /// </summary>
        public int maxAvgPrice;
        /// <summary>
        /// 建筑面积--/（单位：c㎡, 格式：开始面积-结束面积）
        /// </summary>
        public string houseArea;
        /// <summary>
        /// 项目图片（一寸图片）
        /// </summary>
        public string logo;
        /// <summary>
        /// 开盘时间--1899-12-30
        /// </summary>
        public string saleTime;
        /// <summary>
        /// 交付时间 --1899-12-30
        /// </summary>
        public string InTime;
        /// <summary>
        /// '是否收藏
        /// </summary>
        public string isFavorite;
        /// <summary>
        /// 交付标准
        /// </summary>
        public string decoration;
        /// <summary>
        /// 项目介绍--富文本
        /// </summary>
        public string descript;
        /// <summary>
        /// 售楼示范地址
        /// </summary>
        public string saleAddress;
        /// <summary>
        /// 案场坐标（格式：经度+纬度）
        /// </summary>
        public string areaPoing;
        /// <summary>
        /// 区片
        /// </summary>
        public string marea;
        /// <summary>
        /// 售楼电话
        /// </summary>
        public string telephone;
        /// <summary>
        /// 卖点亮点--逗号分割
        /// </summary>
        public string goodness;
        /// <summary>
        /// 建材
        /// </summary>
        public string buildMaterial;
        /// <summary>
        /// 交通状况
        /// </summary>
        public string trafficDesc;
        /// <summary>
        /// 付款方式
        /// </summary>
        public string payDesc;
        /// <summary>
        /// 产权类型
        /// </summary>
        public string rightType;
        /// <summary>
        /// 产权年限--/年（完整，带文字）
        /// </summary>
        public string rightYear;
        /// <summary>
        /// 项目地址
        /// </summary>
        public string BuildAddress;
        /// <summary>
        /// 物业费最低标准（元/平每月）--带数字
        /// </summary>
        public string PropertyCost;
        /// <summary>
        /// 物业费最高标准（元/平每月）--带数字
        /// </summary>
        public string maxPropertyCost;
        /// <summary>
        /// 开发商
        /// </summary>
        public string developer;
        /// <summary>
        /// 车位详情--带比例数字
        /// </summary>
        public string carDesc;
        /// <summary>
        /// 建筑年代
        /// </summary>
        public string buildTime;
        /// <summary>
        /// 建造进度
        /// </summary>
        public string buildProgress;
        /// <summary>
        /// 销售状态--未售/在售/售罄
        /// </summary>
        public string saleStatus;
        /// <summary>
        /// 竣工状态--未竣工/已竣工
        /// </summary>
        public string projectComplete;
        /// <summary>
        /// 停车位比例--带字符比如：1:0.5
        /// </summary>
        public string carRadio;
        /// <summary>
        /// 车位數量
        /// </summary>
        public int carNumber;
        /// <summary>
        /// 绿化率-带百分号
        /// </summary>
        public string greenRatio;
    }
    /// <summary>
    /// 项目图片
    /// </summary>
    public class ZRProjectImageEntity
    {
        /// <summary>
        /// 项目ID
        /// </summary>
        public string projectId;
        /// <summary>
        /// 图片ID，如果和之前图片ID统一表示更新，否则新增
        /// </summary>
        public string imgId;
        /// <summary>
        /// 图片类型
        /// </summary>
        public string imgType;
        /// <summary>
        /// 图片描述
        /// </summary>
        public string imgDesc;
        /// <summary>
        /// 图片地址
        /// </summary>
        public string imgUrl;
    }
    #endregion 正人返回正确实体
}
