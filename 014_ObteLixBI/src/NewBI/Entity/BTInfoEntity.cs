/*
 * Holds one row of headcount, satisfaction, resignation and income figures. Category codes are
 * plain ints, while their display names live in the inherited Label dictionary and most figures
 * live in the inherited Value dictionary. Each such figure has a previous-period partner held as a
 * plain property, and a read-only YoY property computes the percentage change from the pair.
 * Getters index the dictionaries directly, so a name or figure must be set before it is read.
 */
using System;

namespace ObteLix.BI.NewBI.Entity
{
    /// <summary>
    /// Inherits Value, Label and the summary dates from BaseEntity; the string names and most
    /// figures below store into those dictionaries rather than into fields of their own.
    /// </summary>
    public class BTInfoEntity : BaseEntity
    {
        /// <summary>
        /// 项目类型
        /// </summary>
        public int ItemType { get; set; }

        /// <summary>
        /// 行政类型
        /// </summary>
        public int AdministrationType { get; set; }

        /// <summary>
        /// Display text for AdministrationType, kept under the same key in Label; reading it before
        /// it is set throws KeyNotFoundException.
        /// </summary>
        public string AdministrationTypeName 
        { 
            get
            {
                return Label["AdministrationTypeName"];
            }
            set
            {
                Label["AdministrationTypeName"] = value;
            }
        }

        /// <summary>
        /// 职务类型
        /// </summary>
        public int PostType { get; set; }

        public string PostTypeName
        {
            get
            {
                return Label["PostTypeName"];
            }
            set
            {
                Label["PostTypeName"] = value;
            }
        }

        /// <summary>
        /// 岗位类型
        /// </summary>
        public int StructureType { get; set; }

        public string StructureTypeName
        {
            get
            {
                return Label["StructureTypeName"];
            }
            set
            {
                Label["StructureTypeName"] = value;
            }
        }

        /// <summary>
        /// 行业类型
        /// </summary>
        public int BusinessSystemsType { get; set; }

        public string BusinessSystemsTypeName
        {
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
        /// The getter's unboxing cast needs a boxed int under this key; a long or decimal stored
        /// there throws InvalidCastException.
        /// </summary>
        public int StaffCount
        {
            get
            {
                return (int)Value["StaffCount"];
            }
            set
            {
                Value["StaffCount"] = value;
            }
        }

        public int PreStaffCount { get; set; }

        /// <summary>
        /// Percentage change against PreStaffCount; a zero base is reported as 100 instead of
        /// dividing by zero.
        /// </summary>
        public decimal StaffCountYoY
        {
            get
            {
                if (this.PreStaffCount == 0)
                {
                    return 100;
                }
                else
                {
                    // The arithmetic is done in int and truncates before widening to decimal: 130
                    // now against 120 before gives 10 * 100 / 120 = 8, not 8.33.
                    return ((StaffCount - PreStaffCount) * 100 / PreStaffCount);
                }
            }
        }

        public Decimal SatisfactionRate
        {
            get
            {
                return (Decimal)Value["SatisfactionRate"];
            }
            set
            {
                Value["SatisfactionRate"] = value;
            }
        }

        public Decimal PreSatisfactionRate { get; set; }

        /// <summary>
        /// Decimal percentage change against PreSatisfactionRate; a zero base yields 100 whatever
        /// the current value.
        /// </summary>
        public Decimal SatisfactionRateYoY
        {
            get
            {
                if (this.PreSatisfactionRate == 0)
                {
                    return 100;
                }
                else
                {
                    // For example 90 now and 80 before give 10 * 100 / 80 = 12.5.
                    return (SatisfactionRate - PreSatisfactionRate) * 100 / PreSatisfactionRate;
                }
            }
        }

        public Decimal ResignationRate
        {
            get
            {
                return (Decimal)Value["ResignationRate"];
            }
            set
            {
                Value["ResignationRate"] = value;
            }
        }

        public Decimal PreResignationRate { get; set; }

        public Decimal ResignationRateYoY
        {
            get
            {
                if (this.PreResignationRate == 0)
                {
                    return 100;
                }
                else
                {
                    return (ResignationRate - PreResignationRate) * 100 / PreResignationRate;
                }
            }
        }

        public Decimal AvgMonthIncome
        {
            get
            {
                return (Decimal)Value["AvgMonthIncome"];
            }
            set
            {
                Value["AvgMonthIncome"] = value;
            }
        }

        public Decimal PreAvgMonthIncome { get; set; }

        public Decimal AvgMonthIncomeYoY
        {
            get
            {
                if (this.PreAvgMonthIncome == 0)
                {
                    return 100;
                }
                else
                {
                    return (AvgMonthIncome - PreAvgMonthIncome) * 100 / PreAvgMonthIncome;
                }
            }
        }

        /// <summary>
        /// Current figure only, with no previous-period or YoY partner.
        /// </summary>
        public Decimal AvgMonthWage 
        {
            get
            {
                return (Decimal)Value["AvgMonthWage"];
            }
            set
            {
                Value["AvgMonthWage"] = value;
            }
        }

        /// <summary>
        /// Plain property kept outside Value, so it is not among the Value entries.
        /// </summary>
        public decimal AvgMonthHumanCost { get; set; }
    }
}
