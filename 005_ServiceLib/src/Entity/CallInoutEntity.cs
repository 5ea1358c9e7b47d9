using System;
using COSystemLib.Base;

namespace ServiceLib.Entity
{
    /// <summary>
    /// A row of Services_CallInout_Search: one call in or out of the call centre.
    /// </summary>
    public class CallInoutEntity : NSEntityBase
    {
    }
}
