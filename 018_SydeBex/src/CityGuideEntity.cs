/*
 * City tree node; lsCity holds children built by City.GetChild.
 */
using System.Collections.Generic;

namespace SydeBex
{
   public class CityGuideEntity
    {
        public int CityId;
        public string CityName;
       public List<CityGuideEntity> lsCity;
    }
}
