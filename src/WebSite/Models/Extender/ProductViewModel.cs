/*
 * Gathers everything a product edit screen binds to. The view model holds the product being edited
 * as Domain, the existing products, option lists for dropdowns, plain Guid identifiers for the
 * chosen related records, a grid of role entries and the product's variables in two shapes. The
 * model subclass overrides the product's members to attach labels, length limits and the key mark,
 * and keeps no state of its own. Every override reads and writes the base entity directly, so a
 * value set through the model is the value the base class holds.
 */
using Galsavel.Milefen.Core.Domain.Product;
using Galsavel.Milefen.Core.Domain.Membership;
using Galsavel.Milefen.Core.Infrastructure;
using System.ComponentModel.DataAnnotations;
using System;
using System.Collections.Generic;
using Microsoft.AspNetCore.Mvc.Rendering;
using Galsavel.Milefen.Core.Domain.IFF;
using System.Collections;

namespace WebSite.Models.Extender
{
    public class ProductViewModel
    {
        #region Properties
        public IEnumerable<Galsavel.Milefen.Core.Domain.Product.Product<Guid>> ListOptions { get; set; }
        public ProductModel Domain { get; set; }

        /// <summary>
        /// SelectList, from ASP.NET Core MVC, supplies option items for dropdown helpers. These
        /// four hold options only; chosen identifiers have their own Guid properties below.
        /// </summary>
        public SelectList ProductStatusList { get; set; }
        public SelectList CurrencyList { get; set; }
        public SelectList PaymentMethodList { get; set; }
        public SelectList ProductTypeList { get; set; }
        /// <summary>
        /// These Guids sit beside the entity references on Domain. A form can post a plain
        /// identifier for each selected type, package unit, manufacturer, category and tax without
        /// building the referenced objects.
        /// </summary>
        public Guid ProductTypeID { get; set; }
        public Guid PackageUnitID { get; set; }
        public Guid ManufacturerID { get; set; }
        public Guid CategoryID { get; set; }
        public Guid TypeSaleTaxID { get; set; }
        public Guid Identifier { get; set; }
        public GridResult<DomainObjectRole<Guid>> MemberShip { get; set; }
        public bool SubTabVisible { get; set; }
        public bool _IsChangedCategory { get; set; }
        /// <summary>
        /// Maps string keys to string values. Adding a duplicate key with Add throws, while writing
        /// through the indexer replaces the old value.
        /// </summary>
        public Dictionary<string, string> DictProductVariables { get; set; }
        /// <summary>
        /// ArrayList holds untyped objects, so readers must cast each item. It shares its name with
        /// ProductModel's ArrayOfVariables but not its type, since that one is a string.
        /// </summary>
        public ArrayList ArrayOfVariables { get; set; }
        public Guid CountryID { get; set; }
        #endregion
    }

    public class ProductModel : Product<Guid>
    {
        #region Properties
        /// <summary>
        /// Gets or sets an identifier of product.
        /// </summary>
        [Key()]
        public override Guid ProductID
        {
            get
            {
                return base.ProductID;
            }
            set
            {
                base.ProductID = value;
            }
        }

        /// <summary>
        /// Gets or sets an Name of product.
        /// </summary>
        [Display(Name = "Nombre: ")]
        [StringLength(80), DataType(DataType.Text)]
        public override string ProductName
        {
            get
            {
                return base.ProductName;
            }
            set
            {
                base.ProductName = value;
            }
        }

        /// <summary>
        /// Gets or sets an Code of product.
        /// </summary>
        [Display(Name = "Código SKU: ")]
        [StringLength(20), DataType(DataType.Text)]
        public override string ProductSKU
        {
            // SKU codes are capped at 20 characters, a quarter of the 80 allowed for the name. A
            // null SKU still passes.
            get
            {
                return base.ProductSKU;
            }
            set
            {
                base.ProductSKU = value;
            }
        }

        /// <summary>
        /// Propiedad para búsqueda de productos minimo 4 palabras ingresadas.
        /// </summary>
        [Display(Name = "Texto Búsqueda: ")]
        [StringLength(80), DataType(DataType.Text)]
        public override string ProductLookUp
        {
            get
            {
                return base.ProductLookUp;
            }
            set
            {
                base.ProductLookUp = value;
            }
        }

        /// <summary>
        /// Gets or sets product type status list.
        /// </summary>
        [Display(Name = "Tipo de producto: ")]
        public override ProductType<Guid> ProductType
        {
            // Only a label is attached to this reference, so this model adds no validation rule
            // for it and a null type passes.
            get
            {
                return base.ProductType;
            }
            set
            {
                base.ProductType = value;
            }
        }

        /// <summary>
        /// Gets or sets package unit status list.
        /// </summary>
        [Display(Name = "Unidad de paquete: ")]
        public override PackageUnit<Guid> PackageUnit
        {
            get
            {
                return base.PackageUnit;
            }
            set
            {
                base.PackageUnit = value;
            }
        }

        /// <summary>
        /// Gets or sets TypeSaleTax status list.
        /// </summary>
        [Display(Name = "Tipo de impuesto: ")]
        public override TypeSaleTax<Guid> TypeSaleTax
        {
            get
            {
                return base.TypeSaleTax;
            }
            set
            {
                base.TypeSaleTax = value;
            }
        }

        /// <summary>
        /// Gets or sets an Ident of product.
        /// </summary>
        [Display(Name = "Control de precio: ")]
        [DisplayFormat(ApplyFormatInEditMode = true)]
        public override bool ProductPriceControl
        {
            // The bool binds from a true or false form value. The DisplayFormat attribute sets no
            // format string, only the edit-mode flag.
            get
            {
                return base.ProductPriceControl;
            }
            set
            {
                base.ProductPriceControl = value;
            }
        }

        /// <summary>
        /// Gets or sets manufacturer status list.
        /// </summary>
        [Display(Name = "Fabricante: ")]
        public override Manufacturer<Guid> Manufacturer
        {
            get
            {
                return base.Manufacturer;
            }
            set
            {
                base.Manufacturer = value;
            }
        }
        /// <summary>
        /// The expression-bodied overrides from here on behave like the block-bodied ones above:
        /// each forwards to the base member, and most exist only to attach a label.
        /// </summary>
        [Display(Name = "Producto activo: ")]
        [DisplayFormat(ApplyFormatInEditMode = true)]
        public override bool ProductState { get => base.ProductState; set => base.ProductState = value; }
        [Display(Name = "Categoría: ")]
        public override Category<Guid> Category { get => base.Category; set => base.Category = value; }
        [Display(Name = "Último Precio: ")]
        public override decimal LastPrice { get => base.LastPrice; set => base.LastPrice = value; }
        [Display(Name = "Última Cantidad: ")]
        public override int LastQuantity { get => base.LastQuantity; set => base.LastQuantity = value; }
        /// <summary>
        /// VariablesOfProduct holds the variables as a typed list, while ArrayOfVariables on the
        /// next line is a string. Both forms sit side by side on the entity, and neither is kept in
        /// step with the other here.
        /// </summary>
        public override List<ProductVariable<Guid>> VariablesOfProduct { get => base.VariablesOfProduct; set => base.VariablesOfProduct = value; }
        public override string ArrayOfVariables { get => base.ArrayOfVariables; set => base.ArrayOfVariables = value; }

        #endregion

        #region Constructors

        #endregion
    }
}
