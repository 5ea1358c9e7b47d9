using System;
using COSystemLib.Base;

namespace ServiceLib.Entity
{
    /// <summary>
    /// A row of the service-request list procedures (Services_GetServiceNewList and the like).
    /// </summary>
    public class ServiceE : NSEntityBase
    {
    }
}
