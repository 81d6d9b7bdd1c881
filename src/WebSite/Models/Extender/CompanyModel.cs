/*
 * Wraps the company entity with annotations for MVC binding and validation; every override reads
 * and writes the base property, so the attributes are the only added behaviour. Required on the
 * nullable counts and dates and on the related objects makes a missing value fail validation. The
 * non-nullable bool flags cannot be missing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Galsavel.Milefen.Core.Domain.Company;
using Galsavel.Milefen.Core.Domain.IFF;

namespace WebSite.Models.Extender
{
    public class CompanyModel : Galsavel.Milefen.Core.Domain.Company.Company<Guid>
    {
        /// <summary>
        /// The {0} placeholder takes the display name, so an empty value reports "Se requiere el
        /// campo Nombre Empresa"; Required also rejects empty or whitespace-only strings.
        /// </summary>
        [Display(Name = "Nombre Empresa")]
        [Required(ErrorMessage = "Se requiere el campo {0}")]
        [StringLength(100)]
        [DataType(DataType.Text)]
        public override string CompanyName { get => base.CompanyName; set => base.CompanyName = value; }

        [Key]
        public override Guid CompanyID { get => base.CompanyID; set => base.CompanyID = value; }

        /// <summary>
        /// At most 20 characters; a missing value reports "Se requiere el campo NIT".
        /// </summary>
        [StringLength(20)]
        [DataType(DataType.Text)]
        [Display(Name = "NIT")]
        [Required(ErrorMessage = "Se requiere el campo {0}")]
        public override string CompanyTINNumber { get => base.CompanyTINNumber; set => base.CompanyTINNumber = value; }

        /// <summary>
        /// Declared int? so that an empty input binds to null and trips Required instead of
        /// becoming zero.
        /// </summary>
        [Display(Name = "Numero de Empleados")]
        [Required(ErrorMessage = "Es necesario especificar el numero de empleados")]
        public override int? CompanyQuantityEmployees { get => base.CompanyQuantityEmployees; set => base.CompanyQuantityEmployees = value; }

        /// <summary>
        /// On a reference, Required only checks that the object is not null.
        /// </summary>
        [Display(Name = "Sector Empresarial")]
        [Required(ErrorMessage = "Se requiere el sector")]
        public override CorporateSector<Guid> CorporateSector { get => base.CorporateSector; set => base.CorporateSector = value; }

        [Display(Name = "Tipo de Empresa")]
        [Required(ErrorMessage = "Se requiere el tipo de empresa")]
        public override CompanyType<Guid> CompanyType { get => base.CompanyType; set => base.CompanyType = value; }

        [Display(Name = "Estado de Actividad")]
        public override bool IsActive { get => base.IsActive; set => base.IsActive = value; }

        /// <summary>
        /// No DataType attribute here, unlike the initial date; both dates are nullable, so an
        /// unset date fails Required.
        /// </summary>
        [Display(Name = "Fecha Final de Contrato")]
        [Required(ErrorMessage = "Se requiere la fecha final de contrato")]
        public override DateTime? CompanyContractEndDate { get => base.CompanyContractEndDate; set => base.CompanyContractEndDate = value; }

        [DataType(DataType.DateTime)]
        [Display(Name = "Fecha Inicial de Contrato")]
        [Required(ErrorMessage = "Se requiere la inicial final de contrato")]
        public override DateTime? CompanyContractInitialDate { get => base.CompanyContractInitialDate; set => base.CompanyContractInitialDate = value; }

        [Display(Name = "Numero de Licencias")]
        [Required(ErrorMessage = "El numero de licencias es requerido")]
        public override int? CompanyNumberLicensedUsers { get => base.CompanyNumberLicensedUsers; set => base.CompanyNumberLicensedUsers = value; }

        [Display(Name = "Integración Vie")]
        [DisplayFormat(ApplyFormatInEditMode = true)]
        public override bool CompanyViePlatformIntegration { get => base.CompanyViePlatformIntegration; set => base.CompanyViePlatformIntegration = value; }

        /// <summary>
        /// Optional even when CompanyViePlatformIntegration is true; no attribute links the two.
        /// </summary>
        [StringLength(250)]
        [DataType(DataType.Text)]
        [Display(Name = "URI Integración Vie")]
        public override string CompanyViePlatformIntegrationURI { get => base.CompanyViePlatformIntegrationURI; set => base.CompanyViePlatformIntegrationURI = value; }

        /// <summary>
        /// Not Required, unlike sector and type, so a company passes validation without a license
        /// type.
        /// </summary>
        [Display(Name = "Tipo de Licencia")]
        public override CompanyTypeLicense<Guid> CompanyTypeLicense { get => base.CompanyTypeLicense; set => base.CompanyTypeLicense = value; }

        /// <summary>
        /// The address and contact lists carry no attributes, so null lists pass validation.
        /// </summary>
        public override List<CompanyAddress<Guid>> CompanyAddress { get => base.CompanyAddress; set => base.CompanyAddress = value; }
        public override List<CompanyContact<Guid>> CompanyContact { get => base.CompanyContact; set => base.CompanyContact = value; }
    }
}
