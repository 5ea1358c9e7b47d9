/*
 * Holds the parsed reply of the product-type fetch: ProductTypeResult carries totalCount as a
 * string, an error flag and text, and the DataRows list of ProductTypeBody rows, each a code, a
 * name and a timestamp, all filled by Newtonsoft.Json through public setters.
 */
using System.Collections.Generic;
using System.Web;

namespace WyglClass.House
{
    public class ProductTypeResult
    {

        private string _totalCount;
        private bool _IsError;
        private string _ErrorInfo;
        private List<ProductTypeBody> _DataRows;
        /// <summary>
        /// A string, so the JSON may send it as text or number; getERP_ProductType converts it with
        /// PublicFuction.CNullToInt and returns that value.
        /// </summary>
        public string totalCount
        {
            get
            {
                return _totalCount;
            }
            set
            {
                _totalCount = value;
            }
        }
        public bool IsError
        {
            get
            {
                return _IsError;
            }
            set
            {
                _IsError = value;
            }
        }
        public string ErrorInfo
        {
            get
            {
                return _ErrorInfo;
            }
            set
            {
                _ErrorInfo = value;
            }
        }
        public List<ProductTypeBody> DataRows
        {
            get
            {
                return _DataRows;
            }
            set
            {
                _DataRows = value;
            }
        }
    }

    public class ProductTypeBody
    {
        private string _vcode;
        private string _vname;
        private string _timestamp;
        /// <summary>
        /// vcode and vname are the only values passed to UpdateERP_ProductType; timestamp is parsed
        /// but not stored by that method.
        /// </summary>
        public string vcode
        {
            get
            {
                return _vcode;
            }
            set
            {
                _vcode = value;
            }
        }
        public string vname
        {
            get
            {
                return _vname;
            }
            set
            {
                _vname = value;
            }
        }
        public string timestamp
        {
            get
            {
                return _timestamp;
            }
            set
            {
                _timestamp = value;
            }
        }
    }
}
