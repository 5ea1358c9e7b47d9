/*
 * Declares a class whose only member is an empty public constructor, so creating an instance sets
 * up no state.
 */
using COSystemLib;
using COSystemLib.Ado;
using COSystemLib.Base;
using COSystemLib.Interface;
using COSystemLib.Log;
using Obtelix.DataAccess.Oracle;
using Newtonsoft.Json;

namespace Obtelix.Interface
{
    public class YunManInterface
    {
        public YunManInterface()
        {
        }
    }
}
