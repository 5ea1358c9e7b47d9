using System.Data;
using COSystemLib.Ado;

namespace COSystemLib.Base
{
    /// <summary>
    /// The rights the user of the current request holds on a menu through his roles, without any
    /// message to the page. System_RoleRight.MenuRight holds one flag a right, in the order read,
    /// add, modify, delete, print ("1" grants it); a right granted by any role counts.
    /// </summary>
    public class AuthorizationNoMsg
    {
        private bool _read;
        private bool _add;
        private bool _modify;
        private bool _delete;
        private bool _print;

        public AuthorizationNoMsg(string MenuID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@MenuID", SqlDbType.VarChar, 50, MenuID);
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            DataTable dt = new DataTable();
            DataSource.Query("SELECT MenuRight FROM System_RoleRight WITH(NOLOCK) Where MenuID = @MenuID And RoleID In (Select RoleID From System_RoleUser WITH(NOLOCK) Where UserID = @UserID)", pl, dt);
            foreach (DataRow dr in dt.Rows)
            {
                string right = PublicFuction.CNullToStr(dr["MenuRight"]);
                _read = _read || Granted(right, 0);
                _add = _add || Granted(right, 1);
                _modify = _modify || Granted(right, 2);
                _delete = _delete || Granted(right, 3);
                _print = _print || Granted(right, 4);
            }
        }

        private static bool Granted(string right, int index)
        {
            return right.Length > index && right[index] == '1';
        }

        public bool Read
        {
            get { return _read; }
        }

        public bool Add
        {
            get { return _add; }
        }

        public bool Modify
        {
            get { return _modify; }
        }

        public bool Delete
        {
            get { return _delete; }
        }

        public bool Print
        {
            get { return _print; }
        }
    }
}
