/*
 * Holds one deserialized service reply: total as text and list as Data items, filled by YSHOAData
 * from the reply's JSON.
 */
using System.Collections.Generic;

namespace Obtelix.Interface
{
    public class RootData
    {
        private string _total;
        public string total
        {
            get => _total;
            set => _total = value;
        }
        private List<Data> _list;
        public List<Data> list
        {
            get => _list;
            set => _list = value;
        }
    }
}
