/*
 * Describes one material class as an ID with a name and a code. It only stores these values and
 * checks none of them.
 */
namespace WyglClass.StoreHouseNew.Entity
{
    /// <summary>
    /// 类
    /// </summary>
    public class CommonMaterialClassE
    {


        /// <summary>
        /// A long defaulting to 0, so an object that was never assigned an ID reads as ID 0.
        /// </summary>
        private long m_ID;

        /// <summary>
        /// id
        /// </summary>
        public long ID
        {
            get
            {
                return m_ID;
            }
            set
            {
                m_ID = value;
            }
        }

        private string m_ClassName;

        /// <summary>
        /// 类别名称
        /// </summary>
        public string ClassName
        {
            get
            {
                return m_ClassName;
            }
            set
            {
                m_ClassName = value;
            }
        }

        private string m_Code;

        /// <summary>
        /// 类别编码
        /// </summary>
        public string Code
        {
            get
            {
                return m_Code;
            }
            set
            {
                m_Code = value;
            }
        }
    }
}
