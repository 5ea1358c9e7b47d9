/*
 * Compares two versions of a work-item plan, one row at a time. Each DataTable row carries paired
 * columns with the suffixes 1 and 2. Parse turns every row into one entity marked Add, Remove,
 * NoChange or Modify, depending on which side is present and whether its dates or durations
 * differ. Parse fills only ID and PID from the inherited TreeNode members and returns a flat list.
 * ToJson reads Children and walks them recursively, so Children has to be filled before ToJson is
 * called.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using COSystemLib.Base;
using COSystemLib.Tools;
using static ObteLix.Project.Common.Enums;

namespace ObteLix.Project.Model
{
    /// <summary>
    /// Members ending in 1 come from the row's ...1 columns and members ending in 2 from its ...2
    /// columns. When a side is absent from the row, its members keep their defaults: null strings,
    /// DateTime.MinValue and 0.
    /// </summary>
    public class WorkItemVersionEntity : TreeNode
    {
        private int layerID;

        public int LayerID
        {
            get { return layerID; }
            set { layerID = value; }
        }

        private string name1;

        public string Name1
        {
            get { return name1; }
            set { name1 = value; }
        }

        private string name2;

        public string Name2
        {
            get { return name2; }
            set { name2 = value; }
        }

        private DateTime startDate1;

        public DateTime StartDate1
        {
            get { return startDate1; }
            set { startDate1 = value; }
        }

        private DateTime startDate2;

        public DateTime StartDate2
        {
            get { return startDate2; }
            set { startDate2 = value; }
        }

        private DateTime finishDate1;

        public DateTime FinishDate1
        {
            get { return finishDate1; }
            set { finishDate1 = value; }
        }

        private DateTime finishDate2;

        public DateTime FinishDate2
        {
            get { return finishDate2; }
            set { finishDate2 = value; }
        }

        private int duration1;

        public int Duration1
        {
            get { return duration1; }
            set { duration1 = value; }
        }

        private int duration2;

        public int Duration2
        {
            get { return duration2; }
            set { duration2 = value; }
        }

        private VersionChangeType changeType;

        public VersionChangeType ChangeType
        {
            get { return changeType; }
            set { changeType = value; }
        }

        /// <summary>
        /// Produces one entity per row, in row order; the list capacity is preset to the row count.
        /// If both plan IDs are null, the first branch matches and the row counts as Add.
        /// </summary>
        public static List<TreeNode> Parse(DataTable dt)
        {
            List<TreeNode> list = new List<TreeNode>(dt.Rows.Count);
            foreach (DataRow dr in dt.Rows)
            {
                WorkItemVersionEntity entity = new WorkItemVersionEntity();
                if (dr["ProjectPlanID1"] == DBNull.Value)
                {
                    entity.ChangeType = VersionChangeType.Add;

                    // An Add row has no side 1, so ID, PID and LayerID are taken from the side 2
                    // columns. DBNull.ToString yields an empty string.
                    entity.ID = dr["Guid2"].ToString();
                    entity.PID = dr["ParentGuid2"].ToString();
                    entity.Name2 = dr["Name2"].ToString();
                    entity.StartDate2 = dr["PreStartDate2"].CNullToDate();
                    entity.FinishDate2 = dr["PreFinishDate2"].CNullToDate();
                    entity.Duration2 = dr["PreDuration2"].CNullToInt();
                    entity.LayerID = dr["LayerID2"].CNullToInt();
                }
                else if (dr["ProjectPlanID2"] == DBNull.Value)
                {
                    entity.ChangeType = VersionChangeType.Remove;

                    entity.ID = dr["Guid1"].ToString();
                    entity.PID = dr["ParentGuid1"].ToString();
                    entity.LayerID = dr["LayerID1"].CNullToInt();
                    entity.Name1 = dr["Name1"].ToString();
                    entity.StartDate1 = dr["PreStartDate1"].CNullToDate();
                    entity.FinishDate1 = dr["PreFinishDate1"].CNullToDate();
                    entity.Duration1 = dr["PreDuration1"].CNullToInt();
                }
                else
                {
                    entity.ChangeType = VersionChangeType.NoChange;

                    // When both sides exist, the identity (ID, PID, LayerID) comes from side 1.
                    entity.ID = dr["Guid1"].ToString();
                    entity.PID = dr["ParentGuid1"].ToString();
                    entity.LayerID = dr["LayerID1"].CNullToInt();
                    entity.Name1 = dr["Name1"].ToString();
                    entity.Name2 = dr["Name2"].ToString();
                    entity.StartDate1 = dr["PreStartDate1"].CNullToDate();
                    entity.FinishDate1 = dr["PreFinishDate1"].CNullToDate();
                    entity.Duration1 = dr["PreDuration1"].CNullToInt();
                    entity.StartDate2 = dr["PreStartDate2"].CNullToDate();
                    entity.FinishDate2 = dr["PreFinishDate2"].CNullToDate();
                    entity.Duration2 = dr["PreDuration2"].CNullToInt();
                    // Names are not compared, so a rename alone stays NoChange. Example: equal
                    // start and finish dates with Duration1 10 and Duration2 12 gives Modify.
                    bool isDataChange = entity.StartDate1 != entity.StartDate2
                            || entity.FinishDate1 != entity.FinishDate2
                            || entity.Duration1 != entity.Duration2;
                    //数据改动之后更新为类型修改
                    if (isDataChange)
                    {
                        entity.ChangeType = VersionChangeType.Modify;
                    }
                }

                list.Add(entity);
            }

            return list;
        }

        /// <summary>
        /// Writes this node, then its children depth-first. Every object, including the last, ends
        /// with "},", so the result is a run of objects with a trailing comma and no enclosing
        /// brackets. All values, numbers included, are written as quoted strings.
        /// </summary>
        public string ToJson()
        {
            StringBuilder sb = new StringBuilder(200);
            sb.Append("{");
            sb.AppendFormat("\"LayerID\":\"{0}\",", this.LayerID);
            // The enum is formatted by name, for example "Modify".
            sb.AppendFormat("\"ChangeType\":\"{0}\",", this.ChangeType);
            sb.AppendFormat("\"Name1\":\"{0}\",", this.Name1);
            sb.AppendFormat("\"Name2\":\"{0}\",", this.Name2);
            sb.AppendFormat("\"Duration1\":\"{0}\",", this.Duration1);
            sb.AppendFormat("\"Duration2\":\"{0}\",", this.Duration2);
            sb.AppendFormat("\"StartDate1\":\"{0}\",", this.StartDate1.ToSqlDateString());
            sb.AppendFormat("\"StartDate2\":\"{0}\",", this.StartDate2.ToSqlDateString());
            sb.AppendFormat("\"FinishDate1\":\"{0}\",", this.FinishDate1.ToSqlDateString());
            sb.AppendFormat("\"FinishDate2\":\"{0}\",", this.FinishDate2.ToSqlDateString());
            // IsLeaf is "1" when the node has no children and "0" otherwise.
            sb.AppendFormat("\"IsLeaf\":\"{0}\"", this.Children.Any() ? "0" : "1");
            sb.Append("},");
            // Every child is cast to WorkItemVersionEntity, so a child of any other TreeNode type
            // throws InvalidCastException here.
            foreach (WorkItemVersionEntity item in this.Children)
            {
                sb.Append(item.ToJson());
            }
            return sb.ToString();
        }
    }
}
