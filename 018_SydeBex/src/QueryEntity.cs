/*
 * Bundles filter values and paging settings as public fields and simple properties, with no
 * validation or behaviour. Unset ints read 0 and unset strings read null, so the object itself
 * cannot tell an omitted filter from an explicit 0.
 */
using System;
using System.Web;

namespace SydeBex
{
    public class QueryEntity 
    {
        public int ProjectID;
        public int Level;
        public int HouseID;
        public string HouseName;
        public string Owner;
        public string RoomStatus;
        public string ParamTypeID;
        public string CustomerName;
        public int IDType;
        public string IdNumber;
        public int BllId;
        public int TypeId;
        public string CategoryName;
        public string UDID;
        public string MobilePhone;
        public string Phone;
        public long BrokerID;
        public long CustomerID;
        public long PrecinctID;
        public string IdentityType;
        public string Type;
        /// <summary>
        /// MobleIDcarNull, FromSource and CustomerKind are plain ints; nothing here limits their
        /// values.
        /// </summary>
        public int MobleIDcarNull;
        public int FromSource;
        public int CustomerKind;
        public string RelationName;

        private int isManage;
        public int IsManage
        {
            get { return isManage; }
            set { isManage = value; }
        }

        private string externalUserID;
        public string ExternalUserID
        {
            get { return externalUserID; }
            set { externalUserID = value; }
        }

        private int pageSize;
        /// <summary>
        /// PageSize and PageIndex are not range-checked, so zero or negative values pass straight
        /// through; whether PageIndex counts from 0 or 1 is not fixed here.
        /// </summary>
        public int PageSize
        {
            get { return pageSize; }
            set { pageSize = value; }
        }

        private int pageIndex;
        public int PageIndex
        {
            get { return pageIndex; }
            set { pageIndex = value; }
        }

        private string lastUpdateDateTime;
        public string LastUpdateDateTime
        {
            get { return lastUpdateDateTime; }
            set { lastUpdateDateTime = value; }
        }

        private string rentStartDate;

        /// <summary>
        /// Rental dates are strings, so nothing checks their format or that the start falls before
        /// the end.
        /// </summary>
        public string RentStartDate
        {
            get { return rentStartDate; }
            set { rentStartDate = value; }
        }
        private string rentEndDate;

        public string RentEndDate
        {
            get { return rentEndDate; }
            set { rentEndDate = value; }
        }
    }

   
}
