/*
 * Declares an empty Bid class with only a parameterless constructor.
 */
namespace Obtelix.Interface
{
    public class Bid
    {
        public Bid()
        { }
    }
}
