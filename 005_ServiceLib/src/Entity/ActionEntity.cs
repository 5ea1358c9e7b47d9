/*
 * Holds one action of a flow step as plain data. It keeps the flow, step and action identifiers,
 * the step it jumps to, the name, type and flag text, an interface ID string and a step flag, and
 * a list of child actions. Every member is a field behind a get/set property with no checks, so
 * any value is stored exactly as given, including zero or null.
 */
using System;
using System.Collections.Generic;

using COSystemLib.Base;

namespace ServiceLib.Entity
{
    public class ActionEntity : NSEntityBase 
    {
        private Int64  _FlowId;
        public Int64  FlowId
        {
            set { _FlowId = value; }
            get { return _FlowId; }
        }

        private Int64 _StepId;
        public Int64 StepId
        {
            set { _StepId = value; }
            get { return _StepId; }
        }

        private Int64 _ActionId;
        public Int64 ActionId
        {
            set { _ActionId = value; }
            get { return _ActionId; }
        }

        private Int64 _JumpStep;
        public Int64 JumpStep
        {
            set { _JumpStep = value; }
            get { return _JumpStep; }
        }

        private string _ActionName;
        public string ActionName
        {
            set { _ActionName = value; }
            get { return _ActionName; }
        }

        private string _ActionType;
        public string ActionType
        {
            set { _ActionType = value; }
            get { return _ActionType; }
        }

        private string _ActionFlag;
        public string ActionFlag
        {
            set { _ActionFlag = value; }
            get { return _ActionFlag; }
        }

        private int _FixStepUserWay;
        public int FixStepUserWay
        {
            set { _FixStepUserWay = value; }
            get { return _FixStepUserWay; }
        }

        private string _InterfaceID;
        public string InterfaceID
        {
            set { _InterfaceID = value; }
            get { return _InterfaceID; }
        }
        private string _StepFlag;
        public string StepFlag
        {
            set { _StepFlag = value; }
            get { return _StepFlag; }
        }

        /// <summary>
        /// The children are the same type, so actions can nest to any depth. The field starts as
        /// null and stays null until a list is assigned, so check it before iterating.
        /// </summary>
        private List<ActionEntity> _Buttons;
        public List<ActionEntity> Buttons
        {
            set { _Buttons = value; }
            get { return _Buttons; }
        }
        
    }
}
