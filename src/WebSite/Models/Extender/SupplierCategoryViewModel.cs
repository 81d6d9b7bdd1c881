/*
 * Backs the screen that links a supplier to categories. The view model carries the link under
 * edit, the existing links, plain supplier and category identifiers and a tab-visibility flag.
 * SupplierCategoryModel only annotates the base key, supplier and category.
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
    public class SupplierCategoryViewModel
    {
        public SupplierCategoryModel Domain { get; set; }

        public IEnumerable<SupplierCategory<Guid>> ListOptions { get; set; }

        public Guid Identifier { get; set; }
        
        /// <summary>
        /// SupplierID and CategoryID hold bare identifiers next to the full Supplier and Category
        /// objects on Domain, which gives a form simple fields to bind a selection to.
        /// </summary>
        public Guid SupplierID { get; set; }

        public Guid CategoryID { get; set; }

        public GridResult<DomainObjectRole<Guid>> MemberShip { get; set; }

        /// <summary>
        /// Para cambio de pestañas
        /// </summary>
        public bool SubTabVisible { get; set; }

    }

    /// <summary>
    /// Clase que tiene construida las validaciones, mensajes en pantalla de la clase SupplierCategory
    /// </summary>
    public class SupplierCategoryModel : SupplierCategory<Guid>
    {
        [Key]
        public override Guid SupplierCategoryID { get => base.SupplierCategoryID; set => base.SupplierCategoryID = value; }

        [Display(Name = "Proveedor")]
        public override Galsavel.Milefen.Core.Domain.Supplier.Supplier<Guid> Supplier { get => base.Supplier; set => base.Supplier = value; }

        [Display(Name = "Categoría: ")]
        public override Category<Guid> Category { get => base.Category; set => base.Category = value; }

    }
}
