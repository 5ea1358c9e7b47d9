/*
 * Internal node type for a check template tree. Each instance has a string ID, a Positions string,
 * its parent's id as text and an optional reference to the parent object. ParentID and Parent are
 * set independently, so nothing here keeps the two consistent.
 */
namespace ObteLix.CheckHouseLib
{
    internal class CheckTemplate
    {
        private string _ID;
        private string _Positions;
        private string _ParentID;
        /// <summary>
        /// Stays null until a caller links the parent object.
        /// </summary>
        private CheckTemplate _Parent;

        public string ID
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

        public string Positions
        {
            get
            {
                return _Positions;
            }
            set
            {
                _Positions = value;
            }
        }

        public string ParentID
        {
            get
            {
                return _ParentID;
            }
            set
            {
                _ParentID = value;
            }
        }

        public CheckTemplate Parent
        {
            get
            {
                return _Parent;
            }
            set
            {
                _Parent = value;
            }
        }
    }
}
