/*
 * Adapts a product line of a bidding for MVC forms. Each override adds a label or format and
 * passes straight through to the base entity. A line holds the bidding, the product, a
 * manufacturer reference by Guid, a required-brand flag, a quantity, a comment and an optional
 * delivery date.
 */
#region Usings

using System;
using System.ComponentModel.DataAnnotations;
using Galsavel.Milefen.Core.Domain.Bidding;
using Galsavel.Milefen.Core.Domain.Product;

#endregion

namespace WebSite.Models.Extender
{
    public class BiddingProductModel : BiddingProduct<System.Guid>
    {
        #region Properties

        [Key]
        public override System.Guid BiddingProductID 
        { 
            get { return base.BiddingProductID; }
            set { base.BiddingProductID = value; }
        }

        [Display(Name = "Oferta: ")]
        public override Galsavel.Milefen.Core.Domain.Bidding.Bidding<System.Guid> Bidding 
        { 
            get { return base.Bidding; }
            set { base.Bidding = value; }
        }

        [Display(Name = "Producto: ")]
        public override Galsavel.Milefen.Core.Domain.Product.Product<System.Guid> Product 
        { 
            get { return base.Product; }
            set { base.Product = value; }
        }

        /// <summary>
        /// Unlike Bidding and Product, the manufacturer is held only as a Guid, not as an entity
        /// reference.
        /// </summary>
        [Display(Name = "ID Marca del fabricante: ")]
        public override System.Guid ManufacturerID 
        { 
            get { return base.ManufacturerID; }
            set { base.ManufacturerID = value; }
        }

        /// <summary>
        /// A plain boolean, false when its checkbox is not posted.
        /// </summary>
        [Display(Name = "CheckBox de la marca del Fabricante: ")]
        public override bool ManufacturerRequired 
        { 
            get { return base.ManufacturerRequired; }
            set { base.ManufacturerRequired = value; }
        }

        /// <summary>
        /// Quantity is a non-nullable int with no range attribute, so zero or negative quantities
        /// pass validation.
        /// </summary>
        [Display(Name = "Cantidad: ")]
        public override int BiddingProductQuantity 
        { 
            get { return base.BiddingProductQuantity; }
            set { base.BiddingProductQuantity = value; }
        }
        
        [Display(Name = "Comentario: ")]
        public override string BiddingProductComment 
        { 
            get { return base.BiddingProductComment; }
            set { base.BiddingProductComment = value; }
        }

        /// <summary>
        /// "{0:d}" uses the current culture's short date pattern. Without ApplyFormatInEditMode,
        /// edit inputs do not use that format.
        /// </summary>
        [DisplayFormat(DataFormatString = "{0:d}")]
        [Display(Name = "Fecha de entrega: ")]
        public override DateTime? BiddingProductDeliveryDate 
        { 
            get { return base.BiddingProductDeliveryDate; }
            set { base.BiddingProductDeliveryDate = value; }
        }
        #endregion
    }   
}
