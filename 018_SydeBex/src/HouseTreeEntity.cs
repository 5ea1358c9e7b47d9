/*
 * Plain data carriers for house records, with no behaviour: HouseTreeEntity rows describe a tree
 * through ParentID and Layer, ProjectBaseEntity nests blocks, floors and units, and
 * HouseInfoEntity can nest further through lsChild. Detail, picture, change-history and building
 * classes sit alongside as separate records. Every member is publicly settable and no constructor
 * creates the lists. Nothing checks that IDs, counts or nested lists agree, so whoever fills these
 * objects keeps them consistent.
 */
using System;
using System.Collections.Generic;

namespace SydeBex
{
    /// <summary>
    /// One flat node of a house tree; a hierarchy is rebuilt by matching each ParentID to another
    /// node's HouseID, with Layer giving the depth.
    /// </summary>
    public class HouseTreeEntity
    {
        public int HouseID;
        public string HouseName;
        public string HouseShortName;
        public string AncestorName;
        public int Reskind;
        public int ParentID;
        public int Layer;
        /// <summary>
        /// HasChildren and IsAllSaled are ints rather than bools, so any integer can be stored;
        /// nothing here limits them to 0 and 1.
        /// </summary>
        public int HasChildren;
        public int BelongFloor;
        /// <summary>
        /// UnSaledCount and SaledCount are independent fields; nothing derives one from the other
        /// or keeps IsAllSaled in step with them.
        /// </summary>
        public int UnSaledCount;
        public int SaledCount;
        public int IsAllSaled;
        /// <summary>
        /// SubHouseID is a long while HouseID is an int, so the two cannot be assumed to share a
        /// range.
        /// </summary>
        public long SubHouseID;


        public string MYName;
        public string MYGUID;

        private string lastUpdateDateTime;
        /// <summary>
        /// Kept as a string, so no date format is enforced, and comparing two values compares text
        /// rather than times.
        /// </summary>
        public string LastUpdateDateTime
        {
            get { return lastUpdateDateTime; }
            set { lastUpdateDateTime = value; }
        }
    }


    /// <summary>
    /// Root of a nested project tree; LsBlock and lsHouse start out null, so readers must check
    /// them before iterating.
    /// </summary>
    public class ProjectBaseEntity
    {
        public int ProjectID;
        public List<BlockEntity> LsBlock;
        public List<HouseInfoEntity> lsHouse;
    }

    /// <summary>
    /// Block, floor and unit each hold a list of the next level down and also their own lsHouse
    /// list; nothing here stops one house from appearing in several of these lists.
    /// </summary>
    public class BlockEntity
    {
        public int BlockID;
        public string ResName;
        public string HouseName;
        public int ResKind;
        public List<FloorEntity> LsFloor;
        public List<HouseInfoEntity> lsHouse;
    }

    public class FloorEntity
    {
        public int FloorID;
        public string ResName;
        public string HouseName;
        public int ResKind;
        public List<UnitEntity> LsUnit;
        public List<HouseInfoEntity> lsHouse;
    }

    public class UnitEntity
    {
        public int UnitID;
        public string ResName;
        public string HouseName;
        public int ResKind;
        /// <summary>
        /// LsHouse and lsHouse are two separate fields because C# names are case-sensitive, so
        /// filling one leaves the other null.
        /// </summary>
        public List<HouseInfoEntity> LsHouse;
        public List<HouseInfoEntity> lsHouse;
    }


    /// <summary>
    /// One house record; lsChild lets records nest to any depth, while Level, DeepestNode and
    /// SecDeepestNode are stored as given rather than computed from that nesting.
    /// </summary>
    public class HouseInfoEntity
    {
        public int HouseID;
        public string HouseName;
        public string AncestorName;
        public int Reskind;
        /// <summary>
        /// RoomStatus, O2ORoomStatus and CrmRoomStatus are three separate values; only RoomStatus
        /// and CrmRoomStatus have matching name fields.
        /// </summary>
        public string RoomStatus;
        public string O2ORoomStatus;
        public string CrmRoomStatus;
        public string RoomStatusName;
        public string CrmRoomStatusName;
        public string RoomDetailName;
        public string RoomStatusColor;
        public string Owner;
        /// <summary>
        /// Areas, prices and totals are strings, so arithmetic needs parsing first, and a text sort
        /// puts "100" before "99".
        /// </summary>
        public string FloorSpace;
        public string SalesArea;
        public string ChargeArea;
        public string HousePrice;
        /// <summary>
        /// BelongFloor is a string here but an int in HouseTreeEntity, so copying between the two
        /// needs a conversion.
        /// </summary>
        public string BelongFloor;
        public string TotalSum;
        public int Level;
        public string ContractID;
        public int BllUserId;
        public int BllId;
        public string BllName;
        public int DeepestNode;
        public int SecDeepestNode;
        public int SalesMainHouseID;
        public string SalesRelation; 

        public List<HouseInfoEntity> lsChild;

        private string resName;
        public string ResName
        {
            get { return resName; }
            set { resName = value; }
        }

        private string orderStr;
        public string OrderStr
        {
            get { return orderStr; }
            set { orderStr = value; }
        }

        private string ancestorID;
        public string AncestorID
        {
            get { return ancestorID; }
            set { ancestorID = value; }
        }

        private string houseShortName;
        public string HouseShortName
        {
            get { return houseShortName; }
            set { houseShortName = value; }
        }

        private string mainDataCode;
        public string MainDataCode
        {
            get { return mainDataCode; }
            set { mainDataCode = value; }
        }

