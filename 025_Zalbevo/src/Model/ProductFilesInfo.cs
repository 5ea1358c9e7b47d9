/*
 * Links a file to a product under a type. It also converts text to the ProductFilesType enum and
 * converts an enum value to a display label.
 */
using System;

namespace Zalbevo.Model
{
    [Serializable]
    public class ProductFilesInfo
    {
        private int _id = 0;
        /// <summary>
        /// New links default to SIZECHART, the same value StringToType falls back to.
        /// </summary>
        private ProductFilesType _type = ProductFilesType.SIZECHART;
        private int _proid = 0;
        private int _fileid = 0;

        public int ID
        {
            set { _id = value; }
            get { return _id; }
        }
        public ProductFilesType Type
        {
            set { _type = value; }
            get { return _type; }
        }
        public int ProID
        {
            set { _proid = value; }
            get { return _proid; }
        }
        public int FileID
        {
            set { _fileid = value; }
            get { return _fileid; }
        }

        /// <summary>
        /// Trims the text and upper-cases it before matching, so " scenesare " gives SCENESARE.
        /// Null and every other string, including "SIZECHART", land on SIZECHART.
        /// </summary>
        public static ProductFilesType StringToType(object obj)
        {
            if (obj == null)
                return ProductFilesType.SIZECHART;
            string str = obj.ToString().Trim().ToUpper();
            ProductFilesType newstype = ProductFilesType.SIZECHART;
            switch (str)
            {
                case "SCENESARE":
                    newstype = ProductFilesType.SCENESARE;
                    break;
                default:
                    newstype = ProductFilesType.SIZECHART;
                    break;
            }
            return newstype;
        }

        /// <summary>
        /// Returns a Chinese display label for the two known members. Any other value, such as an
        /// integer cast to the enum, gets the fallback label set before the switch.
        /// </summary>
        public static string GetTypeName(ProductFilesType type)
        {
            string content = "未分类";
            switch (type)
            {
                case ProductFilesType.SIZECHART:
                    content = "户型图";
                    break ;
                case ProductFilesType.SCENESARE:
                    content = "实景图片";
                    break;
                default :
                    break;
            }
            return content;
        }
    }
}
