/*
 * Supports editing a supplier's addresses. SupplierAddressViewModel carries the address under
 * edit, the existing addresses and loose identifiers for supplier, purpose, country and city,
 * which a form can post separately from the nested domain objects. SupplierAddressModel forwards
 * every overridden property to SupplierAddress<Guid> and adds labels, length limits and the key
 * marker.
 */
using System;
using System.Collections.Generic;
using Galsavel.Milefen.Core.Domain.IFF;
using Galsavel.Milefen.Core.Infrastructure;
using System.ComponentModel.DataAnnotations;
using Galsavel.Milefen.Core.Domain.Membership;
using Galsavel.Milefen.Core.Domain.Supplier;

namespace WebSite.Models.Extender
{
    public class SupplierAddressViewModel
    {
        public IEnumerable<SupplierAddress<Guid>> ListOptions { get; set; }

        public SupplierAddressModel Domain { get; set; }

        public Guid Identifier { get; set; }

        public Guid SupplierID { get; set; }

        public Guid PurposeID { get; set; }

        /// <summary>
        /// Unlike the city, the country is held only here in the view model, because
        /// SupplierAddressModel overrides no country property of its own.
        /// </summary>
        public Guid CountryID { get; set; }

        public Guid CityIDAddress { get; set; }

        
        public GridResult<DomainObjectRole<Guid>> MemberShip { get; set; }

        /// <summary>
        /// Para cambio de pestañas
        /// </summary>
        public bool SubTabVisible { get; set; }

    }

    /// <summary>
    /// Clase que tiene construida las validaciones, mensajes en pantalla de la clase SupplierAddress
    /// </summary>
    public class SupplierAddressModel : SupplierAddress<Guid>
    {
        [Display(Name = "Nombre: ")]
        [DataType(DataType.Text), StringLength(150)]
        public override string SupplierAddressDescription { get => base.SupplierAddressDescription; set => base.SupplierAddressDescription = value; }

        [Key]
        public override Guid SupplierAddressID { get => base.SupplierAddressID; set => base.SupplierAddressID = value; }

        [Display(Name = "Proveedor: ")]
        public override Galsavel.Milefen.Core.Domain.Supplier.Supplier<Guid> Supplier { get => base.Supplier; set => base.Supplier = value; }

        [Display(Name = "Tipo de Dirección")]
        public override AdressPurpose<Guid> Purpose { get => base.Purpose; set => base.Purpose = value; }

        [Display(Name = "Dirección: ")]
        [DataType(DataType.Text), StringLength(150)]
        public override string AddressNumber { get => base.AddressNumber; set => base.AddressNumber = value; }

        [Display(Name = "Ciudad: ")]
        public override City<Guid> City { get => base.City; set => base.City = value; }

        /// <summary>
        /// The two principal flags are plain booleans. This layer enforces no relationship between
        /// them, nor any across a supplier's addresses.
        /// </summary>
        [Display(Name = "Dirección principal: ")]
        public override bool SupplierAddressPrincipal { get => base.SupplierAddressPrincipal; set => base.SupplierAddressPrincipal = value; }

        [Display(Name = "Dirección principal para país: ")]
        public override bool PrincipalForContry { get => base.PrincipalForContry; set => base.PrincipalForContry = value; }

        /// <summary>
        /// Postal codes are capped at 20 characters, shorter than the 150 allowed for the
        /// description and the street address.
        /// </summary>
        [Display(Name = "Código postal: ")]
        [StringLength(20)]
        public override string PostalCode { get => base.PostalCode; set => base.PostalCode = value; }
    }
}
