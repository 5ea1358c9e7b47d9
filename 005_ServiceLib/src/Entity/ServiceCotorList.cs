using System;
using COSystemLib.Base;

namespace ServiceLib.Entity
{
    /// <summary>
    /// A row of Services_ServiceCotor: the user choices of a service request.
    /// </summary>
    public class ServiceCotorList : NSEntityBase
    {
    }
}
