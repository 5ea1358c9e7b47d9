using System;
using COSystemLib.Base;

namespace ServiceLib.Entity
{
    /// <summary>
    /// A row of Services_GetServiceComplaintList: one complaint request.
    /// </summary>
    public class ServiceComplaint : NSEntityBase
    {
    }
}
