/*
 * A string name and value pair, filled by CSupprtCompany.DropDownList with a supplier's name and
 * its ID as text.
 */
namespace ObteLix.CheckHouseLib
{
    public class CParamBase
    {
        private string paramName;

        public string ParamName
        {
            get { return paramName; }
            set { paramName = value; }
        }
        private string paramValue;

        public string ParamValue
        {
            get { return paramValue; }
            set { paramValue = value; }
        }
    }
}
