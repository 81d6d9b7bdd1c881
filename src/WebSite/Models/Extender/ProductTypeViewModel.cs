/*
 * Shapes a product type for MVC forms. The view model pairs the type being edited with the
 * existing types and a grid of role entries. The nested subclass overrides only the name and the
 * key, attaching a label, an 80-character limit and the key mark. Each override passes straight
 * through to the base entity.
 */
using Galsavel.Milefen.Core.Domain.IFF;
using System.ComponentModel.DataAnnotations;
using Galsavel.Milefen.Core.Domain.Membership;
using Galsavel.Milefen.Core.Infrastructure;
using System.Collections.Generic;
using System;

namespace WebSite.Models.Extender
{
    public class ProductTypeViewModel
    {
        #region Properties
        public ProductTypeModel Domain { get; set; }
        public IEnumerable<ProductType<Guid>> ListOptions { get; set; }
        public GridResult<DomainObjectRole<Guid>> MemberShip { get; set; }
        #endregion
    }

    public class ProductTypeModel : ProductType<Guid>
    {
        #region Properties
        /// <summary>
        /// Descripción del tipo de producto
        /// </summary>
        [Display(Name = "Tipo de producto: ")]
        [StringLength(80), DataType(DataType.Text)]
        public override string ProductTypeName
        {
            get
            {
                return base.ProductTypeName;
            }
            set
            {
                base.ProductTypeName = value;
            }
        }
        /// <summary>
        /// Gets or sets an identifier of product type.
        /// </summary>
        [Key()]
        public override Guid ProductTypeID
        {
            // The Key attribute tells data annotation consumers to treat this Guid as the record
            // identifier.
            get
            {
                return base.ProductTypeID;
            }
            set
            {
                base.ProductTypeID = value;
            }
        }
        #endregion

        #region Constructors

        #endregion
    }
}
