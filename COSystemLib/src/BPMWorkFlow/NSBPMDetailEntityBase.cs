using System;
using COSystemLib.Base;

namespace COSystemLib.BPMWorkFlow
{
    /// <summary>The base of the detail rows of a BPM process form: the row, its parent row and the BPM task.</summary>
    [Serializable]
    public class NSBPMDetailEntityBase : NSEntityBase
    {
        public long ParentID { get; set; }

        public int TaskID { get; set; }

        /// <summary>The line number of the detail row on the form, from 1.</summary>
        public int TermID { get; set; }
    }
}
