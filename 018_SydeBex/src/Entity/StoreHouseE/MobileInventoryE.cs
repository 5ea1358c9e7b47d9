/*
 * Declares an empty class with no members, so an instance carries no data.
 */
namespace SydeBex.Entity.StoreHouseE
{
    public class MobileInventoryE
    {

    }
   

}
