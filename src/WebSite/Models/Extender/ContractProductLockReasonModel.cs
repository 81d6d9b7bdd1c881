/*
 * Adds form metadata to the lock reason entity: an 80-character name limit, a label and the key
 * marker, with values kept in the base class.
 */
using Galsavel.Milefen.Core.Domain.IFF;
using System;
using System.ComponentModel.DataAnnotations;

namespace WebSite.Models.Extender
{
    public class ContractProductLockReasonModel : ContractProductLockReason<Guid>
    {
        [StringLength(80)]
        [DataType(DataType.Text)]
        [Display(Name = "Razón: ")]
        public override string ContractProductLockReasonName { get => base.ContractProductLockReasonName; set => base.ContractProductLockReasonName = value; }

        [Key]
        public override Guid ContractProductLockReasonID { get => base.ContractProductLockReasonID; set => base.ContractProductLockReasonID = value; }
    }
}
