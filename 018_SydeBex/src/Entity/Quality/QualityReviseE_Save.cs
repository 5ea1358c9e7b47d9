/*
 * Carries the values saved for one rectification analysis: record id, fill time, rectifying user,
 * reasons, actions, solutions, reason type and action mode. Its property names and types match the
 * same-named ones on QualityReviseE, but nothing here maps between them. Each property is a plain
 * get/set over a private field with no validation.
 */
using System;

namespace SydeBex.Entity.Quality
{
    /// <summary>
    /// 生成整改单
    /// </summary>
    public class QualityReviseE_Save
    {
        private long _id;

        /// <summary>
        /// 检查整改单标识
        /// </summary>
        public long ID
        {
            get { return _id; }
            set { _id = value; }
        }

        private DateTime _reviseDate;

        /// <summary>
        /// 整改分析表填写时间
        /// </summary>
        public DateTime ReviseDate
        {
            get { return _reviseDate; }
            set { _reviseDate = value; }
        }

        private long _reviseUserID;

        /// <summary>
        /// 整改人
        /// </summary>
        public long ReviseUserID
        {
            get { return _reviseUserID; }
            set { _reviseUserID = value; }
        }

        /// <summary>
        /// ReviseReason and ReviseAction are free text with no length check, null until assigned.
        /// </summary>
        private string _reviseReason;

        /// <summary>
        /// 缺陷原因
        /// </summary>
        public string ReviseReason
        {
            get { return _reviseReason; }
            set { _reviseReason = value; }
        }

        private string _reviseAction;

        /// <summary>
        /// 改进措施
        /// </summary>
        public string ReviseAction
        {
            get { return _reviseAction; }
            set { _reviseAction = value; }
        }

        /// <summary>
        /// A single string, unlike the typed ItemSolutionList on QualityReviseE; its content format
        /// is not checked here.
        /// </summary>
        private string _planSolutionList;

        /// <summary>
        /// 计划解决方案
        /// </summary>
        public string PlanSolutionList
        {
            get { return _planSolutionList; }
            set { _planSolutionList = value; }
        }

        /// <summary>
        /// Revise2ndReason, ReviseReason1 and Revise2ndReason1 are independent strings; none is
        /// filled from another.
        /// </summary>
        private string _revise2ndReason;

        /// <summary>
        /// 二级原因
        /// </summary>
        public string Revise2ndReason
        {
            get { return _revise2ndReason; }
            set { _revise2ndReason = value; }
        }

        private string _reviseSolution;

        /// <summary>
        /// 改进建议（解决方案）
        /// </summary>
        public string ReviseSolution
        {
            get { return _reviseSolution; }
            set { _reviseSolution = value; }
        }

        private string _revise2ndReason1;

        /// <summary>
        /// 二级原因1
        /// </summary>
        public string Revise2ndReason1
        {
            get { return _revise2ndReason1; }
            set { _revise2ndReason1 = value; }
        }

        private string _reviseReason1;

        /// <summary>
        /// 整改缺陷
        /// </summary>
        public string ReviseReason1
        {
            get { return _reviseReason1; }
            set { _reviseReason1 = value; }
        }

        private string _reasonType;

        /// <summary>
        /// 原因类型
        /// </summary>
        public string ReasonType
        {
            get { return _reasonType; }
            set { _reasonType = value; }
        }


        /// <summary>
        /// Any int is accepted, and an unset object reads 0, which is neither documented mode.
        /// </summary>
        private int _reviseActionMode;
        /// <summary>
        /// 整改方式 1 自主解决 2 转派CIP流程
        /// </summary>
        public int ReviseActionMode
        {
            get { return _reviseActionMode; }
            set { _reviseActionMode = value; }
        }

    }

}
