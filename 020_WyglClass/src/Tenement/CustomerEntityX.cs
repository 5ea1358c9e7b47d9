using System;
using System.Data;
using COSystemLib.Base;

namespace WyglClass.Tenement
{
    /// <summary>
    /// A customer found by the match procedures (Tenement_Customer_FindMostMatchCustomer,
    /// Tenement_Customer_FindSimilarCustomer): the row as returned (theValue), whether one was
    /// found, whether it may still be changed, and how closely it matches. The named properties
    /// read the row's columns; with no row they give empty values.
    /// </summary>
    public class CustomerEntityX
    {
        public bool isExists;
        public bool isCanModify;
        public DataRow theValue;
        public int SimilarDegree;

        private object Column(string name)
        {
            if (theValue == null || !theValue.Table.Columns.Contains(name))
            {
                return null;
            }
            return theValue[name];
        }

        private bool? Flag(string name)
        {
            object value = Column(name);
            if (value == null || value is DBNull)
            {
                return null;
            }
            return PublicFuction.CNullToInt(value) != 0;
        }

        public long ID
        {
            get { return PublicFuction.CNullToInt64(Column("ID")); }
        }

        public string Name
        {
            get { return PublicFuction.CNullToStr(Column("CustomerName")); }
        }

        public int Sex
        {
            get { return PublicFuction.CNullToInt(Column("Gender")); }
        }

        public string IdType
        {
            get { return PublicFuction.CNullToStr(Column("IDType")); }
        }

        public string IDNumber
        {
            get { return PublicFuction.CNullToStr(Column("IDNumber")); }
        }

        public string Birthday
        {
            get { return PublicFuction.CNullToStr(Column("Birthday")); }
        }

        public string Address
        {
            get { return PublicFuction.CNullToStr(Column("Address")); }
        }

        public string HomePhone
        {
            get { return PublicFuction.CNullToStr(Column("HomePhone")); }
        }

        public bool? IsMember
        {
            get { return Flag("IsMember"); }
        }

        public bool? HasSaleInfo
        {
            get { return Flag("HasSaleInfo"); }
        }
    }
}
