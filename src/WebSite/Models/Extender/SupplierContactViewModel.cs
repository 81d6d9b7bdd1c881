/*
 * Supports editing a supplier's contacts. The view model groups the contact under edit, the
 * existing contacts, loose supplier and contact-type identifiers and a tab flag.
 * SupplierContactModel overrides the base contact properties only to attach labels, length limits
 * and the key marker, and every getter and setter reads and writes the SupplierContact<Guid> base.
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
    public class SupplierContactViewModel
    {
        public IEnumerable<SupplierContact<Guid>> ListOptions { get; set; }

        public SupplierContactModel Domain { get; set; }
        public Guid Identifier { get; set; }

        public Guid SupplierID { get; set; }

        public Guid ContactTypeID { get; set; }

        public GridResult<DomainObjectRole<Guid>> MemberShip { get; set; }

        /// <summary>
        /// Para cambio de pestañas
        /// </summary>
        public bool SubTabVisible { get; set; }
    }

    /// <summary>
    /// Clase que tiene construida las validaciones, mensajes en pantalla de la clase SupplierContact
    /// </summary>
    public class SupplierContactModel : SupplierContact<Guid>
    {
        [Display(Name = "Nombre: ")]
        [DataType(DataType.Text), StringLength(150)]
        public override string SupplierContactDecripcion { get => base.SupplierContactDecripcion; set => base.SupplierContactDecripcion = value; }

        [Key]
        public override Guid SupplierContactID { get => base.SupplierContactID; set => base.SupplierContactID = value; }

        /// <summary>
        /// This SupplierID holds a whole Supplier&lt;Guid&gt; object, whereas the view model's
        /// SupplierID is a Guid. Binding code must not treat the two as the same field.
        /// </summary>
        [Display(Name = "Proveedor: ")]
        public override Galsavel.Milefen.Core.Domain.Supplier.Supplier<Guid> SupplierID { get => base.SupplierID; set => base.SupplierID = value; }
        
        [Display(Name = "Tipo de contacto: ")]
        public override ContactType<Guid> ContactType { get => base.ContactType; set => base.ContactType = value; }

        [Display(Name = "Dirección de contacto: ")]
        [DataType(DataType.Text), StringLength(150)]
        public override string SupplierContactAdress { get => base.SupplierContactAdress; set => base.SupplierContactAdress = value; }

        /// <summary>
        /// The phone number is free text of up to 50 characters; no format or phone attribute is
        /// applied here.
        /// </summary>
        [Display(Name = "Teléfono: ")]
        [DataType(DataType.Text), StringLength(50)]
        public override string SupplierContactNumber { get => base.SupplierContactNumber; set => base.SupplierContactNumber = value; }

        /// <summary>
        /// DisplayFormat only asks editors to apply display formatting in edit mode as well; the
        /// value stays a plain boolean.
        /// </summary>
        [Display(Name = "Contacto principal: ")]
        [DisplayFormat(ApplyFormatInEditMode = true)]
        public override bool SupplierContactPrincipal { get => base.SupplierContactPrincipal; set => base.SupplierContactPrincipal = value; }
    }
}
