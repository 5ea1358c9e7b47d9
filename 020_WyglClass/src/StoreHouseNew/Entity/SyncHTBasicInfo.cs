/*
 * Declares an entity type in this namespace that has no members of its own.
 */
namespace WyglClass.StoreHouseNew.Entity
{  
    public class SyncHTBasicInfo
    {
    }
}
