/*
 * Describes one quality task in a single plain object. It holds scheduling dates and cycle
 * settings, counts and rates from checking, item and house fields, and three nested lists of check
 * points, check contents and item problems. Properties only store and return their fields, and
 * none of the counts, rates or dates is computed from another. Consistency, such as CheckCount
 * against ItemCount or PassRate against NoPassCount, is up to whoever fills the object. Lists
 * start as null and are handed out by reference, so edits made through a getter change the task's
 * own list.
 */
using System;
using System.Collections.Generic;

namespace SydeBex.Entity.Quality
{
    public class QualityTaskE
    {
        /// <summary>
        /// ID reads 0 until it is assigned.
        /// </summary>
        private long id;

        public long ID
        {
            get
            {
                return id;
            }
            set
            {
                id = value;
            }
        }

        private int isChecked;

        public int IsChecked
        {
            get
            {
                return isChecked;
            }
            set
            {
                isChecked = value;
            }
        }

        /// <summary>
        /// ItemCount, CheckCount and NoPassCount are independent ints with no bound tying them
        /// together. For example, ItemCount 10 with CheckCount 12 is stored as given.
        /// </summary>
        private int itemCount;

        public int ItemCount
        {
            get
            {
                return itemCount;
            }
            set
            {
                itemCount = value;
            }
        }

        private int checkCount;

        public int CheckCount
        {
            get
            {
                return checkCount;
            }
            set
            {
                checkCount = value;
            }
        }

        private int noPassCount;

        public int NoPassCount
        {
            get
            {
                return noPassCount;
            }
            set
            {
                noPassCount = value;
            }
        }

        /// <summary>
        /// PlanStartDate and PlanEndDate are non-nullable DateTime values that read as
        /// DateTime.MinValue when unset, and their order is not checked.
        /// </summary>
        private DateTime planStartDate;

        public DateTime PlanStartDate
        {
            get
            {
                return planStartDate;
            }
            set
            {
                planStartDate = value;
            }
        }

        private DateTime planEndDate;

        public DateTime PlanEndDate
        {
            get
            {
                return planEndDate;
            }
            set
            {
                planEndDate = value;
            }
        }

        private long planUserID;

        public long PlanUserID
        {
            get
            {
                return planUserID;
            }
            set
            {
                planUserID = value;
            }
        }

        /// <summary>
        /// CheckStart, UpdateDate and CheckEnd are separate DateTime fields, and no ordering is
        /// kept between them.
        /// </summary>
        private DateTime checkStart;

        public DateTime CheckStart
        {
            get
            {
                return checkStart;
            }
            set
            {
                checkStart = value;
            }
        }

        private DateTime updateDate;

        public DateTime UpdateDate
        {
            get
            {
                return updateDate;
            }
            set
            {
                updateDate = value;
            }
        }

        private DateTime checkEnd;

        public DateTime CheckEnd
        {
            get
            {
                return checkEnd;
            }
            set
            {
                checkEnd = value;
            }
        }

        private string itemCode;

        public string ItemCode
        {
            get
            {
                return itemCode;
            }
            set
            {
                itemCode = value;
            }
        }

        private long itemID;

        public long ItemID
        {
            get
            {
                return itemID;
            }
            set
            {
                itemID = value;
            }
        }

        /// <summary>
        /// ClassType and ClassTypeName are set separately, so changing the number leaves the name
        /// as it was.
        /// </summary>
        private int classType;

        public int ClassType
        {
            get
            {
                return classType;
            }
            set
            {
                classType = value;
            }
        }

        private string itemName;

        public string ItemName
        {
            get
            {
                return itemName;
            }
            set
            {
                itemName = value;
            }
        }

        private string classTypeName;

        public string ClassTypeName
        {
            get
            {
                return classTypeName;
            }
            set
            {
                classTypeName = value;
            }
        }

        private long precinctID;

        public long PrecinctID
        {
            get
            {
                return precinctID;
            }
            set
            {
                precinctID = value;
            }
        }

        private string houseName;

        public string HouseName
        {
            get
            {
                return houseName;
            }
            set
            {
                houseName = value;
            }
        }

        /// <summary>
        /// CycleCount, CycleType and CycleValue are stored as given ints. CycleName is a separate
        /// string and is not derived from them, so changing CycleType leaves CycleName unchanged.
        /// </summary>
        private int cycleCount;

        public int CycleCount
        {
            get
            {
                return cycleCount;
            }
            set
            {
                cycleCount = value;
            }
        }

        private int cycleType;

        public int CycleType
        {
            get
            {
                return cycleType;
            }
            set
            {
                cycleType = value;
            }
        }

        private int cycleValue;

        public int CycleValue
        {
            get
            {
                return cycleValue;
            }
            set
            {
                cycleValue = value;
            }
        }

        private string cycleName;

        public string CycleName
        {
            get
            {
                return cycleName;
            }
            set
            {
                cycleName = value;
            }
        }

        /// <summary>
        /// CheckInterval is a long with no unit defined in this class, and it is not derived from
        /// the cycle fields.
        /// </summary>
        private long checkInterval;

        public long CheckInterval
        {
            get
            {
                return checkInterval;
            }
            set
            {
                checkInterval = value;
            }
        }

        /// <summary>
        /// IsUpload and IsDelay are int flags with no enforced range.
        /// </summary>
        private int isUpload;

        public int IsUpload
        {
            get
            {
                return isUpload;
            }
            set
            {
                isUpload = value;
            }
        }

        private int isDelay;

        public int IsDelay
        {
            get
            {
                return isDelay;
            }
            set
            {
                isDelay = value;
            }
        }

        /// <summary>
        /// PassRate and CoverRate are decimal, so assigned values keep their exact decimal digits;
        /// for example, 0.95m stays 0.95. No scale or upper bound is enforced, and neither rate is
        /// recomputed from the counts.
        /// </summary>
        private decimal passRate;

        public decimal PassRate
        {
            get
            {
                return passRate;
            }
            set
            {
                passRate = value;
            }
        }

        private decimal coverRate;

        public decimal CoverRate
        {
            get
            {
                return coverRate;
            }
            set
            {
                coverRate = value;
            }
        }

        private int reviseCount;

        public int ReviseCount
        {
            get
            {
                return reviseCount;
            }
            set
            {
                reviseCount = value;
            }
        }

        /// <summary>
        /// SchduleRule is kept as an opaque string, and nothing in this class reads or applies it.
        /// </summary>
        private string schduleRule;

        public string SchduleRule
        {
            get
            {
                return schduleRule;
            }
            set
            {
                schduleRule = value;
            }
        }

        /// <summary>
        /// CheckPointList is null until set, so callers iterating it, CheckContentList or
        /// ItemProblemList must guard against null.
        /// </summary>
        private List<CheckPointListE> checkPointList;

        public List<CheckPointListE> CheckPointList
        {
            get
            {
                return checkPointList;
            }
            set
            {
                checkPointList = value;
            }
        }

        private List<CheckContentListE> checkContentList;

        public List<CheckContentListE> CheckContentList
        {
            get
            {
                return checkContentList;
            }
            set
            {
                checkContentList = value;
            }
        }

        /// <summary>
        /// Setting one of the three lists never touches the others, since each is an independent
        /// reference.
        /// </summary>
        private List<ItemProblemListE> itemProblemList;

        public List<ItemProblemListE> ItemProblemList
        {
            get
            {
                return itemProblemList;
            }
            set
            {
                itemProblemList = value;
            }
        }
    }
}
