/*
 * Adds form metadata to the corporate sector entity: a 150-character name limit, a label and the
 * key marker, with values kept in the base class.
 */
using Galsavel.Milefen.Core.Domain.IFF;
using System;
using System.ComponentModel.DataAnnotations;

namespace WebSite.Models.Extender
{
    public class CorporateSectorModel : CorporateSector<Guid>
    {
        [StringLength(150)]
        [DataType(DataType.Text)]
        [Display(Name = "Sector corporativo: ")]
        public override string CorporateSectorName { get => base.CorporateSectorName; set => base.CorporateSectorName = value; }

        [Key]
        public override Guid CorporateSectorID { get => base.CorporateSectorID; set => base.CorporateSectorID = value; }
    }
}
