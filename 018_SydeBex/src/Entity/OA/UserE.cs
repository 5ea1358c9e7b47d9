/*
 * Carries user account data and normalizes some of it when read. PrecinctID and RoleID drop
 * repeated comma-separated entries, Status reports anything but 1 as 2, and DirectSupervisor
 * resolves the supervisor account to an ID through SystemUsers on every read. UserExtendE adds
 * last precinct and role fields. UserResponse groups per-user UserDealResult entries under an
 * overall status and message.
 */
using System;
using System.Linq;
using COSystemLib.Ado;
using COSystemLib.Base;

namespace SydeBex.Entity.OA
{
    public class UserE
    {
        public string UserAccount { get; set; }
        public string UserName { get; set; }
        /// <summary>
        /// Raw comma list as assigned; the setter stores it unchanged and only the getter removes
        /// duplicates.
        /// </summary>
        private string _precinctid;
        public string PrecinctID {
            get
            {
                if (string.IsNullOrEmpty(_precinctid))
                {
                    return "";
                }
                else
                {
                    // Splits on commas, keeps distinct entries and rejoins them, so "3,5,3" reads
                    // back as "3,5"; null or empty yields an empty string rather than null.
                    return string.Join(",", _precinctid.Split(',').Distinct().ToArray());
                }
            }
            set
            {
                _precinctid = value;
            }
        }
        public string PrecinctName { get; set; }
        private string _roleId;

        public string RoleID
        {
            get
            {
                if (string.IsNullOrEmpty(_roleId))
                {
                    return "";
                }
                else
                {
                    // Same de-duplication as PrecinctID, e.g. "1,2,2" reads back as "1,2".
                    return string.Join(",", _roleId.Split(',').Distinct().ToArray());
                }
            }
            set
            {
                _roleId = value;
            }
        }
        public string RoleName { get; set; }
        public string DepartmentID { get; set; }
        public string DepartmentName { get; set; }
        public string DirectSupervisorAccount { get; set; }
        public string DirectSupervisorName { get; set; }
        public string DirectSupervisor {
            get {
                if (string.IsNullOrEmpty(DirectSupervisorAccount))
                {
                    return "";
                }
                else
                {
                    // Read-only; each access creates a SystemUsers instance and repeats the
                    // lookup, so reading this in a loop repeats the lookup each time.
                    return new SystemUsers().GetUserIDByAccount(PublicFuction.CNullToStr(DirectSupervisorAccount)).ToString();
                }

            }
        }
        private int _status;
        public int Status { get
            {
                // Any stored value other than 1, including the default 0, reads back as 2.
                if (_status == 1)
                {
                    return 1;
                }
                else
                {
                    return 2;
                }
            } set
            {
                _status = value;
            }
        }
    }
    public class UserExtendE:UserE
    {
        public string LastPrecinctID { get; set; }
        public string LastPrecinctName { get; set; }
        public string LastRoleID { get; set; }
        public string LastRoleName { get; set; }

    }

    /// <summary>
    /// 返回结果
    /// </summary>
    public class UserResponse
    {
        public int Status { get; set; }
        public string Msg { get; set; }
        public global::System.Collections.Generic.List<UserDealResult> ListData { get; set; }
    }
    /// <summary>
    /// 返回结果
    /// </summary>
    public class UserDealResult
    {
        public int Status { get; set; }
        public string Msg { get; set; }
        /// <summary>
        /// 用户账号
        /// </summary>
        public string UserAccount { get; set; }
        /// <summary>
        /// 用户名称
        /// </summary>
        public string UserName { get; set; }
    }
}
