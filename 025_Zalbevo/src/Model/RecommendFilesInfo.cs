/*
 * Links a file to a record and a position, tagged with a FileType. It also turns text into a
 * FileType.
 */
using System;

namespace Zalbevo.Model
{
    [Serializable]
    public class RecommendFilesInfo
    {
        #region Model
        private int _id = 0;
        /// <summary>
        /// New links default to IMAGE, which is also StringToFileType's fallback.
        /// </summary>
        private FileType _type = FileType.IMAGE;
        private int _locid = 0;
        /// <summary>
        /// RecID and FileID are int keys that start at 0 until set.
        /// </summary>
        private int _recid = 0;
        private int _fileid = 0;

        public int ID
        {
            set { _id = value; }
            get { return _id; }
        }
        public FileType Type
        {
            set { _type = value; }
            get { return _type; }
        }
        /// <summary>
        /// 文件的位置
        /// </summary>
        public int LocID
        {
            set { _locid = value; }
            get { return _locid; }
        }
        public int RecID
        {
            set { _recid = value; }
            get { return _recid; }
        }
        public int FileID
        {
            set { _fileid = value; }
            get { return _fileid; }
        }
        /// <summary>
        /// 字符串转型
        /// </summary>
        /// <param name="obj">格式</param>
        public static FileType StringToFileType(object obj)
        {
            // Null returns IMAGE at once, before ToString can be called on it.
            if (obj == null)
                return FileType.IMAGE;
            // Trimming and upper-casing make the match ignore case and surrounding spaces; for
            // example, " pdf " becomes "PDF" and maps to FileType.PDF.
            string str = obj.ToString().Trim().ToUpper();
            FileType newstype = FileType.IMAGE;
            switch (str)
            {
                case "TEXT":
                    newstype = FileType.TEXT;
                    break;
                case "VIDEO":
                    newstype = FileType.VIDEO;
                    break;
                case "WORD":
                    newstype = FileType.WORD;
                    break;
                case "SWF":
                    newstype = FileType.SWF;
                    break;
                case "PPT":
                    newstype = FileType.PPT;
                    break;
                case "PDF":
                    newstype = FileType.PDF;
                    break;
                case "EXCEL":
                    newstype = FileType.EXCEL;
                    break;
                case "ELSE":
                    newstype = FileType.ELSE;
                    break;
                // Any unlisted string, including "IMAGE" itself, falls through to IMAGE, so a
                // misspelt type such as "WROD" silently becomes IMAGE.
                default:
                    newstype = FileType.IMAGE;
                    break;
            }
            return newstype;
        }
        #endregion
    }
}
