using System;

namespace COSystemLib.Base
{
    /// <summary>The base of the entities that NSList fills from rows.</summary>
    [Serializable]
    public class NSEntityBase
    {
        /// <summary>The ID column of the row.</summary>
        public long ID { get; set; }

        /// <summary>When the row was created.</summary>
        public DateTime CreateDateTime { get; set; }

        /// <summary>The remark (Remark column) of the row.</summary>
        public string Remark { get; set; }
    }
}
