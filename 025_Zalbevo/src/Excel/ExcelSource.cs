/*
 * Turns a DataTable into an HTML table that spreadsheet programs open as a workbook, sends it to
 * the current web response as a file download, and reads sheet data or sheet names from an .xls
 * file through the Jet OLE DB provider. OutToExcel is the export path: it calls GetExcelString for
 * the markup and then ends the response. The two readers catch every exception, set IsError and
 * ErrorMsg, and return an empty result, so callers check IsError after each call. These methods
 * never clear the flags, so a failure stays visible until the caller resets it.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.OleDb;
using System.Web;
using System.Text;

namespace Zalbevo.Excel
{
	public class ExcelSource
	{
		private bool _isError=false;
		private string _errorMsg="";

		public bool IsError
		{
			get{return _isError;}
			set{_isError=value;}
		}

		public string ErrorMsg
		{
			get{return _errorMsg;}
			set{_errorMsg=value;}
		}

		public string GetExcelString(DataTable dt)
		{
			StringBuilder sb=new StringBuilder();
			sb.AppendLine("<table border=\"1\" cellspacing=\"0\" cellpadding=\"0\">");
			sb.AppendLine("<table cellspacing=\"0\" cellpadding=\"5\" rules=\"all\" border=\"1\">");	
			sb.AppendLine("<tr class=\"column-name\">");
			// Column names are HTML-encoded, so a header such as "A&B" is written as "A&amp;B" and
			// does not break the markup.
			foreach(DataColumn dc in dt.Columns)
			{
				sb.AppendLine("<td style=\"font-weight:bold;white-space:nowrap;\">"+HttpUtility.HtmlEncode(dc.ColumnName)+"</td>");
			}
			sb.AppendLine("</tr>");
			foreach(DataRow dr in dt.Rows)
			{
				sb.Append("<tr class=\"column-values\">");
				foreach(DataColumn dc in dt.Columns)
				{
					// A DBNull cell is written as an empty cell, because DBNull.ToString() returns
					// "".
					sb.Append("<td>"+HttpUtility.HtmlEncode(dr[dc].ToString())+"</td>");
				}
				sb.AppendLine("</tr>");
			}

			sb.AppendLine("</table>");

			return sb.ToString();
		}

		public void OutToExcel(DataTable dt,string fileName)
		{
			HttpContext context=System.Web.HttpContext.Current;
			// With zero rows nothing is written and the method just returns, so the normal page
			// output is sent instead of a download.
			if(dt.Rows.Count>0)
			{
				context.Response.ContentType = "application/vnd.ms-excel";
				context.Response.ContentEncoding = Encoding.UTF8;
				context.Response.Charset = "utf-8";
				// UrlEncode puts the name in a form a header can carry; with UTF-8, non-ASCII
				// characters become percent escapes and a space becomes '+'.
				context.Response.AppendHeader("Content-Disposition","attachment;filename="+HttpUtility.UrlEncode(fileName,Encoding.UTF8));
				context.Response.Write(GetExcelString(dt));
				// Response.End stops the request here, so no page markup is added after the table.
				context.Response.End();
			}
		}

		public void OutToExcel(DataTable dt)
		{
			// The default name is fourteen digits of the current time, in year, month, day, hour,
			// minute, second order, followed by ".xls".
			OutToExcel(dt,DateTime.Now.ToString("yyyyMMddhhmmss")+".xls");
		}

		public DataTable GetExcelDb(string filePath,string sheetname)
		{
			DataTable dt=new DataTable();
			try
			{
				string conn="Provider=Microsoft.Jet.OLEDB.4.0;Data Source="+filePath+";Extended Properties=Excel 8.0;";
				OleDbConnection ole=new OleDbConnection(conn);
				string safeSheetName=(sheetname==null)?"":sheetname.Replace("]","");
				// The sheet name is put in brackets with a "$" suffix, so "Sheet1" becomes
				// [Sheet1$] and a null name becomes [$]; removing ']' keeps the name from closing
				// the brackets early.
				OleDbDataAdapter ad=new OleDbDataAdapter("select * from ["+safeSheetName+"$]",conn);
				DataSet ds=new DataSet();
				// Fill opens the connection from the connection string and closes it again.
				ad.Fill(ds);
				if(ds.Tables.Count>0)
				{
					dt=ds.Tables[0];
				}
			}
			catch(Exception)
			{
				// The same fixed message is stored whatever the exception was, and dt stays the
				// empty table created above.
				this.IsError=true;
				this.ErrorMsg="无法识别的Excle版本，程序无法正确读取...";
			}
			return dt;
		}


		public ArrayList GetExcelSheetName(string filepath)
		{
			ArrayList al=new ArrayList();
			try
			{
				string conn="Provider=Microsoft.Jet.OLEDB.4.0;Data Source="+filepath+";Extended Properties=Excel 8.0;";
				OleDbConnection ole=new OleDbConnection(conn);
				ole.Open();
				// The restriction array filters on the fourth column, TABLE_TYPE, and keeps only
				// rows of type "TABLE".
				DataTable dt=ole.GetOleDbSchemaTable(System.Data.OleDb.OleDbSchemaGuid.Tables,new object[]{null,null,null,"TABLE"});
				ole.Close();
				foreach(DataRow dr in dt.Rows)
				{
					// Column 2 of the OLE DB Tables schema rowset is TABLE_NAME.
					al.Add(dr[2]);
				}
			}
			catch(Exception)
			{
				this.IsError=true;
				this.ErrorMsg="无法识别的Excle版本，程序无法正确读取...";
			}
			return al;
		}

	}
}
