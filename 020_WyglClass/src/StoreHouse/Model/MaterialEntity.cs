using System;
using System.Collections.Generic;
using COSystemLib.Base;

namespace WyglClass.StoreHouse.Model
{
    /// <summary>
    /// The material of a purchase or arrival line, as the line queries read it.
    /// </summary>
    public class MaterialEntity : NSEntityBase
    {
        public long ID { get; set; }

        public string MaterialCode { get; set; }

        public string MaterialName { get; set; }

        public string Spec { get; set; }

        public string Brand { get; set; }

        public decimal RefPrice { get; set; }

        public decimal PurveyRefPrice { get; set; }

        public string Unit { get; set; }

        public string UnitName { get; set; }
    }
}
