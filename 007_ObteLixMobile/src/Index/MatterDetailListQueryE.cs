/*
 * Carries the filter and paging values for a matter list query as plain get/set properties. It has
 * no validation or logic: strings default to null and numbers to 0.
 */
using System;

namespace ObteLix.Mobile.Index
{
    public class MatterDetailListQueryE
    {
        private string keyWord;


        public string KeyWord
        {
            get { return keyWord; }
            set { keyWord = value; }
        }

        private int pageSize;

        public int PageSize
        {
            get { return pageSize; }
            set { pageSize = value; }
        }

        private int currentPage;

        public int CurrentPage
        {
            get { return currentPage; }
            set { currentPage = value; }
        }

        /// <summary>
        /// QueryFlag and ClassTypeID are stored as given; nothing in this class checks their range.
        /// </summary>
        private int queryFlag;

        public int QueryFlag
        {
            get { return queryFlag; }
            set { queryFlag = value; }
        }

        private int classTypeID;

        public int ClassTypeID
        {
            get { return classTypeID; }
            set { classTypeID = value; }
        }

        private string processName;

        public string ProcessName
        {
            get { return processName; }
            set { processName = value; }
        }

        /// <summary>
        /// CreateDate and FinishDate are integers, not dates. A custom range is carried separately
        /// as strings in CreateDateBeginDiy and CreateDateEndDiy, whose format is not checked here.
        /// </summary>
        private int createDate;

        public int CreateDate
        {
            get { return createDate; }
            set { createDate = value; }
        }

        private int finishDate;

        public int FinishDate
        {
            get { return finishDate; }
            set { finishDate = value; }
        }

        private string createDateBeginDiy;

        public string CreateDateBeginDiy
        {
            get { return createDateBeginDiy; }
            set { createDateBeginDiy = value; }
        }


        private string createDateEndDiy;

        public string CreateDateEndDiy
        {
            get { return createDateEndDiy; }
            set { createDateEndDiy = value; }
        }


        /// <summary>
        /// The explicit 0 initializers here match the default values of the fields, so they change
        /// nothing.
        /// </summary>
        int bindType = 0;

        public int BindType
        {
            get { return bindType; }
            set { bindType = value; }
        }

        int taskState = 0;

        public int TaskState
        {
            get { return taskState; }
            set { taskState = value; }
        }

        

        long userID = 0;

        public long UserID
        {
            get { return userID; }
            set { userID = value; }
        }


        /// <summary>
        /// PageNum sits alongside CurrentPage, and this class does not tie the two together.
        /// </summary>
        int pageNum = 0;

        public int PageNum
        {
            get { return pageNum; }
            set { pageNum = value; }
        }
       
    }
}
