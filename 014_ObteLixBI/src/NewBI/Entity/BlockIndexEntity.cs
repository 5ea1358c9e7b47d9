/*
 * Pairs a named index's current and previous-year values and formats their year-on-year change as
 * text.
 */
using System;

namespace ObteLix.BI.NewBI.Entity
{
    public class BlockIndexEntity
    {
        private Decimal _curYearValue;

        public string IndexName { get; set; }
        /// <summary>
        /// Full precision is stored; reading rounds to two places with Math.Round's
        /// midpoint-to-even default, so 1.005 reads as 1.00.
        /// </summary>
        public Decimal CurYearValue {
            get
            {
                return Math.Round(_curYearValue, 2); 
            }
            set
            {
                this._curYearValue = value; 
            }
        }
        public Decimal PreYearValue { get; set; }

        public string YoYValue
        {
            get
            {
                // A zero base yields "100" for a nonzero current value and "0" when both are zero,
                // neither with decimals.
                if (this.PreYearValue == 0 && this.CurYearValue != 0)
                {
                    return "100";
                }
                else if (this.PreYearValue == 0 && this.CurYearValue == 0)
                {
                    return "0";
                }
                else
                {
                    // Uses the rounded CurYearValue: 110 against 100 gives "10.00".
                    return ((this.CurYearValue - this.PreYearValue) * 100 / this.PreYearValue).ToString("0.00");
                }
            }
        }
    }
}
