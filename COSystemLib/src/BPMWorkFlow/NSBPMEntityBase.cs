using System;
using COSystemLib.Base;

namespace COSystemLib.BPMWorkFlow
{
    /// <summary>The base of the entities of a BPM process form: the row and the BPM task it belongs to.</summary>
    [Serializable]
    public class NSBPMEntityBase : NSEntityBase
    {
        public int TaskID { get; set; }
    }
}
