/*
 * Area tree node; City.GetChildCode fills lsLowerCity with child areas recursively.
 */
using System.Collections.Generic;
using System.Web;

namespace SydeBex
{
    public class AreaCityE
    {
        public string Code;
        public string Name;
        public string ParentCode;
        public List<AreaCityE> lsLowerCity;
    }
}
