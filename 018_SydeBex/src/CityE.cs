/*
 * Flat city record that GetCitys fills from one result row, with ProjectSum holding that row's
 * TotalNum house count.
 */
using System.Web;

namespace SydeBex
{
    public class CityE
    {
        public int CityID;
        public string CityName ;
        public string AncestorName;
        public int ParentID;
        public string AncestorID;
        public int Layer;
        public int ProjectSum;
        public int CityKind;
        public float Longitude;
        public float Latitude;
        public string CompanyName;
       
    }
}
