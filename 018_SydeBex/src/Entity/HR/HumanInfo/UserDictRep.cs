/*
 * Pairs a ParamValue with its ParamValueName, both plain strings that start null.
 */
namespace SydeBex.Entity.HR.HumanInfo
{
    public class UserDictRep
    {
        public string ParamValue
        {
            get;
            set;
        }
        public string ParamValueName
        {
            get;
            set;
        }
    }
}
