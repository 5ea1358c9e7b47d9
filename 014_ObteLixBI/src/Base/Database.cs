/*
 * Executes MDX text against the cube named by SysConfig.CubeConnectionString through ADOMD.NET and
 * flattens the resulting CellSet into a DataTable. ExecuteDataset opens the connection on demand
 * through open, runs the command and fills the table with FillToDataTable. It then closes the
 * connection again in its finally block, so each call leaves the connection closed but kept for
 * reuse. Outcomes are reported through ReturnCode: 100 on success, -101 when no connection could
 * be opened, and -110 when the query raises an AdomdException.
 */
using System;
using System.Data;
using Microsoft.AnalysisServices.AdomdClient;
using COSystemLib.Base;
using COSystemLib.Log;

namespace ObteLix.BI.Base
{
    public class Database
    {
        /// <summary>
        /// Created lazily by open and set back to null when opening fails or on Dispose, so the
        /// next ExecuteDataset builds a new connection.
        /// </summary>
        private AdomdConnection con = null;
        private ILogger dbLog = new DBLogger();
        private ILogger serviceLog = new ServiceLogger();

        public Database()
        {
        }
        /// <summary>
        /// Leaves con either open or null: any exception while creating or opening it is logged,
        /// reported with code -101, and the reference dropped so ExecuteDataset can detect the
        /// failure.
        /// </summary>
        private void open()
        {
            try
            {
                if (con == null)
                {
                    con = new AdomdConnection(SysConfig.CubeConnectionString);
                }
                if (con != null && con.State == ConnectionState.Closed)
                {
                    con.Open();
                }
            }
            catch (Exception ex)
            {
                dbLog.LogException("打开数据库连接异常！", ex);
                PublicFuction.PopMsg(new ReturnCode { Code = -101 });
                con = null;
            }
        }
        /// <summary>
        /// Only AdomdException is caught and reported as -102; ExecuteDataset calls this only when
        /// con is non-null and open.
        /// </summary>
        private void close()
        {
            try
            {
                con.Close();
            }
            catch (AdomdException ex)
            {
                PublicFuction.PopMsg(new ReturnCode { Code = -102, Summary = ex.Message });
            }
        }
        
        public void Dispose()
        {
            if (con != null)
            {
                con.Dispose();
                con = null;
            }
        }

        /// <summary>
        /// FillToDataTable adds columns without removing existing ones, so dt must arrive without
        /// columns, or a repeated column name makes Columns.Add throw. Exceptions other than
        /// AdomdException are not caught here and propagate after the finally block has run.
        /// </summary>
        public ReturnCode ExecuteDataset(string commandText,DataTable dt)
        {
            ReturnCode rc = new ReturnCode();
            try
            {
                if (con == null || con.State == ConnectionState.Closed) open();
                if (con == null)
                {
                    rc.Code = -101;
                    return rc;
                }
                AdomdCommand comm = con.CreateCommand();
                comm.CommandText = commandText;
                CellSet cs = comm.ExecuteCellSet();
                FillToDataTable(cs, dt);
                rc.Code = 100;
                // The query text is logged only after a successful fill.
                dbLog.LogDebugTime(commandText);
            }
            catch (AdomdException ex)
            {
                // Clear removes rows but not columns, so on failure dt may still carry columns
                // added before the exception.
                dt.Clear();
                rc.Code = -110;
                rc.Summary = ex.Message;
                dbLog.LogException(commandText, ex);
            }
            finally
            {
                // This runs on every path, including the early -101 return, where con is null and
                // the check skips the close.
                if (con != null && con.State == ConnectionState.Open)
                {
                    close();
                }
            }
            return rc;
        }
        /// <summary>
        /// Writes only cell values, without the row-member caption columns that FillToDataTable
        /// adds, reading cells in the same running order.
        /// </summary>
        public void ToDataTable(Microsoft.AnalysisServices.AdomdClient.CellSet cs,DataTable dt)
        {
            dt.TableName = "resulttable";
            DataColumn dc = new DataColumn();
            DataRow dr = null;
            foreach (Microsoft.AnalysisServices.AdomdClient.Position cp in cs.Axes[0].Positions)
            {
                dc = new DataColumn();
                string dcName = "";
                foreach (Microsoft.AnalysisServices.AdomdClient.Member cm in cp.Members)
                {
                    dcName += cm.Caption;
                }
                dc.ColumnName = dcName;
                dt.Columns.Add(dc);
            }
            int fv = 0;
            if (cs.Axes.Count == 1)
            {
                dr = dt.NewRow();
                for (int icell = 0; icell < cs.Axes[0].Positions.Count; icell++)
                {
                    dr[icell] = cs[fv++].FormattedValue;
                }
                dt.Rows.Add(dr);
            }
            else
            {
                foreach (Microsoft.AnalysisServices.AdomdClient.Position cp in cs.Axes[1].Positions)
                {
                    dr = dt.NewRow();
                    string ss = "";
                    foreach (Microsoft.AnalysisServices.AdomdClient.Member cm in cp.Members)
                    {
                        ss = ss + cm.Caption + "\r\n";
                    }
                    for (int icell = 0; icell < cs.Axes[0].Positions.Count; icell++)
                    {
                        dr[icell] = cs[fv++].FormattedValue;
                    }
                    dt.Rows.Add(dr);
                }
            }
        }
        
