/*
 * Holds one row of scale figures. House and project counts are stored as boxed ints, and five
 * kinds of area are stored as boxed decimals, all in the inherited Value dictionary. The category
 * name is kept in Label. TotalArea is an ordinary property outside Value, and nothing here
 * computes it from the five areas, so it has to be set separately.
 */
namespace ObteLix.BI.NewBI.Entity
{
    public class FZInfoEntity : BaseEntity
    {
        /// <summary>
        /// The entry must be a boxed int; a decimal stored under this key throws
        /// InvalidCastException on read.
        /// </summary>
        public int HouseCount
        {
            get
            {
                return (int)Value["HouseCount"];
            }
            set
            {
                Value["HouseCount"] = value;
            }
        }

        public int ProjectCount
        {
            get
            {
                return (int)Value["ProjectCount"];
            }
            set
            {
                Value["ProjectCount"] = value;
            }
        }

        /// <summary>
        /// Area entries, by contrast, must be boxed decimals.
        /// </summary>
        public decimal ServiceArea
        {
            get
            {
                return (decimal)Value["ServiceArea"];
            }
            set
            {
                Value["ServiceArea"] = value;
            }
        }

        public decimal AssumeControlArea
        {
            get
            {
                return (decimal)Value["AssumeControlArea"];
            }
            set
            {
                Value["AssumeControlArea"] = value;
            }
        }

        public decimal ConsultingArea
        {
            get
            {
                return (decimal)Value["ConsultingArea"];
            }
            set
            {
                Value["ConsultingArea"] = value;
            }
        }

        public decimal HostingArea
        {
            get
            {
                return (decimal)Value["HostingArea"];
            }
            set
            {
                Value["HostingArea"] = value;
            }
        }

        public decimal DeliveryArea
        {
            get
            {
                return (decimal)Value["DeliveryArea"];
            }
            set
            {
                Value["DeliveryArea"] = value;
            }
        }

        /// <summary>
        /// 项目类型
        /// </summary>
        public string BusinessSystemsTypeName
        {
            // Read straight from Label; throws KeyNotFoundException if no name was stored.
            get
            {
                return Label["BusinessSystemsTypeName"];
            }
            set
            {
                Label["BusinessSystemsTypeName"] = value;
            }
        }

        /// <summary>
        /// 总面积
        /// </summary>
        public decimal TotalArea { get; set; }
    }
}
