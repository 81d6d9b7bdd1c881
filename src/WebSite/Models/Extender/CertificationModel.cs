/*
 * Decorates the certification entity for MVC forms: each override forwards to the base property
 * unchanged and only adds validation, display and key attributes.
 */
using Galsavel.Milefen.Core.Domain.IFF;
using System;
using System.ComponentModel.DataAnnotations;

namespace WebSite.Models.Extender
{
    public class CertificationModel: Certification<Guid>
    {
        [StringLength(80)]
        [DataType(DataType.Text)]
        [Display(Name = "Certificación: ")]
        public override string CertificationName { get => base.CertificationName; set => base.CertificationName = value; }

        /// <summary>
        /// No Range attribute, so any int weight, including zero or a negative number, passes
        /// validation.
        /// </summary>
        [Display(Name = "Peso Certificación: ")]
        public override int CertificationWeight { get => base.CertificationWeight; set => base.CertificationWeight = value; }

        [Key]
        public override Guid CertificationID { get => base.CertificationID; set => base.CertificationID = value; }
    }
}
