/*
 * Extends CustomerAddress<Guid> to attach validation and labelling attributes to its members, and
 * each override reads and writes straight through to the base property. MVC model binding checks
 * the StringLength limits. Views use the Spanish Display names as field labels, and Key marks
 * CustomerAddressID as the identifier.
 */
using System;
using Galsavel.Milefen.Core.Domain.Membership;
using Galsavel.Milefen.Core.Infrastructure;
using Galsavel.Milefen.Core.Domain.IFF;
using Galsavel.Milefen.Core.Domain.Customer;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq.Expressions;

namespace WebSite.Models.Extender
{
    public class CustomerAddressModel : CustomerAddress<Guid>
    {
        /// <summary>
        /// Values over 150 characters fail model validation; DataType.Text only picks the editor
        /// template and does not check the content.
        /// </summary>
        [StringLength(150)]
        [DataType(DataType.Text)]
        [Display(Name = "Nombre: ")]
        public override string CustomerAddressDescription { get => base.CustomerAddressDescription; set => base.CustomerAddressDescription = value; }

        [Key]
        public override Guid CustomerAddressID { get => base.CustomerAddressID; set => base.CustomerAddressID = value; }

        [Display(Name = "Cliente: ")]
        public override Customer<Guid> Customer { get => base.Customer; set => base.Customer = value; }

        [Display(Name = "Tipo de Dirección")]
        public override AdressPurpose<Guid> Purpose { get => base.Purpose; set => base.Purpose = value; }

        [StringLength(150)]
        [DataType(DataType.Text)]
        [Display(Name = "Dirección: ")]
        public override string AddressNumber { get => base.AddressNumber; set => base.AddressNumber = value; }

        [Display(Name = "Ciudad: ")]
        public override City<Guid> City { get => base.City; set => base.City = value; }

        [Display(Name = "Dirección principal: ")]
        public override bool CustomerAddressPrincipal { get => base.CustomerAddressPrincipal; set => base.CustomerAddressPrincipal = value; }

        [Display(Name = "Dirección principal para país: ")]
        public override bool PrincipalForContry { get => base.PrincipalForContry; set => base.PrincipalForContry = value; }

        /// <summary>
        /// The postal code is capped at 20 characters, and no attribute here checks its format.
        /// </summary>
        [StringLength(20)]        
        [Display(Name = "Código postal: ")]
        public override string PostalCode { get => base.PostalCode; set => base.PostalCode = value; }

    }
}
