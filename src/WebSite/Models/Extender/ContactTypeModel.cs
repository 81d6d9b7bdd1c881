/*
 * Adds form metadata to the contact type entity: an 80-character name limit, a label and the key
 * marker, with values kept in the base class.
 */
using Galsavel.Milefen.Core.Domain.IFF;
using System;
using System.ComponentModel.DataAnnotations;

namespace WebSite.Models.Extender
{
    public class ContactTypeModel : ContactType<Guid>
    {
        [StringLength(80)]
        [DataType(DataType.Text)]
        [Display(Name = "Nombre tipo de contacto: ")]
        public override string ContactTypeName { get => base.ContactTypeName; set => base.ContactTypeName = value; }

        [Key]
        public override Guid ContactTypeID { get => base.ContactTypeID; set => base.ContactTypeID = value; }
    }
}
