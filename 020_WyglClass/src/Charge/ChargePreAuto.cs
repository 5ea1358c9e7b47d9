// 预收存储类
namespace WyglClass.Charge
{
    /// <summary>
    /// Plain holder of fourteen values, each kept in a private field and exposed by a get/set
    /// property that reads and writes it directly with no checks or conversions.
    /// </summary>
    public class ChargePreAuto
    {
        /// <summary>
        /// Numeric fields start at 0 and string fields at null until a caller sets them.
        /// </summary>
        private long iD;
        private long userID;
        private string customerName;
        private long customerID;
        private long houseID;
        private long chargeItemID;
        /// <summary>
        /// CalcDate and OperDate are strings, so their format is whatever the filling code
        /// supplies; nothing here parses or checks them.
        /// </summary>
        private string calcDate;
        /// <summary>
        /// IsUse, IsEnough and IsAutoDelay are int rather than bool, so they can hold any integer
        /// value, starting at 0.
        /// </summary>
        private int isUse;
        private int isEnough;
        private int isAutoDelay;
        private string operDate;
        private long preSID;
        /// <summary>
        /// DBID is the one identifier kept as int while the others are long, so values beyond the
        /// int range cannot be stored in it.
        /// </summary>
        private int dBID;
        private long precinctID;

        public long ID
        {
            get
            {
                return this.iD;
            }
            set
            {
                this.iD = value;
            }
        }

        public long UserID
        {
            get
            {
                return this.userID;
            }
            set
            {
                this.userID = value;
            }
        }

        public string CustomerName
        {
            get
            {
                return this.customerName;
            }
            set
            {
                this.customerName = value;
            }
        }

        public long CustomerID
        {
            get
            {
                return this.customerID;
            }
            set
            {
                this.customerID = value;
            }
        }

        public long HouseID
        {
            get
            {
                return this.houseID;
            }
            set
            {
                this.houseID = value;
            }
        }

        public long ChargeItemID
        {
            get
            {
                return this.chargeItemID;
            }
            set
            {
                this.chargeItemID = value;
            }
        }

        public string CalcDate
        {
            get
            {
                return this.calcDate;
            }
            set
            {
                this.calcDate = value;
            }
        }

        public int IsUse
        {
            get
            {
                return this.isUse;
            }
            set
            {
                this.isUse = value;
            }
        }

        public int IsEnough
        {
            get
            {
                return this.isEnough;
            }
            set
            {
                this.isEnough = value;
            }
        }

        public int IsAutoDelay
        {
            get
            {
                return this.isAutoDelay;
            }
            set
            {
                this.isAutoDelay = value;
            }
        }

        public string OperDate
        {
            get
            {
                return this.operDate;
            }
            set
            {
                this.operDate = value;
            }
        }

        public long PreSID
        {
            get
            {
                return this.preSID;
            }
            set
            {
                this.preSID = value;
            }
        }

        public int DBID
        {
            get
            {
                return this.dBID;
            }
            set
            {
                this.dBID = value;
            }
        }

        public long PrecinctID
        {
            get
            {
                return this.precinctID;
            }
            set
            {
                this.precinctID = value;
            }
        }
    }
}
