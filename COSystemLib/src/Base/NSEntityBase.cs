using System;

namespace COSystemLib.Base
{
    /// <summary>The base of the entities that NSList fills from rows.</summary>
    [Serializable]
    public class NSEntityBase
    {
    }
}
