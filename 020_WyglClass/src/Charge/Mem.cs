/*
 * Holds a result made of a status number, a message text and a list of records, each record
 * carrying four text values: a mobile number, a name, a point value and a level name. The types
 * only store what callers assign.
 */
using COSystemLib;
using COSystemLib.Base;
using System.Collections.Generic;
using System.Web;
using System.Web.SessionState;
using System.Xml.Serialization;

namespace WyglClass.Charge
{
    /// <summary>
    /// The vdata list stays null until a caller assigns one.
    /// </summary>
    public class Mem
    {
        private int _flag;
        private string _msg;
        private List<MemData> _vdata;
        public int flag
        {
            get { return this._flag; }
            set { this._flag = value; }
        }
        public string msg
        {
            get { return this._msg; }
            set { this._msg = value; }
        }
        public List<MemData> vdata
        {
            get { return this._vdata; }
            set { this._vdata = value; }
        }
    }
    /// <summary>
    /// Every value, the point value included, is kept as a string, so any numeric handling is left
    /// to the caller.
    /// </summary>
    public class MemData
    {
        private string _memMobile;
        private string _memName;
        private string _memPoint;
        private string _levelName;
        public string MemMobile
        {
            get { return this._memMobile; }
            set { this._memMobile = value; }
        }
        public string MemName
        {
            get { return this._memName; }
            set { this._memName = value; }
        }
        public string MemPoint
        {
            get { return this._memPoint; }
            set { this._memPoint = value; }
        }
        public string LevelName
        {
            get { return this._levelName; }
            set { this._levelName = value; }
        }
    }
}
