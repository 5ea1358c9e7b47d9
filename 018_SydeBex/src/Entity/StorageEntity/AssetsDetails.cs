/*
 * Hold one asset record with its purchase, custody, use and location details plus any attached
 * images. AssetsDetails keeps each value in a private backing field behind a property that reads
 * and writes it directly, with no checks or conversion. Its AssetsImage list holds AssetsImage
 * items, each pairing an image URL with an image ID, so one asset can carry several pictures.
 * Nothing is initialised, so the strings and the list start as null and the numeric IDs start at
 * 0.
 */
using System;
using System.Collections.Generic;

namespace SydeBex.Entity.StorageEntity
{
    public class AssetsDetails
    {
        private Int64 _id;
        private string _assetsCode;
        private string _assetsName;
        private string _assetsType;
        private string _assetsClass;
        private string _brand;
        private string _speType;
        private string _buyDate;
        /// <summary>
        /// BuyPrice, like BuyDate, is stored as text, so no numeric or date parsing happens and any
        /// string is accepted.
        /// </summary>
        private string _buyPrice;
        private string _storageUser;
        private string _storageDepartment;
        private string _useUser;
        /// <summary>
        /// UseUserID is an int while the record's own ID is Int64 and UseDepartmentID is a string,
        /// so each identifier has to be converted by its own type when copied elsewhere.
        /// </summary>
        private int _useUserID;
        private string _useDepartment;
        private string _useDepartmentID;
        /// <summary>
        /// DepartmentID is a separate field from UseDepartmentID; setting one never changes the
        /// other.
        /// </summary>
        private string _departmentID;
        private string _storageLocation;
        private string _assetsStatus;
        private string _remark;
        /// <summary>
        /// FileIDs and FilePath are independent strings; nothing keeps them in step with each other
        /// or with the AssetsImage list.
        /// </summary>
        private string _fileIDs;
        private string _filePath;
        /// <summary>
        /// The image list is null until a caller assigns one, so readers must check for null before
        /// iterating.
        /// </summary>
        private List<AssetsImage> _assetsImage;

        public Int64 ID
        {
            get { return _id; }
            set { _id = value; }
        }

        public string AssetsCode
        {
            get { return _assetsCode; }
            set { _assetsCode = value; }
        }

        public string AssetsName
        {
            get { return _assetsName; }
            set { _assetsName = value; }
        }
        public string AssetsType
        {
            get { return _assetsType; }
            set { _assetsType = value; }
        }
        public string AssetsClass
        {
            get { return _assetsClass; }
            set { _assetsClass = value; }
        }
        public string Brand
        {
            get { return _brand; }
            set { _brand = value; }
        }
        public string SpeType
        {
            get { return _speType; }
            set { _speType = value; }
        }

        public string BuyDate
        {
            get { return _buyDate; }
            set { _buyDate = value; }
        }
        public string BuyPrice
        {
            get { return _buyPrice; }
            set { _buyPrice = value; }
        }
        public string StorageUser
        {
            get { return _storageUser; }
            set { _storageUser = value; }
        }
        public string StorageDepartment
        {
            get { return _storageDepartment; }
            set { _storageDepartment = value; }
        }
        public string UseUser
        {
            get { return _useUser; }
            set { _useUser = value; }
        }
        public int UseUserID
        {
            get { return _useUserID; }
            set { _useUserID = value; }
        }

        public string UseDepartment
        {
            get { return _useDepartment; }
            set { _useDepartment = value; }
        }
        
         public string UseDepartmentID
        {
            get { return _useDepartmentID; }
            set { _useDepartmentID = value; }
        }

         public string DepartmentID
         {
             get { return _departmentID; }
             set { _departmentID = value; }
         }

        

        public string StorageLocation
        {
            get { return _storageLocation; }
            set { _storageLocation = value; }
        }

        public string AssetsStatus
        {
            get { return _assetsStatus; }
            set { _assetsStatus = value; }
        }

        public string Remark
        {
            get { return _remark; }
            set { _remark = value; }
        }
        public string FileIDs
        {
            get { return _fileIDs; }
            set { _fileIDs = value; }
        }
        public string FilePath
        {
            get { return _filePath; }
            set { _filePath = value; }
        }
        public List<AssetsImage> AssetsImage
        {
            get { return _assetsImage; }
            // The setter stores the given list reference as is, so later changes to that list show
            // through this property.
            set { _assetsImage = value; }
        }
    }

    /// <summary>
    /// Each image pairs a URL with an ID; both are strings and both start as null.
    /// </summary>
    public class AssetsImage 
    {
        private string _assetsImageUrl;
        private string _assetsImageID;
        public string AssetsImageUrl
        {
            get { return _assetsImageUrl; }
            set { _assetsImageUrl = value; }
        }
        public string AssetsImageID
        {
            get { return _assetsImageID; }
            set { _assetsImageID = value; }
        }
    }
}
