/*
 * Holds one piece of equipment as an Int64 ID and a name, both plain stored properties with no
 * checks.
 */
using System;

namespace SydeBex.Entity
{
	public class PublicRoomEquip
	{
		Int64 _ID;
		string _Name;
        /// <summary>
        /// 设备标识
        /// </summary>
		public Int64 ID
		{
			get { return _ID; }
			set { _ID = value; }
		}
        /// <summary>
        /// 设备名称
        /// </summary>
		public string Name
		{
			get { return _Name; }
			set { _Name = value; }
		}

	}
}
