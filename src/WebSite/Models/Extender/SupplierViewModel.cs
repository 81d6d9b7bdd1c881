/*
 * Drives the supplier create and edit screens. SupplierViewModel carries the supplier under edit,
 * the supplier list, a SelectList of preselectable groups, and identifiers for the principal
 * address, category, acknowledgment and sales experience. It also holds an evaluation figure and a
 * tab flag. SupplierModel annotates the base supplier's fields with labels, lengths and the key
 * marker. ConvertToBase builds a plain Supplier<Guid> from those values for code that needs the
 * domain type rather than this annotated subclass.
 */
using System;
using System.Collections.Generic;
using Galsavel.Milefen.Core.Domain.IFF;
using Galsavel.Milefen.Core.Infrastructure;
using System.ComponentModel.DataAnnotations;
using Galsavel.Milefen.Core.Domain.Membership;
using Galsavel.Milefen.Core.Domain.Supplier;
using Microsoft.AspNetCore.Mvc.Rendering;

namespace WebSite.Models.Extender
{
    public class SupplierViewModel
    {
        public IEnumerable<Supplier<Guid>> ListOptions { get; set; }

        public SupplierModel Domain { get; set; }
        /// <summary>
        /// Variable para manejar los grupos de proveedores preseleccionable cuando se crea
        /// </summary>
        public SelectList SupplierGroupList { get; set; }
        /// <summary>
        /// Variable que identifica la ciudad en la dirección principal
        /// </summary>
        public Guid CityID { get; set; }
        /// <summary>
        /// Variable que identifica el pais en la dirección principal
        /// </summary>
        public Guid CountryID { get; set; }
        /// <summary>
        /// Variable que identifica el proposito de la dirección principal
        /// </summary>
        public Guid AdressPurposeID { get; set; }

        public Guid Identifier { get; set; }
        /// <summary>
        /// Variable que identifica el proveedor
        /// </summary>
        public Guid SupplierID { get; set; }
        /// <summary>
        /// Variable que identifica la categoría
        /// </summary>
        public Guid CategoryID { get; set; }
        /// <summary>
        /// Variable que identifica el reconocimiento
        /// </summary>
        public Guid AcknowledgmentID { get; set; }
        /// <summary>
        /// Variable que identifica la experiencia de venta
        /// </summary>
        public Guid SalesExperienceID { get; set; }

        /// <summary>
        /// Evaluation is a decimal carried alongside the supplier; nothing in this file computes or
        /// limits it.
        /// </summary>
        public decimal Evaluation { get; set; }

        public GridResult<DomainObjectRole<Guid>> MemberShip { get; set; }

        /// <summary>
        /// SubTabVisible lets the view switch tabs, matching the flag documented on the other
        /// supplier view models.
        /// </summary>
        public bool SubTabVisible { get; set; }
    }

    public class SupplierModel : Supplier<Guid>
    {        
        [Display(Name = "Proveedor: ")]
        [DataType(DataType.Text), StringLength(150)]
        public override string SupplierName { get => base.SupplierName; set => base.SupplierName = value; }

        [Key]
        public override Guid SupplierID { get => base.SupplierID; set => base.SupplierID = value; }

        /// <summary>
        /// The tax identification number is text capped at 20 characters, so leading zeros and
        /// separators are kept exactly as typed.
        /// </summary>
        [DataType(DataType.Text), StringLength(20)]
        [Display(Name = "NIT Proveedor: ")]
        public override string SupplierTIN { get => base.SupplierTIN; set => base.SupplierTIN = value; }

        /// <summary>
        /// The foundation date is nullable. DataType.DateTime only steers the editor template and
        /// adds no range check.
        /// </summary>
        [Display(Name = "Fecha fundación: "), DataType(DataType.DateTime)]
        public override DateTime? SupplierFundationDate { get => base.SupplierFundationDate; set => base.SupplierFundationDate = value; }

        [Display(Name = "Re-negociar tarifas: ")]
        public override bool SupplierNegotiableRates { get => base.SupplierNegotiableRates; set => base.SupplierNegotiableRates = value; }

        [Display(Name = "Flexibilidad en plazos: ")]
        public override bool SupplierDeadlinesFlexibility { get => base.SupplierDeadlinesFlexibility; set => base.SupplierDeadlinesFlexibility = value; }

        [Display(Name = "Flexibilidad en cantidades: ")]
        public override bool SupplierChangeQuantityFlexibility { get => base.SupplierChangeQuantityFlexibility; set => base.SupplierChangeQuantityFlexibility = value; }

        /// <summary>
        /// The employee count is a plain int with no range attribute, so negative numbers pass
        /// validation at this layer.
        /// </summary>
        [Display(Name = "N° de empleados: ")]
        public override int SupplierEmployeesNumber { get => base.SupplierEmployeesNumber; set => base.SupplierEmployeesNumber = value; }

        [Display(Name = "Experiencia en volumen de ventas: ")]
        public override SalesExperience<Guid> SalesExperience { get => base.SalesExperience; set => base.SalesExperience = value; }

        [Display(Name = "Reconocimiento: ")]
        public override Acknowledgment<Guid> Acknowledgment { get => base.Acknowledgment; set => base.Acknowledgment = value; }

        /// <summary>
        /// Trayectory has a label but no StringLength, unlike the name and TIN, so its length is
        /// not checked here.
        /// </summary>
        [Display(Name = "Trayectoria: ")]
        public override string SupplierTrayectory { get => base.SupplierTrayectory; set => base.SupplierTrayectory = value; }

        /// <summary>
        /// Convierte el proveedor al tipo del framework
        /// </summary>
        /// <returns>Retorna el proveedor convertido</returns>
        public Supplier<Guid> ConvertToBase()
        {
            // Builds a fresh Supplier<Guid> and assigns the fifteen listed properties from this
            // instance. Any other member of the base type keeps the value the Supplier<Guid>
            // constructor gives it, so a property added to the base must also be added to this
            // initializer to survive the conversion. The result is the base type itself, not a
            // SupplierModel, so it carries none of the annotations declared in SupplierModel.
            return new Supplier<Guid>()
            {
                Identifier = this.Identifier,
                IsActive = this.IsActive,
                SupplierContact = this.SupplierContact,
                SupplierFundationDate = this.SupplierFundationDate,
                SupplierID = this.SupplierID,
                SupplierName = this.SupplierName,
                SupplierAddress = this.SupplierAddress,
                SupplierTIN = this.SupplierTIN,
                Acknowledgment = this.Acknowledgment,
                SalesExperience = this.SalesExperience,
                SupplierTrayectory = this.SupplierTrayectory,
                SupplierEmployeesNumber = this.SupplierEmployeesNumber,
                SupplierNegotiableRates = this.SupplierNegotiableRates,
                SupplierChangeQuantityFlexibility = this.SupplierChangeQuantityFlexibility,
                SupplierDeadlinesFlexibility = this.SupplierDeadlinesFlexibility
            };
        }
    }
}
