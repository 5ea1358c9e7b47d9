/*
 * Groups the questions asked for one item within a service record, keyed by business, area,
 * service type and item IDs. It has no logic. Question holds QuestionEntity objects, each with its
 * own options and recorded answers, which forms a three-level tree under one business record.
 */
using System;
using System.Collections.Generic;

using COSystemLib.Base;

namespace ServiceLib.Entity
{
    /// <summary>
    /// 服务台帐中的事项
    /// </summary>
    public class ServiceInvestEntity : NSEntityBase
    {
        

        /// <summary>
        /// 业务ID
        /// </summary>
        private Int64 _businessID;
        public Int64 BusinessID
        {
            set { _businessID = value; }
            get { return _businessID; }
        }

        /// <summary>
        /// 片区ID
        /// </summary>
        private Int64 _precinctID;
        public Int64 PrecinctID
        {
            set { _precinctID = value; }
            get { return _precinctID; }
        }

        /// <summary>
        /// 服务类型
        /// </summary>
        private Int64 _serviceTypeID;
        public Int64 ServiceTypeID
        {
            set { _serviceTypeID = value; }
            get { return _serviceTypeID; }
        }
        /// <summary>
        /// 事项ID
        /// </summary>
        private Int64 _investID;
        public Int64 InvestID
        {
            set { _investID = value; }
            get { return _investID; }
        }
        /// <summary>
        /// 问题列表
        /// </summary>
        private List<QuestionEntity> _question;
        /// <summary>
        /// The list is null until assigned, so an item with no questions may show either null or an
        /// empty list, and readers should handle both.
        /// </summary>
        public List<QuestionEntity> Question
        {
            get { return _question; }
            set { _question = value; }
        }
    }
}
