/*
 * Wraps the company address domain type so form posts can be validated and labelled. Each override
 * reads and writes the base property unchanged and only adds data annotations. The labels and
 * messages are in Spanish, and each Required message fills {0} with the Display name, so an empty
 * postal code yields "Se requiere el campo Código postal: ".
 */
using Galsavel.Milefen.Core.Domain.Company;
using Galsavel.Milefen.Core.Domain.IFF;
using System;
using System.ComponentModel.DataAnnotations;

namespace Galsavel.Milefen.UI.WebAdmin.Models.Extender
{
    public class CompanyAdressModel : CompanyAddress<Guid>
    {


        /// <summary>
        /// Overridden with no attributes, so the identifier gets no label or validation here and
        /// simply forwards to the base.
        /// </summary>
        public override Guid CompanyAddressID
        {
            get
            {
                return base.CompanyAddressID;
            }

            set
            {
                base.CompanyAddressID = value;
            }
        }

        /// <summary>
        /// A null, empty or whitespace-only value fails Required, and more than 150 characters
        /// fails StringLength; DataType only hints how the field is rendered and does not check its
        /// content.
        /// </summary>
        [StringLength(150)]
        [DataType(DataType.Text)]
        [Display(Name="Dirección: ")]
        [Required(ErrorMessage="Se requiere el campo {0}")]
        public override string AddressNumber
        {
            get
            {
                return base.AddressNumber;
            }

            set
            {
                base.AddressNumber = value;
            }
        }

        [StringLength(150)]
        [DataType(DataType.Text)]
        [Display(Name = "Descripción: ")]
        [Required(ErrorMessage = "Se requiere el campo {0}")]
        public override string CompanyAddressDescription
        {
            get
            {
                return base.CompanyAddressDescription;
            }

            set
            {
                base.CompanyAddressDescription = value;
            }
        }

        /// <summary>
        /// Unlike the other fields, the city carries no Required, so a null city passes validation
        /// at this level.
        /// </summary>
        [Display(Name = "Ciudad: ")]
        public override City<Guid> City
        {
            get
            {
                return base.City;
            }

            set
            {
                base.City = value;
            }
        }

        /// <summary>
        /// RequiredAttribute rejects only null and blank strings, so on a non-nullable bool false
        /// satisfies it just as true does. The same holds for the Guid and bool overrides below,
        /// where Guid.Empty also passes.
        /// </summary>
        [Required(ErrorMessage ="Se requiere el campo {0}")]
        [Display(Name="Dirección Principal: ")]
        public override bool CompanyAddressPrincipal
        {
            get
            {
                return base.CompanyAddressPrincipal;
            }

            set
            {
                base.CompanyAddressPrincipal = value;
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
        /// Limited to 20 characters; DataType.PostalCode does not check the postal code format.
        /// </summary>
        [StringLength(20)]
        [DataType(DataType.PostalCode)]
        [Display(Name="Código postal: ")]
        [Required(ErrorMessage = "Se requiere el campo {0}")]
        public override string PostalCode
        {
            get
            {
                return base.PostalCode;
            }

            set
            {
                base.PostalCode = value;
            }
        }

        /// <summary>
        /// Required here rejects a null purpose object but does not look inside it.
        /// </summary>
        [Display(Name="Tipo de dirección: ")]
        [Required(ErrorMessage = "Se requiere el campo {0}")]
        public override AdressPurpose<Guid> Purpose
        {
            get
            {
                return base.Purpose;
            }

            set
            {
                base.Purpose = value;
            }
        }

        [Display(Name= "Principal por país: ")]
        [Required(ErrorMessage = "Se requiere el campo {0}")]
        public override bool PrincipalForContry
        {
            get
            {
                return base.PrincipalForContry;
            }

            set
            {
                base.PrincipalForContry = value;
            }
        }
    }
}
