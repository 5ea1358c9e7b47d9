/*
 * Holds an ID, a ReadDegree, a ReadDate and a ReaderUserID as public fields rather than
 * properties.
 */
using System;

namespace SydeBex.EntityCondition
{
    public class MeterDegreeAddE
    {
        public long ID;
        public decimal ReadDegree;
        public System.DateTime ReadDate;
        public long ReaderUserID;
    }
}
