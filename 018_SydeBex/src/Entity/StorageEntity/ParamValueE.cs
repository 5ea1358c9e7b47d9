/*
 * ParamValueE pairs a long ID with a name, and ParamValueP carries a single int type. Each
 * expression-bodied property only reads or writes its own field.
 */
using System;


namespace SydeBex.Entity.StorageEntity
{
    public class ParamValueE
    {
        private long _paramvalueid;
        private string _paramvaluename;
        public long ParamValueID { get => _paramvalueid; set => _paramvalueid = value; }
        public string ParamValueName { get => _paramvaluename; set => _paramvaluename = value; }
    }

    public class ParamValueP
    {
        private int _type;
        public int Type { get => _type; set => _type = value; }
    }
}
