using System;
using System.Data;
using COSystemLib;
using COSystemLib.Base;

namespace WyglClass.Charge
{
    /// <summary>
    /// 银行托收文件设置: the layout of a bank's (withholding unit's) collection file, read from
    /// Wygl_Charge_ChargeRemittingBankExcelSet, one row a column in cellsorder. The file's type, names and
    /// text styles come from the first row; the dbf field lists join every row's value, each followed by '|'.
    /// </summary>
    public class ChargeRemittingBankFileSetItem
    {
        public int HouseID;
        public int BankID;
        public string FileType = "";
        public string DetailFileName = "";
        public string DetailFileStyle = "";
        public string TotalFileName = "";
        public string TotalFileStyle = "";
        public string FieldNameList = "";
        public string FieldTypeList = "";
        public string FieldLengthList = "";
        public string FieldDecimalList = "";
        public string FieldValueList = "";

        /// <summary>
        /// Only BankID filters the settings rows. HouseID is stored on the item as given.
        /// </summary>
        public ChargeRemittingBankFileSetItem(int HouseID, int BankID)
        {
            this.HouseID = HouseID;
            this.BankID = BankID;
            ParameterList pl = new ParameterList();
            pl.addParameter("@WithholdingUnitID", SqlDbType.Int, 4, BankID);
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.Query("SELECT * from [Wygl_Charge_ChargeRemittingBankExcelSet]  with (nolock)  where WithholdingUnitID=@WithholdingUnitID order by cellsorder", pl, dt);
            // A code of zero or below is thrown with its summary. A query that returns no rows is
            // not an error, and every field keeps its empty default.
            if (rc.Code <= 0)
            {
                throw new Exception(rc.Summary);
            }
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow dr = dt.Rows[i];
                // File-level settings come only from the row with the lowest cellsorder. The same
                // columns on later rows are ignored.
                if (i == 0)
                {
                    FileType = PublicFuction.CNullToStr(dr["FileType"]);
                    DetailFileName = PublicFuction.CNullToStr(dr["DetailFileName"]);
                    DetailFileStyle = PublicFuction.CNullToStr(dr["DetailFileStyle"]);
                    TotalFileName = PublicFuction.CNullToStr(dr["TotalFileName"]);
                    TotalFileStyle = PublicFuction.CNullToStr(dr["TotalFileStyle"]);
                }
                // Every value, the last one included, is followed by '|', and an empty value still
                // adds one. So the nth entry of each list belongs to the same column. For example,
                // three columns give "A|B|C|", which Split('|') turns into four parts, the last
                // one empty.
                FieldNameList += PublicFuction.CNullToStr(dr["FieldName"]) + "|";
                FieldTypeList += PublicFuction.CNullToStr(dr["FieldType"]) + "|";
                FieldLengthList += PublicFuction.CNullToStr(dr["FieldLength"]) + "|";
                FieldDecimalList += PublicFuction.CNullToStr(dr["FieldDecimal"]) + "|";
                FieldValueList += PublicFuction.CNullToStr(dr["FieldValue"]) + "|";
            }
        }
    }
}
