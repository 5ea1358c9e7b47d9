/*
 * Carries one SR_RepairCoefficient row between RepairCoefficient and its callers, using plain
 * get/set properties over private fields. CreateUserName and UpdateUserName are not table columns:
 * they come from the System_Users joins in RepairCoefficient.Get, and the entity-based Insert and
 * Update ignore them.
 */
using System;
using System.Data.SqlClient;
using COSystemLib.Base;

namespace ServiceLib.RepairManagement
{
    public class RepairCoefficientEntity
    {
        /// <summary>
        /// Leaves every field at its default; ConvertEntity relies on this and sets only columns
        /// that are not NULL, so numbers stay 0 and dates stay DateTime.MinValue when a column is
        /// empty.
        /// </summary>
        public RepairCoefficientEntity()
        {
        }

        /// <summary>
        /// Sets all eleven fields exactly as given, with no checks.
        /// </summary>
        public RepairCoefficientEntity(long iD, int daysFromContract, decimal coefficient, decimal houseCountRate, long createUserID, string createUserName, DateTime createDate, long updateUserID, string updateUserName, DateTime updateDate, string nCID)
        {
            _ID = iD;
            _DaysFromContract = daysFromContract;
            _Coefficient = coefficient;
            _HouseCountRate = houseCountRate;
            _CreateUserID = createUserID;
            _CreateUserName = createUserName;
            _CreateDate = createDate;
            _UpdateUserID = updateUserID;
            _UpdateUserName = updateUserName;
            _UpdateDate = updateDate;
            _NCID = nCID;
        }

        /// <summary>ID</summary>
		private long _ID;
        /// <summary>
        /// Stays 0 until loaded; the entity-based Insert ignores it and Update uses it as the row
        /// key.
        /// </summary>
        public long ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        /// <summary>交付月数N</summary>
		private int _DaysFromContract;
        /// <summary>
        /// Sent as an int parameter on insert and update; no range is enforced here.
        /// </summary>
        public int DaysFromContract
        {
            get { return _DaysFromContract; }
            set { _DaysFromContract = value; }
        }

        /// <summary>N月内修系数m</summary>
		private decimal _Coefficient;
        /// <summary>
        /// Coefficient and HouseCountRate go to the database as Decimal parameters, so scale and
        /// rounding are left to the table.
        /// </summary>
        public decimal Coefficient
        {
            get { return _Coefficient; }
            set { _Coefficient = value; }
        }

        /// <summary>按房间数的年免修饰</summary>
		private decimal _HouseCountRate;
        public decimal HouseCountRate
        {
            get { return _HouseCountRate; }
            set { _HouseCountRate = value; }
        }

        /// <summary>创建人ID</summary>
		private long _CreateUserID;
        public long CreateUserID
        {
            get { return _CreateUserID; }
            set { _CreateUserID = value; }
        }

        /// <summary>创建人</summary>
		private string _CreateUserName;
        public string CreateUserName
        {
            get { return _CreateUserName; }
            set { _CreateUserName = value; }
        }

        /// <summary>创建日期</summary>
		private DateTime _CreateDate;
        public DateTime CreateDate
        {
            get { return _CreateDate; }
            set { _CreateDate = value; }
        }

        /// <summary>修改人ID</summary>
		private long _UpdateUserID;
        public long UpdateUserID
        {
            get { return _UpdateUserID; }
            set { _UpdateUserID = value; }
        }

        /// <summary>修改人</summary>
		private string _UpdateUserName;
        public string UpdateUserName
        {
            get { return _UpdateUserName; }
            set { _UpdateUserName = value; }
        }

        /// <summary>修改时间</summary>
		private DateTime _UpdateDate;
        public DateTime UpdateDate
        {
            get { return _UpdateDate; }
            set { _UpdateDate = value; }
        }

        /// <summary>域标识ID</summary>
		private string _NCID;
        /// <summary>
        /// Filled from the row on load, but never written by the entity-based Insert or Update.
        /// </summary>
        public string NCID
        {
            get { return _NCID; }
            set { _NCID = value; }
        }
    }
}
