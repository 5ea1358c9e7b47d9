/*
 * Holds one row of online monitoring data for an inspection task as a plain mutable object. Each
 * property reads and writes its own backing field with no checks, conversion or cross-field logic,
 * so values come back exactly as they were set. Unlike EquipInspectTaskE, the task date and hour
 * window are kept as strings, and the equipment ID is also a string. Code that fills this object
 * from a task must therefore format those values itself.
 */
namespace SydeBex.Entity
{
    /// <summary>
    /// 巡检任务在线监控数据
    /// </summary>
   public class EquipInspectOnLineTaskE
    {
        /// <summary>
        /// Numeric fields start at 0 and string fields at null until set; nothing in this class
        /// supplies other defaults.
        /// </summary>
        long _ID;
        long _PrecinctID;
        string _TaskNo;
        string _TaskName;
        string _EquipName;
        /// <summary>
        /// _EquipID is a string here, while EquipInspectPlanE keeps EquipID as a long, so comparing
        /// the two needs a conversion.
        /// </summary>
        string _EquipID;
        string _AncestorName;
        /// <summary>
        /// _BeginHour, _EndHour and _TaskDate are text rather than DateTime, so this class does no
        /// parsing or format check on them.
        /// </summary>
        string _BeginHour;
        string _EndHour;
        string _TaskDate;
        /// <summary>
        /// _Receiver is the numeric ID paired with the display text in _ReceiverName; the class
        /// does not keep the two in step.
        /// </summary>
        long _Receiver;
        string _ReceiverName;
        string _CycleName;
        string _DeviationStr;


        public long ID
        {
            get
            {
                return _ID;
            }
            set
            {
                _ID = value;
            }
        }

        public long PrecinctID
        {
            get
            {
                return _PrecinctID;
            }
            set
            {
                _PrecinctID = value;
            }
        }

        public string TaskNo
        {
            get
            {
                return _TaskNo;
            }
            set
            {
                _TaskNo = value;
            }
        }

        public string TaskName
        {
            get
            {
                return _TaskName;
            }
            set
            {
                _TaskName = value;
            }
        }

       public string EquipName
        {
            get
            {
                return _EquipName;
            }
            set
            {
                _EquipName = value;
            }
        }

       public string EquipID
       {
           get
           {
               return _EquipID;
           }
           set
           {
               _EquipID = value;
           }
       }

       public string AncestorName
       {
           get
           {
               return _AncestorName;
           }
           set
           {
               _AncestorName = value;
           }
       }

       public string BeginHour
       {
           get
           {
               return _BeginHour;
           }
           set
           {
               _BeginHour = value;
           }
       }

       public string EndHour
       {
           get
           {
               return _EndHour;
           }
           set
           {
               _EndHour = value;
           }
       }

       public string TaskDate
       {
           get
           {
               return _TaskDate;
           }
           set
           {
               _TaskDate = value;
           }
       }

       public long Receiver
       {
           get
           {
               return _Receiver;
           }
           set
           {
               _Receiver = value;
           }
       }

       public string ReceiverName
       {
           get
           {
               return _ReceiverName;
           }
           set
           {
               _ReceiverName = value;
           }
       }

       public string CycleName
       {
           get
           {
               return _CycleName;
           }
           set
           {
               _CycleName = value;
           }
       }

       /// <summary>
       /// DeviationStr is stored as given; this class does not build it from any other field.
       /// </summary>
       public string DeviationStr
       {
           get
           {
               return _DeviationStr;
           }
           set
           {
               _DeviationStr = value;
           }
       }
    }
}