        private string preSaleNo;
        public string PreSaleNo
        {
            get { return preSaleNo; }
            set { preSaleNo = value; }
        }

        private string houseType;
        public string HouseType
        {
            get { return houseType; }
            set { houseType = value; }
        }

        private string houseTypeName;
        public string HouseTypeName
        {
            get { return houseTypeName; }
            set { houseTypeName = value; }
        }

        private long subHouseID;
        public long SubHouseID
        {
            get { return subHouseID; }
            set { subHouseID = value; }
        }

        private string nprojectKind;

        /// <summary>
        /// The n-prefixed properties are separate from similarly named members such as
        /// HouseShortName and RoomDetailName, so setting one leaves the other unchanged; their date
        /// values are plain strings with no format check.
        /// </summary>
        public string nProjectKind
        {
            get { return nprojectKind; }
            set { nprojectKind = value; }
        }
        private string ndeliverDate;

        public string nDeliverDate
        {
            get { return ndeliverDate; }
            set { ndeliverDate = value; }
        }
        private string nmoveInDate;

        public string nMoveInDate
        {
            get { return nmoveInDate; }
            set { nmoveInDate = value; }
        }
        private string nrentBeginDate;

        public string nRentBeginDate
        {
            get { return nrentBeginDate; }
            set { nrentBeginDate = value; }
        }
        private string nrentEndDate;

        public string nRentEndDate
        {
            get { return nrentEndDate; }
            set { nrentEndDate = value; }
        }
        private string ndecorationTypeName;

        public string nDecorationTypeName
        {
            get { return ndecorationTypeName; }
            set { ndecorationTypeName = value; }
        }
        private string ncontractDate;

        public string nContractDate
        {
            get { return ncontractDate; }
            set { ncontractDate = value; }
        }
        private string nnewContractDate;

        public string nNewContractDate
        {
            get { return nnewContractDate; }
            set { nnewContractDate = value; }
        }
        private string nsaleType;

        public string nSaleType
        {
            get { return nsaleType; }
            set { nsaleType = value; }
        }
        private string nrentMoveInDate;

        public string nRentMoveInDate
        {
            get { return nrentMoveInDate; }
            set { nrentMoveInDate = value; }
        }
        private string nisHandOver;

        public string  nIsHandOver
        {
            get { return nisHandOver; }
            set { nisHandOver = value; }
        }
        private string nhouseShortName;

        public string nHouseShortName
        {
            get { return nhouseShortName; }
            set { nhouseShortName = value; }
        }
        private string nroomDetailName;

        public string nRoomDetailName
        {
            get { return nroomDetailName; }
            set { nroomDetailName = value; }
        }

        public string MYName;
        public string MYGUID;

        /// <summary>
        /// ParentID and IsNoSelf are plain ints with no checks, so a default 0 cannot be told apart
        /// from an explicit 0.
        /// </summary>
        public int ParentID;

        public int IsNoSelf;

        private string relatHouseID;

        /// <summary>
        /// RelatHouseID is a string, unlike the int HouseID, so comparing the two needs a
        /// conversion.
        /// </summary>
        public string RelatHouseID
        {
            get { return relatHouseID; }
            set { relatHouseID = value; }
        }

        private string lastUpdateDateTime;
        public string LastUpdateDateTime
        {
            get { return lastUpdateDateTime; }
            set { lastUpdateDateTime = value; }
        }
    }

    public class HouseTypeEntity
    {
        public string HouseTypeURL;
        public string HousePicSize;
    }

    /// <summary>
    /// Detail view of one house; lsHousePic can hold any number of picture URL and size pairs,
    /// while the floor picture uses the single FloorURL and FloorPicSize pair.
    /// </summary>
    public class HouseDetailEntity
    {
        public int HouseID;
        public string HouseName;
        public string AncestorName;
        public string RoomStatus;
        public string RoomStatusName;
        public List<HouseTypeEntity> lsHousePic;
        public string FloorURL;
        public string FloorPicSize;
        public string ApportionArea;
        public string BuildingArea;
        public string FloorSpace;
        public string SalesArea;
        public string HousePrice;
        public string TotalSum;
        public string ContractID;
        public string CustomerName;
        public string IDNumber;
        public string UserName;
        public string OpDate;

        private string pattenName;
        public string PattenName
        {
            get { return pattenName; }
            set { pattenName = value; }
        }
        private string saleMode;

        public string SaleMode
        {
            get { return saleMode; }
            set { saleMode = value; }
        }

        private string giftArea;
        public string GiftArea
        {
            get { return giftArea; }
            set { giftArea = value; }
        }
        private string buildingPrice;

        public string BuildingPrice
        {
            get { return buildingPrice; }
            set { buildingPrice = value; }
        }
        private int viewCount;

        public int ViewCount
        {
            get { return viewCount; }
            set { viewCount = value; }
        }
        private int loanCount;

        public int LoanCount
        {
            get { return loanCount; }
            set { loanCount = value; }
        }

    }

    public class HouseChangeEntity
    {
        public string SubjectName;
        public string OldHouseStatus;
        public string NewHouseStatus;
        /// <summary>
        /// Opdate is a DateTime, unlike the string dates elsewhere, so an unset value reads as
        /// DateTime.MinValue.
        /// </summary>
        public System.DateTime Opdate;
        public string UserName;
        public string Remark;
        public int BusinessID;
        public string BusinessTable;
    }

    public class HouseBuildingEntity
    {
        public long PrecinctID;
        public long BuildingID;
        public string BuildingName;
        public string BuildingFullName;
    }
}
