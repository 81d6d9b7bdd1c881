/*
 * Defines the customer edit form and the view model that wraps it for a page. CustomerModel
 * overrides the Customer<Guid> members to attach length limits, editor hints and Spanish labels,
 * and delegates every get and set to the base class. CustomerViewModel carries that record along
 * with the customer list, a SelectList of customer groups, the chosen corporate sector and
 * integration mode IDs, the DomainObjectRole grid and a sub-tab visibility flag.
 */
using System;
using System.Collections.Generic;
using Galsavel.Milefen.Core.Domain.Membership;
using Galsavel.Milefen.Core.Infrastructure;
using Galsavel.Milefen.Core.Domain.IFF;
using Galsavel.Milefen.Core.Domain.Customer;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.AspNetCore.Mvc.Rendering;

namespace WebSite.Models.Extender
{
    public class CustomerViewModel
    {
        public Models.Extender.CustomerModel Domain { get; set; }
        public IEnumerable<Customer<System.Guid>> ListOptions { get; set; }
        /// <summary>
        /// SelectList comes from ASP.NET Core MVC rendering and can feed a drop-down helper
        /// directly.
        /// </summary>
        public SelectList CustomerGroupList { get; set; }
        public System.Guid CorporateSectorID { get; set; }
        public System.Guid IntegrationModeID { get; set; }               //Sistema de integración
        public GridResult<DomainObjectRole<Guid>> MemberShip { get; set; }
        public bool SubTabVisible { get; set; }
        public System.Guid Identifier { get; set; }
    }

    public class CustomerModel : Customer<Guid>
    {
        [StringLength(150)]
        [DataType(DataType.Text)]
        [Display(Name = "Nombre cliente: ")]
        public override string CustomerName { get => base.CustomerName; set => base.CustomerName = value; }

        [Key]
        public override Guid CustomerID { get => base.CustomerID; set => base.CustomerID = value; }

        [Display(Name = "Sector corporativo: ")]
        public override CorporateSector<Guid> CorporateSector { get => base.CorporateSector; set => base.CorporateSector = value; }

        /// <summary>
        /// CustomerState appears under the label "Activo", so a true value reads as active on
        /// screen.
        /// </summary>
        [Display(Name = "Activo: ")]
        [DisplayFormat(ApplyFormatInEditMode = true)]
        public override bool CustomerState { get => base.CustomerState; set => base.CustomerState = value; }

        [StringLength(20)]
        [DataType(DataType.Text)]       
        [Display(Name = "NIT: ")]
        public override string CustomerTINNumber { get => base.CustomerTINNumber; set => base.CustomerTINNumber = value; }

        [Display(Name = "Integración: ")]
        public override IntegrationMode<Guid> IntegrationMode { get => base.IntegrationMode; set => base.IntegrationMode = value; }

        /// <summary>
        /// Accepts up to 250 characters, and no attribute here checks that the value is a
        /// well-formed URI.
        /// </summary>
        [StringLength(250)]
        [DataType(DataType.Text)]
        [Display(Name = "URI Vie Plataform: ")]
        [DisplayFormat(ApplyFormatInEditMode = true)]
        public override string CustomerViePlatformIntegrationURI { get => base.CustomerViePlatformIntegrationURI; set => base.CustomerViePlatformIntegrationURI = value; }

    }
}
