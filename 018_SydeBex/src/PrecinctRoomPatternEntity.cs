/*
 * Describes a room pattern in a precinct as a three-level tree: the pattern holds buildings, each
 * building holds floors, and every level repeats the same house counts and min/max total-sum and
 * area ranges. Nothing here computes these figures or checks them against child levels, so they
 * stay as consistent as whoever fills them in.
 */
using System.Collections.Generic;

namespace SydeBex
{
    public class PrecinctRoomPatternEntity
    {
        public string PrecinctID;
        public string PrecinctName;
        public string RoomPattenID;
        public string RoomPattenName;
        public string Pattern;
        public string PattenImageUrl;
        public string ImgId;
        public int TotalHouseCount;
        public int  CanSaleHouseCount;
        public decimal MinTotalSum;
        public decimal MaxTotalSum;
        public decimal MinArea;
        public decimal MaxArea;
        /// <summary>
        /// Starts null rather than empty, so callers must check for null before iterating.
        /// </summary>
        public List<RoomPatternBuildingEntity> RoomPatternBuilding = null;
    }

    /// <summary>
    /// Middle level: the per-building figures for one pattern.
    /// </summary>
    public class RoomPatternBuildingEntity
    {
        public string BuildingID;
        public string BuildingName;
        public string BuildingFullName;
        public int TotalHouseCount;
        public int CanSaleHouseCount;
        public decimal MinTotalSum;
        public decimal MaxTotalSum;
        public decimal MinArea;
        public decimal MaxArea;
        /// <summary>
        /// Also null until assigned.
        /// </summary>
        public List<RoomPatternBuildingFloorEntity> RoomPatternBuildingFloor = null;
    }

    /// <summary>
    /// Leaf level, keyed by BelongFloor, with no further children.
    /// </summary>
    public class RoomPatternBuildingFloorEntity
    {
        public string BelongFloor;
        public int TotalHouseCount;
        public int CanSaleHouseCount;
        public decimal MinTotalSum;
        public decimal MaxTotalSum;
        public decimal MinArea;
        public decimal MaxArea; 
    }
}
