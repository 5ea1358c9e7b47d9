/*
 * Declares three enumerations for contract signing status, loan combination flag and house type,
 * each stored as consecutive integers starting at 0.
 */
namespace ObteLix.Sales
{
    //签署状态枚举
    public enum CnoStatus
    {
        签约 = 0,
        已解除 = 1,
        无效 = 2,
        已退房 = 3,
        已换房 = 4,
        已更名 = 5
    }
    //组合标识
    public enum CombFalg
    {
        一手住房贷款 = 0,
        二手纯商贷款 = 1,
        二手纯市公贷款 = 2,
        二手纯省公贷款 = 3,
        二手商业_市公组合 = 4,
        二手商业_省公组合 = 5,
    }
    //房屋类型
    public enum HouseType
    {
        普通住宅 = 0,
        非普通住宅 = 1,
        非住宅 = 2
    }
}