        /// <summary>
        /// Builds columns first and then rows. With a row axis, it adds one leading column per
        /// member of the first row tuple, named by that member's level, then one column per
        /// column-axis position, named by joining its member captions. Cell ordinals run across
        /// columns first: with 5 rows and 2 columns, row 0 reads cells 0 and 1 and row 1 reads
        /// cells 2 and 3, which is why fv only increments. Values are stored as FormattedValue
        /// strings, so FORMAT_STRING settings shape what callers receive.
        /// </summary>
        private void FillToDataTable(Microsoft.AnalysisServices.AdomdClient.CellSet cs, DataTable dt)
        {
            dt.TableName = "resulttable";
            DataColumn dc = null;
            DataRow dr = null;
            if (cs.Axes.Count > 0)
            {
                if (cs.Axes.Count > 1)
                {
                    if (cs.Axes[1].Set.Tuples.Count > 0)
                    {
                        for (int p = 0; p < cs.Axes[1].Set.Tuples[0].Members.Count; p++)
                        {
                            dt.Columns.Add(new DataColumn(cs.Axes[1].Set.Tuples[0].Members[p].ParentLevel.Name));
                        }
                    }
                }
                foreach (Microsoft.AnalysisServices.AdomdClient.Position cp in cs.Axes[0].Positions)
                {
                    dc = new DataColumn();
                    string dcName = "";
                    foreach (Microsoft.AnalysisServices.AdomdClient.Member cm in cp.Members)
                    {
                        dcName += cm.Caption;
                    }
                    dc.ColumnName = dcName;
                    dt.Columns.Add(dc);
                }
                int fv = 0;
                if (cs.Axes.Count > 1)
                {
                    foreach (Microsoft.AnalysisServices.AdomdClient.Position cp in cs.Axes[1].Positions)
                    {
                        dr = dt.NewRow();
                        string ss = "";
                        for (int p = 0; p < cp.Members.Count; p++)
                        {
                            dr[p] = cp.Members[p].Caption;
                        }
                        for (int icell = 0; icell < cs.Axes[0].Positions.Count; icell++)
                        {
                            // Cell values are offset by the number of member-caption columns so
                            // they land after them.
                            dr[icell + cp.Members.Count] = cs[fv++].FormattedValue;
                        }
                        dt.Rows.Add(dr);
                    }
                }
                else
                {
                    dr = dt.NewRow();
                    string ss = "";
                    for (int icell = 0; icell < cs.Axes[0].Positions.Count; icell++)
                    {
                        // With a single axis the cell ordinal equals the column index, giving
                        // exactly one row.
                        dr[icell] = cs[icell].FormattedValue;
                    }
                    dt.Rows.Add(dr);
                }

            }
        }
    }
}
