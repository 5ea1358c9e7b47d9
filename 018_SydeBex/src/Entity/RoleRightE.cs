/*
 * Declares RoleRightE with no members, and SpecialRoleRightE, which carries TypeID, TypeName and
 * TypeValue as three strings.
 */
namespace SydeBex.Entity
{
    public class RoleRightE
    {
    }
    public class SpecialRoleRightE
    {
        private string _typeID;
        public string TypeID
        {
            get { return this._typeID; }
            set { this._typeID = value; }
        }

        private string _typeName;
        public string TypeName
        {
            get { return this._typeName; }
            set { this._typeName = value; }
        }

        /// <summary>
        /// TypeValue stays a string, so any numeric or boolean meaning has to be parsed by whoever
        /// reads it.
        /// </summary>
        private string _typeValue;
        public string TypeValue
        {
            get { return this._typeValue; }
            set { this._typeValue = value; }
        }


    }
}
