/*
 * Holds one change record as plain string fields, with no parsing or validation.
 */
namespace SydeBex
{
    public class ChangeInfoEntity
    {
        public string ChangeDate;
        public string CustomerName;
        public string OldHouseName;
        public string NewHouseName;
        public string DraftPerson;
        public string IsSubmitCheck;
    }
}
