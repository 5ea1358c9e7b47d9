/*
 * Holds a short summary of one piece of equipment or space: its numeric key, its string code and
 * name, its class and class prefix, the owning building, the house location, an amount and a
 * company name. The full constructor copies its twelve arguments straight into the fields, so they
 * must be passed in that order. Adjacent arguments of the same type, such as className and
 * ancestorName, would otherwise land in each other's fields without any error. The empty
 * constructor leaves longs at 0 and strings null, for filling through the properties.
 */
namespace SydeBex.Entity
{
    /// <summary>
    /// 设备设施,空间 值对象  iop8
    /// </summary>
    public class EquipE
    {
        public EquipE()
        {

        }
        /// <summary>
        /// Arguments map one to one onto the same-named fields; nothing is trimmed, checked for
        /// null or looked up.
        /// </summary>
        public EquipE(long iD, string equipID, string equipName, long classID, string className, string ancestorName, long incumbentID, 
            string incumbentName, long houseID, string houseName, long amount, string doupCompanyName)
        {
            _ID = iD;
            _EquipID = equipID;
            _EquipName = equipName;
            _ClassID = classID;
            _ClassName = className;
            _AncestorName = ancestorName;
            _IncumbentID = incumbentID;
            _IncumbentName = incumbentName;
            _HouseID = houseID;
            _HouseName = houseName;
            _Amount = amount;
            _DoupCompanyName = doupCompanyName;
        }
        //--Equip部分字段
        private long _ID;
        public long ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        /// <summary>
        /// String code, separate from the long ID that EquipCheckItemInspectE.EquipID refers to.
        /// </summary>
        private string _EquipID;
        public string EquipID
        {
            get { return _EquipID; }
            set { _EquipID = value; }
        }

        private string _EquipName;
        public string EquipName
        {
            get { return _EquipName; }
            set { _EquipName = value; }
        }

        private long _ClassID;
        public long ClassID
        {
            get { return _ClassID; }
            set { _ClassID = value; }
        }

        private string _ClassName;
        public string ClassName
        {
            get { return _ClassName; }
            set { _ClassName = value; }
        }

        private string _AncestorName;
        public string AncestorName
        {
            get { return _AncestorName; }
            set { _AncestorName = value; }
        }

        private long _IncumbentID;
        public long IncumbentID
        {
            get { return _IncumbentID; }
            set { _IncumbentID = value; }
        }

        private string _IncumbentName;
        public string IncumbentName
        {
            get { return _IncumbentName; }
            set { _IncumbentName = value; }
        }

        private long _HouseID;
        public long HouseID
        {
            get { return _HouseID; }
            set { _HouseID = value; }
        }

        private string _HouseName;
        public string HouseName
        {
            get { return _HouseName; }
            set { _HouseName = value; }
        }

        /// <summary>
        /// Plain long with no checks, so a negative value is stored as given.
        /// </summary>
        private long _Amount;
        public long Amount
        {
            get { return _Amount; }
            set { _Amount = value; }
        }

        private string _DoupCompanyName;
        public string DoupCompanyName
        {
            get { return _DoupCompanyName; }
            set { _DoupCompanyName = value; }
        }

    }
}
