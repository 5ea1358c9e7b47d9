/*
 * A plain user record that inherits NSEntityBase and adds identity, naming and department fields.
 */
using COSystemLib.Base;
using System;

namespace SydeBex.Entity.HR.WorkCheck
{
    public  class UserE: NSEntityBase
    {
        public long UserID { get; set; }
        public string UserName { get; set; }
        public string UserCode { get; set; }
        public string DepartmentName { get; set; }
        public string AncestorName { get; set; }
        /// <summary>
        /// Not nullable, so an unset value reads as DateTime.MinValue.
        /// </summary>
        public DateTime CreateTime { get; set; }
    }

}
