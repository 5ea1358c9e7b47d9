/*
 * Keeps a connection string and the last error number and message for the data classes that derive
 * from it. Subclasses call SetError after a failure and callers read ErrorNum and ErrorMessage.
 * With isDeBug left at its declared false, only the exception's Message is kept, not the full
 * stack text.
 */
using System;
using COSystemLib;
using System.Data.SqlClient;
using COSystemLib.Base;
using COSystemLib.Ado;

namespace ObteLix.CheckHouseLib
{
    public class CBase
    {
        
        private const string NewLine = "\n";
        private string _ErrorMessage;
        public string ErrorNum
        {
            get
            {
                return _ErrorNum;
            }
        }
        private string _ErrorNum;

        //连接字符串
        private string _ConnectString;
 

        /// <summary>
        /// Selects what SetError stores: true keeps ex.ToString() with its stack trace, false keeps
        /// ex.Message only.
        /// </summary>
        private bool isDeBug = false;
        public CBase()
        {
        }
        public CBase(string connectString)
        {
            this.ConnectString = connectString;
    
        }

        public string ConnectString
        {
            get { return _ConnectString; }
            set { _ConnectString = value; }
        }

      


        public string ErrorMessage
        {
            get
            {
                return _ErrorMessage;
            }
        }

        /// <summary>
        /// Overwrites both error fields, so only the most recent failure is visible.
        /// </summary>
        public void SetError(string errorNum, Exception ex)
        {
            _ErrorNum = errorNum;

            if (isDeBug)
            {
                _ErrorMessage = ex.ToString();
            }

            else
            {
                _ErrorMessage = ex.Message;
            }
        }

        /// <summary>
        /// Records an error code with no exception and clears any earlier message to an empty
        /// string.
        /// </summary>
        public void SetError(string errorNum)
        {
            _ErrorNum = errorNum;
            _ErrorMessage = "";
        }
    }
}
