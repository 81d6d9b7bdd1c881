/*
 * Lists the kinds of operation an audit entry can record, each fixed to an explicit number.
 * Near-synonyms such as ADD, Add and AddNew, or UPD, UPDATE and Update, are separate values, and
 * the members run in ordinal name order, upper-case letters before lower-case.
 */
namespace Galsavel.Milefen.Core.Audit
{
    /// <summary>
    /// What an audited call does; upper- and lower-case members are distinct values.
    /// </summary>
    public enum Action
    {
        /// <summary>
        /// Numbers are explicit, so renumbering a member changes what any value kept as a number
        /// means.
        /// </summary>
        ADD = 0,
        Access = 1,
        Add = 2,
        AddNew = 3,
        Aupg = 4,
        CHANGE = 5,
        Changed = 6,
        Create = 7,
        Created = 8,
        DEL = 9,
        Delete = 10,
        Deleted = 11,
        EDIT = 12,
        Edit = 13,
        Edited = 14,
        Insert = 15,
        Inserted = 16,
        List = 17,
        Modified = 18,
        Modify = 19,
        NEW = 20,
        New = 21,
        PSA_Add = 22,
        PSA_Delete = 23,
        PSA_Update = 24,
        Query = 25,
        READ = 26,
        Read = 27,
        Remove = 28,
        RetrieveAll = 29,
        Save = 30,
        Select = 31,
        UPD = 32,
        UPDATE = 33,
        Update = 34,
        UpdateBotSupport = 35,
        Updated = 36,
        View = 37,
        /// <summary>
        /// create and delete differ from Create and Delete only by case, so a case-insensitive name
        /// lookup cannot tell them apart.
        /// </summary>
        create = 38,
        delete = 39
    }
}
