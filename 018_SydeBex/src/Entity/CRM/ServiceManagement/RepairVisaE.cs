/*
 * Holds one detail line of a repair visa: the DetailID, ProblemID and RepairID keys; text fields
 * for content, who repaired, construction unit, construction rate, visa name and completion; and
 * Double amounts for price, count and four totals. Every property is a plain stored value, and the
 * class computes nothing, so the totals and subtotals are only as consistent as whoever sets them.
 * It derives from NSEntityBase without adding behaviour.
 */
using System;
using COSystemLib.Base;

namespace SydeBex.Entity.CRM.ServiceManagement
{
    ///<summary>
    ///RepairVisaE
    ///</summary>
    public class RepairVisaE : NSEntityBase
    {

        #region Method

        /// <summary>
        /// GET,SET:DetailID
        /// </summary>
        private Int64 _detailid;
        /// <summary>
        /// DetailID, ProblemID and RepairID are separate Int64 keys that default to 0, and nothing
        /// here checks that they refer to one another.
        /// </summary>
        public Int64 DetailID
        {
            get { return this._detailid; }
            set { this._detailid = value; }
        }

        /// <summary>
        /// GET,SET:ProblemID
        /// </summary>
        private Int64 _problemid;
        public Int64 ProblemID
        {
            get { return this._problemid; }
            set { this._problemid = value; }
        }

        /// <summary>
        /// GET,SET:RepairID
        /// </summary>
        private Int64 _repairid;
        public Int64 RepairID
        {
            get { return this._repairid; }
            set { this._repairid = value; }
        }

        /// <summary>
        /// GET,SET:Content
        /// </summary>
        private String _content;
        public String Content
        {
            get { return this._content; }
            set { this._content = value; }
        }

        /// <summary>
        /// GET,SET:WhoRepair
        /// </summary>
        private String _whorepair;
        public String WhoRepair
        {
            get { return this._whorepair; }
            set { this._whorepair = value; }
        }

        /// <summary>
        /// GET,SET:ConstructionName
        /// </summary>
        private String _constructionname;
        public String ConstructionName
        {
            get { return this._constructionname; }
            set { this._constructionname = value; }
        }

        /// <summary>
        /// GET,SET:ConstructionRate
        /// </summary>
        private String _constructionrate;
        /// <summary>
        /// The rate is kept as text rather than as a number, so a percent sign or any decimal
        /// format passes through unparsed.
        /// </summary>
        public String ConstructionRate
        {
            get { return this._constructionrate; }
            set { this._constructionrate = value; }
        }

        /// <summary>
        /// GET,SET:VisaName
        /// </summary>
        private String _visaname;
        public String VisaName
        {
            get { return this._visaname; }
            set { this._visaname = value; }
        }

        /// <summary>
        /// GET,SET:CalcPrice
        /// </summary>
        private Double _calcprice;
        /// <summary>
        /// CalcPrice and ProjectCount are Double, so binary rounding applies to any product taken
        /// from them; for example, 0.1 × 3 gives 0.30000000000000004, not 0.3.
        /// </summary>
        public Double CalcPrice
        {
            get { return this._calcprice; }
            set { this._calcprice = value; }
        }

        /// <summary>
        /// GET,SET:ProjectCount
        /// </summary>
        private Double _projectcount;
        public Double ProjectCount
        {
            get { return this._projectcount; }
            set { this._projectcount = value; }
        }

        /// <summary>
        /// GET,SET:SubTotal
        /// </summary>
        private Double _subtotal;
        /// <summary>
        /// SubTotal, Total, AllSubTotal and AllTotal are four independent fields. Setting one never
        /// changes another, and none of them is derived here from CalcPrice or ProjectCount.
        /// </summary>
        public Double SubTotal
        {
            get { return this._subtotal; }
            set { this._subtotal = value; }
        }

        /// <summary>
        /// GET,SET:Total
        /// </summary>
        private Double _total;
        public Double Total
        {
            get { return this._total; }
            set { this._total = value; }
        }

        /// <summary>
        /// GET,SET:AllSubTotal
        /// </summary>
        private Double _allsubtotal;
        public Double AllSubTotal
        {
            get { return this._allsubtotal; }
            set { this._allsubtotal = value; }
        }

        /// <summary>
        /// GET,SET:AllTotal
        /// </summary>
        private Double _alltotal;
        public Double AllTotal
        {
            get { return this._alltotal; }
            set { this._alltotal = value; }
        }
        /// <summary>
        /// GET,SET:IsComplete
        /// </summary>
        private String _iscomplete;
        /// <summary>
        /// Completion is a String, not a bool, so it is compared as text, and any value, null
        /// included, is stored without a check.
        /// </summary>
        public String IsComplete
        {
            get { return this._iscomplete; }
            set { this._iscomplete = value; }
        }
        #endregion
    }
}
