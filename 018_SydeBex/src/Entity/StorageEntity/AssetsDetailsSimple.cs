/*
 * Carry a trimmed view of an asset (ID, code, name, class, status and an image URL) through
 * properties that read and write private fields with no checks. Unlike the full asset record, it
 * holds a single image URL string instead of a list, so an asset with several pictures can expose
 * only one here.
 */
using System;

namespace SydeBex.Entity.StorageEntity
{
    public class AssetsDetailsSimple
    {
        private Int64 _id;
        private string _assetsCode;
        private string _assetsName;
        private string _assetsClass;
        private string _assetsStatus;
        private string _assetsImageUrl;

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

        public string AssetsClass
        {
            get { return _assetsClass; }
            set { _assetsClass = value; }
        }

        public string AssetsStatus
        {
            get { return _assetsStatus; }
            set { _assetsStatus = value; }
        }

        public string AssetsImageUrl
        {
            get { return _assetsImageUrl; }
            set { _assetsImageUrl = value; }
        }
    }
}
