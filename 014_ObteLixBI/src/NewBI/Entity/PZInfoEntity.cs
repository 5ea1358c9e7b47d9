/*
 * Holds one row of quality figures, a project count and several rates. All of them are stored as
 * boxed decimals in Value, with the category name in Label.
 */
namespace ObteLix.BI.NewBI.Entity
{
    public class PZInfoEntity : BaseEntity
    {
        /// <summary>
        /// Although it is a count, it is unboxed as decimal, so an int stored under this key throws
        /// InvalidCastException.
        /// </summary>
        public decimal ExcellenceProjectCount
        {
            get
            {
                return (decimal)Value["ExcellenceProjectCount"];
            }
            set
            {
                Value["ExcellenceProjectCount"] = value;
            }
        }

        /// <summary>
        /// Rates are stored and returned exactly as given, with no scaling or rounding here.
        /// </summary>
        public decimal PDACompletionRate
        {
            get
            {
                return (decimal)Value["PDACompletionRate"];
            }
            set
            {
                Value["PDACompletionRate"] = value;
            }
        }

        public decimal TenThousandComplaintRate
        {
            get
            {
                return (decimal)Value["TenThousandComplaintRate"];
            }
            set
            {
                Value["TenThousandComplaintRate"] = value;
            }
        }

        public decimal OwnerRate
        {
            get
            {
                return (decimal)Value["OwnerRate"];
            }
            set
            {
                Value["OwnerRate"] = value;
            }
        }

        public decimal SuperviseCompletionRate
        {
            get
            {
                return (decimal)Value["SuperviseCompletionRate"];
            }
            set
            {
                Value["SuperviseCompletionRate"] = value;
            }
        }

        /// <summary>
        /// 项目类型
        /// </summary>
        public string BusinessSystemsTypeName
        {
            // Throws KeyNotFoundException until a name has been written.
            get
            {
                return Label["BusinessSystemsTypeName"];
            }
            set
            {
                Label["BusinessSystemsTypeName"] = value;
            }
        }
    }
}
