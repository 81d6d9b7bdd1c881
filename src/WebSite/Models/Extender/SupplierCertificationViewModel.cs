/*
 * Carries data for a supplier's certifications. The view model holds the certification link under
 * edit, the existing links, supplier and certification identifiers and a tab flag.
 * SupplierCertificationModel annotates the base key, supplier, certification and validity date
 * while forwarding storage to SupplierCertification<Guid>.
 */
using Galsavel.Milefen.Core.Domain.IFF;
using Galsavel.Milefen.Core.Domain.Membership; 
using Galsavel.Milefen.Core.Domain.Supplier; 
using Galsavel.Milefen.Core.Infrastructure;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations; 

namespace WebSite.Models.Extender
{
    public class SupplierCertificationViewModel
    {
        public SupplierCertificationModel Domain { get; set; }

        public IEnumerable<SupplierCertification<Guid>> ListOptions { get; set; }

        public Guid Identifier { get; set; }
        
        public Guid SupplierID { get; set; }

        public Guid CertificationID { get; set; }

        public GridResult<DomainObjectRole<Guid>> MemberShip { get; set; }

        /// <summary>
        /// Para cambio de pestañas
        /// </summary>
        public bool SubTabVisible { get; set; }

    }

    /// <summary>
    /// Clase que tiene construida las validaciones, mensajes en pantalla de la clase SupplierCertification
    /// </summary>
    public class SupplierCertificationModel : SupplierCertification<Guid>
    {
        /// <summary>
        /// Key marks SupplierCertificationID as the identifying property for metadata-aware tools
        /// such as scaffolding.
        /// </summary>
        [Key]
        public override Guid SupplierCertificationID { get => base.SupplierCertificationID; set => base.SupplierCertificationID = value; }

        [Display(Name = "Proveedor")]
        public override Galsavel.Milefen.Core.Domain.Supplier.Supplier<Guid> Supplier { get => base.Supplier; set => base.Supplier = value; }

        [Display(Name = "Certificación: ")]
        public override Certification<Guid> Certification { get => base.Certification; set => base.Certification = value; }

        /// <summary>
        /// Validity is nullable, so a certification can be saved with no date. DataType.DateTime
        /// only hints to editors how to render the value and adds no range check.
        /// </summary>
        [Display(Name = "Certificación: "), DataType(DataType.DateTime)]
        public override DateTime? SupplierCertificationValidity { get => base.SupplierCertificationValidity; set => base.SupplierCertificationValidity = value; }
    }
}
