/*
 * Loads project records for the BLL layer. GetProject and GetProjectRight each pass a DataTable
 * from a fresh COSystemLib.Ado.SystemProject object into an NSList of the matching entity.
 * GetProjectByID runs its own SQL batch for a single project. The class holds no state, so its
 * methods can be called in any order.
 */
using System.Collections.Generic;
using System.Data;
using SydeBex.Entity.System;
using COSystemLib.Base;

namespace SydeBex.BLL.SystemBase
{
    public class SystemProject
    {
        public NSList<ProjectE> GetProject()
        {
            // Each call creates its own data-access object, so two callers never share a query
            // result.
            COSystemLib.Ado.SystemProject ado = new COSystemLib.Ado.SystemProject();
            DataTable dt = ado.Query();
            return new NSList<ProjectE>(dt);
        }

        /// <summary>
        /// 查询当前用户有权限的项目列表
        /// </summary>
        /// <returns></returns>
        public NSList<ProjectRightE> GetProjectRight()
        {
            COSystemLib.Ado.SystemProject ado = new COSystemLib.Ado.SystemProject();
            DataTable dt = ado.QueryProjectRight();
            return new NSList<ProjectRightE>(dt);
        }

        /// <summary>
        /// 获取项目详情
        /// </summary>
        /// <returns></returns>
        public List<ProjectInfoE> GetProjectByID(ProjectInfoE o)
        {
            // The batch first uses a recursive CTE to walk the house tree under @HouseID, taking
            // the root and every descendant linked through ParentID. It stores only the nodes with
            // ResKind=9 in @TempHouse. From that set it computes three scalars: the node count,
            // the distinct charge names joined with commas, and the number of rooms with the given
            // RoomStatus. For the names, FOR XML PATH('') builds ",A,B", and STUFF(...,1,1,'')
            // drops the leading comma to give "A,B". The counts are set to 0 first, so an empty
            // house set still returns numbers. The final SELECT repeats these scalars on every
            // precinct row for @HouseID. It returns EstateFee and both parking fees as a literal
            // 0.
            string sql = @"DECLARE @TempHouse TABLE(HouseID BIGINT)
                        ;WITH cte AS (
	                        SELECT ID FROM dbo.CRM_HouseInfo with(nolock) WHERE ID=@HouseID
	                        UNION ALL
	                        SELECT a.ID FROM dbo.CRM_HouseInfo a with(nolock)
	                        INNER JOIN cte b ON a.ParentID=b.ID
                        )
                        INSERT INTO @TempHouse(HouseID)
                        SELECT ID FROM dbo.CRM_HouseInfo with(nolock)
                        WHERE ID IN(SELECT ID FROM cte)
                        AND ResKind=9

                        DECLARE @ParkingAmount INT,@ParkingChargeName VARCHAR(max),@ParkingKZAmount INT
                        SELECT @ParkingAmount=0,@ParkingChargeName='',@ParkingKZAmount=0
                        SELECT @ParkingAmount=COUNT(1)FROM dbo.CRM_HouseInfo with(nolock) WHERE ID IN(SELECT HouseID FROM @TempHouse)

                        select @ParkingChargeName=STUFF((select ',' + convert(varchar(max),a.ChargeName) FROM(
                        SELECT DISTINCT c.ChargeName FROM dbo.Wygl_Charge_HouseChargeStandard a with(nolock)
                        INNER JOIN dbo.Wygl_Charge_ChargeStandard c with(nolock) ON a.ChargeID=c.ID
                        INNER JOIN @TempHouse b ON a.HouseID=b.HouseID 
                        ) a FOR xml path('')),1,1,'')

                        SELECT @ParkingKZAmount=COUNT(1) FROM dbo.CRM_RoomInfo with(nolock) WHERE HouseID IN(SELECT HouseID FROM @TempHouse)
                        AND RoomStatus='0000000000'

                        SELECT a.HouseID ProjectId,b.HouseName ProjectName,c.DepartmentName,p1.ParamValueName ProjectType ,a.LandArea CoverArea,
                        a.BuildingArea,a.OvergroundArea,a.UndergroundArea,a.GreenArea,a.BuildingsNumber BuildingAmount,
                        a.OvergroundParkingAmount,a.UndergroundParkingAmount,p2.ParamValueName EstateType,a.PayChargeArea ChargeArea,
                        a.DeliveryArea,a.DeliveryDate DeliveryTime,0 EstateFee,a.TotalHouseHolder HouseholdAmount,0 OvergroundParkingFee,0 UndergroundParkingFee,
                        @ParkingAmount AS ParkingAmount,@ParkingChargeName AS ParkingChargeName,@ParkingKZAmount AS ParkingKZAmount
                        FROM Wygl_Res_Precinct a with(nolock)
                        LEFT JOIN CRM_HouseInfo b with(nolock) ON a.HouseID= b.ID
                        lEFT JOIN System_Department c with(nolock) ON b.DepartmentID= c.ID
                        left join System_ParamValue p1 with(nolock) on b.ProjectKind=p1.ParamValue and p1.ParamTypeID='30150555'
                        left join System_ParamValue p2 with(nolock) on a.PropertyType=p2.ParamValue and p2.ParamTypeID='30150510'
                        where a.HouseID=@HouseID";
            COSystemLib.Base.ParameterList p = new COSystemLib.Base.ParameterList();
            // This one BigInt parameter feeds every @HouseID reference in the batch: the CTE root
            // and the final WHERE.
            p.addParameter("@HouseID", SqlDbType.BigInt, 0, o.ProjectId);
            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(sql, p, dt);
            // A list comes back even though one project is asked for. It holds one entry for each
            // Wygl_Res_Precinct row with that HouseID.
            List<ProjectInfoE> list = ConvertHelper<ProjectInfoE>.FillModel(dt);
            return list;
        }
    }
}
