/*
 * Adds form metadata to the company type entity: a 150-character name limit, a label and the key
 * marker, with storage left in the base class.
 */
using Galsavel.Milefen.Core.Domain.IFF;
using System;
using System.ComponentModel.DataAnnotations;

namespace WebSite.Models.Extender
{
    public class CompanyTypeModel : CompanyType<Guid>
    {
        [StringLength(150)]
        [DataType(DataType.Text)]
        [Display(Name = "Nombre tipo de empresa: ")]
        public override string CompanyTypeName { get => base.CompanyTypeName; set => base.CompanyTypeName = value; }

        [Key]
        public override Guid CompanyTypeID { get => base.CompanyTypeID; set => base.CompanyTypeID = value; }
    }
}
