/*
 * Adds form metadata to the currency entity; each override forwards to the base and adds length
 * limits, labels and the key.
 */
using Galsavel.Milefen.Core.Domain.IFF;
using System;
using System.ComponentModel.DataAnnotations;

namespace WebSite.Models.Extender
{
    public class CurrencyModel : Currency<Guid>
    {
        [StringLength(80)]
        [DataType(DataType.Text)]
        [Display(Name = "Nombre: ")]
        public override string CurrencyName { get => base.CurrencyName; set => base.CurrencyName = value; }

        [Key]
        public override Guid CurrencyID { get => base.CurrencyID; set => base.CurrencyID = value; }

        /// <summary>
        /// StringLength(3) caps the code at three characters, such as "USD"; shorter codes also
        /// pass.
        /// </summary>
        [StringLength(3)]
        [DataType(DataType.Text)]
        [Display(Name = "Código: ")]
        public override string CurrencyCode { get => base.CurrencyCode; set => base.CurrencyCode = value; }
    }
}
