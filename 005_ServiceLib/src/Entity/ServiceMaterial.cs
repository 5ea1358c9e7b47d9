using System;
using COSystemLib.Base;

namespace ServiceLib.Entity
{
    /// <summary>
    /// A row of Sr_GetMaterialByServiceID: a material used by a service request.
    /// </summary>
    public class ServiceMaterial : NSEntityBase
    {
    }
}
