namespace SydeBex.Entity.Association
{
    //项目类型集合
    public class SonProperty
    {
        //类型
        public int propertyType { get; set; }
        //总面积
        public double buildArea { get; set; }
        //住户数
        public int ProjectHomeNum { get; set; }
        //管理标准
        public double CostStandard { get; set; }
    }
}
