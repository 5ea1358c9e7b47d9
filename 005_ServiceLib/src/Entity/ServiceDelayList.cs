using System;
using COSystemLib.Base;

namespace ServiceLib.Entity
{
    /// <summary>
    /// A row of Services_ServiceDelayList: one delay of a service request.
    /// </summary>
    public class ServiceDelayList : NSEntityBase
    {
    }
}
