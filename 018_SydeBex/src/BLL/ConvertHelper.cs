namespace SydeBex.BLL
{
    /// <summary>
    /// 把查询结果的行按列名填到实体的同名属性上：COSystemLib.Common.ConvertHelper 在 SydeBex.BLL 下的名字
    /// </summary>
    public class ConvertHelper<T> : COSystemLib.Common.ConvertHelper<T> where T : new()
    {
    }
}
