/*
 * Adds form metadata to the country entity: an 80-character name limit, a label and the key, with
 * values kept in the base class.
 */
using Galsavel.Milefen.Core.Domain.IFF;
using System;
using System.ComponentModel.DataAnnotations;

namespace WebSite.Models.Extender
{
    public class CountryModel : Country<Guid>
    {
        [StringLength(80)]
        [DataType(DataType.Text)]
        [Display(Name = "País: ")]
        public override string CountryName { get => base.CountryName; set => base.CountryName = value; }

        [Key]
        public override Guid CountryID { get => base.CountryID; set => base.CountryID = value; }
    }
}
