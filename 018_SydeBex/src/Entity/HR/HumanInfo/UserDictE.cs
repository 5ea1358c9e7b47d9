/*
 * Pairs a DictType string with a ParamType string; both start null.
 */
namespace SydeBex.Entity.HR.HumanInfo
{
    public class UserDictE
    {
        public string DictType
        {
            get;
            set;
        }

        public string ParamType
        {
            get;
            set;
        }
    }
}
