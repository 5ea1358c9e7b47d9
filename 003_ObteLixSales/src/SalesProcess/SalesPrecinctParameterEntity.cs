/*
 * Holds the per-precinct settings that SalesPrecinctParameter reads: the opening date,
 * before-opening and after-opening clue-valid day counts in two sets (plain and Channel-prefixed),
 * and a clue judging mode stored as an int. Each property wraps its own field, except
 * ESalesClueJudgeWay. That property has no setter and casts the stored int to the enum on every
 * read.
 */
using System;

namespace ObteLix.Sales.SalesProcess
{
    /// <summary>
    /// 案场流程中与项目控制有关的参数实体类
    /// </summary>
    public class SalesPrecinctParameterEntity : COSystemLib.Base.NSEntityBase
    {

        #region private property fields
        /// <summary>
        /// 案场ID
        /// </summary>
        private long _precinctId;

        /// <summary>
        /// 开盘时间
        /// </summary>
        private DateTime _precinctOpenDate;

        
        /// <summary>
        /// 认筹系统中判断线索是否有效时，开盘前的天数
        /// </summary>
        private int _beforeOpenClueValidDay;

        /// <summary>
        /// 认筹系统中判断线索是否有效时，开盘后的天数
        /// </summary>
        private int _afterOpenClueValidDay;

        /// <summary>
        /// 判断线索是否有效的方法
        /// </summary>
        private int _salesClueJudgeWay;

        /// <summary>
        /// 判断线索是否有效的方法
        /// </summary>
        private ESalesClueJudgeWay _eSalesClueJudgeWay;

        /// <summary>
        /// 认筹系统中判断线索是否有效时，开盘前的天数
        /// </summary>
        private int _ChannelBeforeOpenClueValidDay;

        /// <summary>
        /// 认筹系统中判断线索是否有效时，开盘后的天数
        /// </summary>
        private int _ChannelAfterOpenClueValidDay;

        #endregion

        #region public properties
        /// <summary>
        /// 案场ID
        /// </summary>
        public long PrecinctId
        {
            get { return _precinctId; }
            set { _precinctId = value; }
        }

        /// <summary>
        /// 开盘时间
        /// </summary>
        public DateTime PrecinctOpenDate
        {
            // Stays DateTime.MinValue when the loader finds no row for the precinct, so a zero
            // date here can mean the precinct was not found.
            get { return _precinctOpenDate; }
            set { _precinctOpenDate = value; }
        }



        /// <summary>
        /// 认筹系统中判断线索是否有效时，开盘前的天数
        /// </summary>
        public int BeforeOpenClueValidDay
        {
            // Comes from the BeforeOpenClueValidDay column; it is independent of the
            // Channel-prefixed value, and nothing here checks that it is non-negative.
            get { return _beforeOpenClueValidDay; }
            set { _beforeOpenClueValidDay = value; }
        }

        /// <summary>
        /// 认筹系统中判断线索是否有效时，开盘后的天数
        /// </summary>
        public int AfterOpenClueValidDay
        {
            get { return _afterOpenClueValidDay; }
            set { _afterOpenClueValidDay = value; }
        }

        /// <summary>
        /// 判断线索是否有效的方法
        /// </summary>
        public int SalesClueJudgeWay
        {
            get { return _salesClueJudgeWay; }
            // Setting this int is the only way to change ESalesClueJudgeWay, because that enum
            // view is derived from this field on each read.
            set { _salesClueJudgeWay = value; }
        }

        /// <summary>
        /// 判断线索是否有效的方法
        /// </summary>
        public ESalesClueJudgeWay ESalesClueJudgeWay
        {
            // An explicit enum cast does no range check, so an int with no matching member comes
            // back as that raw value rather than failing.
            get { return ((ESalesClueJudgeWay)_salesClueJudgeWay); }
        }

        /// <summary>
        /// 刷新有效性截止日期设定，开盘前天数
        /// </summary>
        public int ChannelBeforeOpenClueValidDay
        {
            // The Channel pair comes from the separate ChannelBeforeOpenClueValidDay and
            // ChannelAfterOpenClueValidDay columns, so each precinct can set these apart from
            // BeforeOpenClueValidDay and AfterOpenClueValidDay.
            get
            {
                return _ChannelBeforeOpenClueValidDay;
            }
            set
            {
                _ChannelBeforeOpenClueValidDay = value;
            }
        }
        /// <summary>
        ///  刷新有效性截止日期设定，开盘后天数
        /// </summary>
        public int ChannelAfterOpenClueValidDay
        {
            get
            {
                return _ChannelAfterOpenClueValidDay;
            }
            set
            {
                _ChannelAfterOpenClueValidDay = value;
            }
        }
        #endregion


    }
}
