using System;
using COSystemLib.Base;

namespace ServiceLib.Entity
{
    /// <summary>
    /// A row of Services_TimeOutDetail: one overdue service request.
    /// </summary>
    public class ServiceTimeOutDetailE : NSEntityBase
    {
    }
}
