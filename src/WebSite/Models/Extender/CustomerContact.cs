/*
 * Pairs a form model for customer contacts with the view model a page uses to show and edit them.
 * CustomerContactModel re-declares each CustomerContact<Guid> property to add length limits,
 * Spanish field labels and the Key marker, and passes every get and set straight to the base.
 * CustomerContactViewModel bundles that edited record with the list of existing contacts, the
 * customer and contact type identifiers, the DomainObjectRole grid and a sub-tab visibility flag.
 */
using System;
using System.Collections.Generic;
using Galsavel.Milefen.Core.Domain.Membership;
using Galsavel.Milefen.Core.Infrastructure;
using Galsavel.Milefen.Core.Domain.IFF;
using Galsavel.Milefen.Core.Domain.Customer;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq.Expressions;

namespace WebSite.Models.Extender
{
    public class CustomerContactViewModel
    {
        /// <summary>
        /// This holds the existing contacts for display, while Domain holds the single record being
        /// created or edited.
        /// </summary>
        public IEnumerable<CustomerContact<System.Guid>> ListOptions { get; set; }
        public Models.Extender.CustomerContactModel Domain { get; set; }
        public System.Guid Identifier { get; set; }
        public System.Guid CustomerID { get; set; }
        public System.Guid ContactTypeID { get; set; }
        public GridResult<DomainObjectRole<Guid>> MemberShip { get; set; }
        public bool SubTabVisible { get; set; }
    }
    public class CustomerContactModel : CustomerContact<Guid>
    {
        [StringLength(150)]
        [DataType(DataType.Text)]
        [Display(Name = "Nombre: ")]
        public override string CustomerContactDecripcion { get => base.CustomerContactDecripcion; set => base.CustomerContactDecripcion = value; }

        [Key]
        public override Guid CustomerContactID { get => base.CustomerContactID; set => base.CustomerContactID = value; }

        /// <summary>
        /// Despite its name, this CustomerID holds a whole Customer object rather than a Guid; the
        /// view model's own CustomerID is the plain Guid.
        /// </summary>
        [Display(Name = "Cliente: ")]
        public override Customer<Guid> CustomerID { get => base.CustomerID; set => base.CustomerID = value; }

        [Display(Name = "Tipo de contacto: ")]
        public override ContactType<Guid> ContactType { get => base.ContactType; set => base.ContactType = value; }

        [StringLength(150)]
        [DataType(DataType.Text)]
        [Display(Name = "Dirección de contacto: ")]
        public override string CustomerContactAdress { get => base.CustomerContactAdress; set => base.CustomerContactAdress = value; }

        [StringLength(50)]
        [DataType(DataType.Text)]
        [Display(Name = "Teléfono: ")]
        public override string CustomerContactNumber { get => base.CustomerContactNumber; set => base.CustomerContactNumber = value; }

        [Display(Name = "Contacto principal: ")]
        [DisplayFormat(ApplyFormatInEditMode = true)]
        public override bool CustomerContactPrincipal { get => base.CustomerContactPrincipal; set => base.CustomerContactPrincipal = value; }
    }
}
