namespace SydeBex.Entity.Sales
{
    /// <summary>
    /// 项目图片实体类
    /// </summary>
    public class PrecinctImageQuery
    {
        /// <summary>
        /// This holds the project and image category used to filter project images.
        /// </summary>
        private long precinctID;//项目ID
        /// <summary>
        /// The type codes are plain ints with no check, so the default of 0 matches none of the
        /// listed codes.
        /// </summary>
        private int typeID;//项目类型 201施工图201沙盘202展示图 203走势图

        /// <summary>
        /// 项目ID
        /// </summary>
        public long PrecinctID
        {
            get { return precinctID; }
            set { precinctID = value; }
        }
        /// <summary>
        /// 项目类型 201施工图201沙盘202展示图 203走势图
        /// </summary>
        public int TypeID
        {
            get { return typeID; }
            set { typeID = value; }
        }
    }
}
