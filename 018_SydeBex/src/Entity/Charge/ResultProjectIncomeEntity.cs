/*
 * Describes one income row for a charge item: its id, its name, an int Type and a decimal Fee,
 * each held in a plain property.
 */
using System;

namespace SydeBex.Entity.Charge
{
    public class ResultProjectIncomeEntity
    {
        private long _ChargeItemId;
        public long ChargeItemId
        {
            get { return _ChargeItemId; }
            set { _ChargeItemId = value; }
        }
        private string _ChargeItemName;
        public string ChargeItemName
        {
            get { return _ChargeItemName; }
            set { _ChargeItemName = value; }
        }
        /// <summary>
        /// Type takes any int, and no set of allowed values is defined or checked here.
        /// </summary>
        private int _Type;
        public int Type
        {
            get { return _Type; }
            set { _Type = value; }
        }
        private decimal _Fee;
        public decimal Fee
        {
            get { return _Fee; }
            set { _Fee = value; }
        }
    }
}
