/*
 * Wraps the company contact domain type for form binding. Each override passes straight through to
 * the base property and only attaches Spanish labels and validation attributes. Required messages
 * fill {0} with the Display name, so a blank contact number reports "Se requiere el campo Número
 * de contacto: ".
 */
using Galsavel.Milefen.Core.Domain.Company;
using Galsavel.Milefen.Core.Domain.IFF;
using System;
using System.ComponentModel.DataAnnotations;

namespace Galsavel.Milefen.UI.WebAdmin.Models.Extender
{
    public class CompanyContactModel : CompanyContact<Guid>
    {
        /// <summary>
        /// Forwarded with no attributes, so the contact identifier is neither labelled nor
        /// validated here.
        /// </summary>
        public override Guid CompanyContactID
        {
            get
            {
                return base.CompanyContactID;
            }

            set
            {
                base.CompanyContactID = value;
            }
        }

        /// <summary>
        /// Required but with no StringLength, so the address text has no length cap at this layer,
        /// unlike the number and the description.
        /// </summary>
        [Display(Name="Dirección: ")]
        [Required(ErrorMessage="Se requiere el campo {0}")]
        public override string CompanyContactAdress
        {
            get
            {
                return base.CompanyContactAdress;
            }

            set
            {
                base.CompanyContactAdress = value;
            }
        }

        /// <summary>
        /// Blank or whitespace-only input fails Required; input over 150 characters fails
        /// StringLength.
        /// </summary>
        [StringLength(150)]
        [DataType(DataType.Text)]
        [Display(Name="Número de contacto: ")]
        [Required(ErrorMessage="Se requiere el campo {0}")]
        public override string CompanyContactNumber
        {
            get
            {
                return base.CompanyContactNumber;
            }

            set
            {
                base.CompanyContactNumber = value;
            }
        }

        [StringLength(150)]
        [DataType(DataType.Text)]
        [Display(Name="Descripción: ")]
        [Required(ErrorMessage="Se requiere el campo {0}")]
        public override string CompanyContactDecripcion
        {
            get
            {
                return base.CompanyContactDecripcion;
            }

            set
            {
                base.CompanyContactDecripcion = value;
            }
        }

        /// <summary>
        /// A bool cannot be null, so Required never rejects it and both true and false pass. The
        /// same applies to the Guid CompanyID below, where Guid.Empty passes.
        /// </summary>
        [Display(Name="Principal: ")]
        [Required(ErrorMessage="Se requiere el campo {0}")]
        public override bool CompanyContactPrincipal
        {
            get
            {
                return base.CompanyContactPrincipal;
            }

            set
            {
                base.CompanyContactPrincipal = value;
            }
        }

        [Required(ErrorMessage="Se requiere el campo {0}")]
        public override Guid CompanyID
        {
            get
            {
                return base.CompanyID;
            }

            set
            {
                base.CompanyID = value;
            }
        }

        /// <summary>
        /// Required only checks that a contact type object is present, not its contents.
        /// </summary>
        [Display(Name="Tipo de contacto: ")]
        [Required(ErrorMessage = "Se requiere el campo {0}")]
        public override ContactType<Guid> ContactType
        {
            get
            {
                return base.ContactType;
            }

            set
            {
                base.ContactType = value;
            }
        }
    }
}
