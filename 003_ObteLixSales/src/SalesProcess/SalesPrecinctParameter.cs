/*
 * Loads one precinct's sales-clue control settings from Wygl_Res_Precinct. The id given to the
 * constructor is stored in PrecinctId and bound as @PrecinctId when GetParameterValue runs its
 * query. The column aliases line up with the property names of SalesPrecinctParameterEntity; the
 * first matching row is copied into a new entity, which is then returned.
 */
using System.Data;

using COSystemLib;
using COSystemLib.Base;

namespace ObteLix.Sales.SalesProcess
{
    /// <summary>
    /// 案场操作参数表
    /// <remarks>Precinct案场</remarks>
    /// </summary>
    public class SalesPrecinctParameter: NSDAOBase
    {
        private long _precinctId;

        /// <summary>
        /// 案场ID
        /// </summary>
        public long PrecinctId
        {
            get { return _precinctId; }
            set { _precinctId = value; }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="precinctId">案场ID</param>
        public SalesPrecinctParameter(long precinctId)
        {
            this._precinctId = precinctId; 
        }
        /// <summary>
        /// 获得案场操作控制参数信息
        /// </summary>
        /// <returns></returns>
        public SalesPrecinctParameterEntity GetParameterValue()
        {
            // HouseID is the key column here; its alias lets it fill the entity's PrecinctId.
            string sql = " SELECT HouseID AS PrecinctId,"
                        + "PrecinctOpenDate,BeforeOpenClueValidDay,"
                        + "AfterOpenClueValidDay,ChannelBeforeOpenClueValidDay,ChannelAfterOpenClueValidDay,SalesClueJudgeWay"
                        + " FROM Wygl_Res_Precinct "
                        + " WHERE HouseID = @PrecinctId";
            ParameterList param = new ParameterList();
            param.addParameter("@PrecinctId", SqlDbType.BigInt , 0, this.PrecinctId);

            DataTable table = new DataTable();
            DataSource.Query(sql, param, table);

            SalesPrecinctParameterEntity entity = new SalesPrecinctParameterEntity();
            // When no row matches, the entity is still returned, with default values: zero for the
            // day counts and the judge way, and DateTime.MinValue for the open date.
            if (table.Rows.Count > 0)
            {
                entity.FillPropertyValueAuto<SalesPrecinctParameterEntity>(table.Rows[0], entity);
            }
            return entity;
        }

    }
}
