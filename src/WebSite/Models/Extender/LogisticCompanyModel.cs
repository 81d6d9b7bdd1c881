/*
 * Describes logistic companies for the web layer. A form model adds length limits, editor hints
 * and Spanish labels to the name, phone, email and tracking address. A view model bundles that
 * form model with the company list and the DomainObjectRole grid. Every override reads and writes
 * the LogisticCompany<Guid> base property.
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
    public class LogisticCompanyViewModel
    {
        public Models.Extender.LogisticCompanyModel Domain { get; set; }
        public IEnumerable<LogisticCompany<Guid>> ListOptions { get; set; }
        public GridResult<DomainObjectRole<Guid>> MemberShip { get; set; }
    }

    public class LogisticCompanyModel : LogisticCompany<Guid>
    {
        [StringLength(80)]
        [DataType(DataType.Text)]
        [Display(Name = "Nombre: ")]
        public override string LogisticCompanyName { get => base.LogisticCompanyName; set => base.LogisticCompanyName = value; }

        [Key]
        public override Guid LogisticCompanyID { get => base.LogisticCompanyID; set => base.LogisticCompanyID = value; }      

        [StringLength(100)]
        [DataType(DataType.PhoneNumber)]
        [Display(Name = "Teléfono: ")]
        public override string LogisticCompanyPhone { get => base.LogisticCompanyPhone; set => base.LogisticCompanyPhone = value; }

        [StringLength(100)]
        [DataType(DataType.EmailAddress)]
        [Display(Name = "Email: ")]
        public override string LogisticCompanyEmail { get => base.LogisticCompanyEmail; set => base.LogisticCompanyEmail = value; }

        /// <summary>
        /// This field allows 512 characters, more than any other string here, and no attribute
        /// checks the URL format.
        /// </summary>
        [StringLength(512)]
        [DataType(DataType.Text)]
        [Display(Name = "Dirección de seguimiento: ")]
        public override string LogisticCompanyTrackingURI { get => base.LogisticCompanyTrackingURI; set => base.LogisticCompanyTrackingURI = value; }

    }
}
