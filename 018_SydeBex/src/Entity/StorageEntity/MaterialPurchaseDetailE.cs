/*
 * Holds one purchase line with budget figures, descriptive material fields and a TaskID, which has
 * the same int type as MaterialPurchaseE.TaskID. ID, MaterialID and TaskID are int here rather
 * than long as in MaterialE. A long material ID above int.MaxValue (2,147,483,647) therefore
 * cannot be copied in without an overflowing conversion. Properties are plain get and set pairs
 * with no validation.
 */
namespace SydeBex.Entity.StorageEntity
{
    public class MaterialPurchaseDetailE
    {
        /// <summary>
        /// BudgetAmount, BudgetBalance and BudgetPrice are stored separately and nothing here
        /// multiplies one by another. For example, an amount of 3 and a price of 2.50 leave
        /// BudgetBalance at whatever the caller assigned.
        /// </summary>
        private decimal _budgetamount;
        private decimal _budgetbalance;
        private decimal _budgetprice;
        /// <summary>
        /// An int defaulting to 0; it is independent of MaterialID and TaskID.
        /// </summary>
        private int _id;
        private int _materialid;
        /// <summary>
        /// These material fields are plain strings set independently of MaterialID, so nothing
        /// keeps them in step with it.
        /// </summary>
        private string _materialbrand;
        private string _materialcode;
        private string _materialname;
        private string _materialclassname;
        private string _materialspec;
        private string _materialunit;
        /// <summary>
        /// RefPrice and BudgetPrice are both kept, with no rule here tying one to the other.
        /// </summary>
        private decimal _refprice;
        private int _taskid;
        /// <summary>
        /// A string, unlike the long PurveyID in MaterialPurveyCompanyE, so any mapping between the
        /// two needs a conversion.
        /// </summary>
        private string _purvey;

        public decimal BudgetAmount
        {
            get
            {
                return this._budgetamount;
            }
            set
            {
                this._budgetamount = value;
            }
        }

        public decimal BudgetBalance
        {
            get
            {
                return this._budgetbalance;
            }
            set
            {
                this._budgetbalance = value;
            }
        }

        public decimal BudgetPrice
        {
            get
            {
                return this._budgetprice;
            }
            set
            {
                this._budgetprice = value;
            }
        }

        public int ID
        {
            get
            {
                return this._id;
            }
            set
            {
                this._id = value;
            }
        }

        public int MaterialID
        {
            get
            {
                return this._materialid;
            }
            set
            {
                this._materialid = value;
            }
        }

        public string MaterialBrand
        {
            get
            {
                return this._materialbrand;
            }
            set
            {
                this._materialbrand = value;
            }
        }

        public string MaterialCode
        {
            get
            {
                return this._materialcode;
            }
            set
            {
                this._materialcode = value;
            }
        }

        public string MaterialName
        {
            get
            {
                return this._materialname;
            }
            set
            {
                this._materialname = value;
            }
        }

        public string MaterialClassName
        {
            get
            {
                return this._materialclassname;
            }
            set
            {
                this._materialclassname = value;
            }
        }

        public string MaterialSpec
        {
            get
            {
                return this._materialspec;
            }
            set
            {
                this._materialspec = value;
            }
        }

        public string MaterialUnit
        {
            get
            {
                return this._materialunit;
            }
            set
            {
                this._materialunit = value;
            }
        }

        public decimal RefPrice
        {
            get
            {
                return this._refprice;
            }
            set
            {
                this._refprice = value;
            }
        }

        public int TaskID
        {
            get
            {
                return this._taskid;
            }
            set
            {
                this._taskid = value;
            }
        }

        public string Purvey
        {
            get
            {
                return this._purvey;
            }
            set
            {
                this._purvey = value;
            }
        }
    }
}
