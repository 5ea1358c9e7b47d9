/*
 * Lists identity document types. The stored values skip 8, 10 and 11, so the numbers are not
 * contiguous.
 */
namespace ObteLix.Sales
{
    /// <summary>
    /// 证件类型
    /// </summary>
    public enum IDType
    {
        身份证 = 0,
        护照 = 1,
        军官证 = 2,
        士兵证 = 3,
        港澳台居民通行往来证 = 4,
        临时身份证 = 5,
        户口簿 = 6,
        其他 = 7,
        警官证 = 9,
        外国人居留证 = 12,
    }
}
