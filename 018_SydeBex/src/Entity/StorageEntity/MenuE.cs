/*
 * Holds three strings, a keyword, a menu name and a menu ID, each defaulting to null. MenuID is
 * text rather than a number, so it is kept with no parsing.
 */
namespace SydeBex.Entity.StorageEntity
{
    public class MenuE
    {
        /// <summary>
        /// The fields differ in casing style (_KeyWord and _MenuName against _menuID), which has no
        /// effect on the public property names.
        /// </summary>
        private string _KeyWord;
        private string _MenuName;
        private string _menuID;

        public string KeyWord
        {
            get
            {
                return this._KeyWord;
            }
            set
            {
                this._KeyWord = value;
            }
        }

        public string MenuName
        {
            get
            {
                return this._MenuName;
            }
            set
            {
                this._MenuName = value;
            }
        }

        public string MenuID
        {
            get
            {
                return this._menuID;
            }
            set
            {
                this._menuID = value;
            }
        }
    }
}
