/*
 * Adapts the record of one supplier's offer on a bidding product for MVC forms. Each override
 * passes straight through to the base entity. Some overrides carry labels for the award and
 * rehabilitation fields, and the rest declare no annotations, so views show their property names
 * as labels. The offer links a bidding supplier, a bidding product, a supplier product and a
 * manufacturer. It also holds quantity, discount, award and rehabilitation data.
 */
#region Usings

using System;
using System.ComponentModel.DataAnnotations;
using Galsavel.Milefen.Core.Domain.Bidding;
using Galsavel.Milefen.Core.Domain.Product;
using Galsavel.Milefen.Core.Domain.IFF;

#endregion

namespace WebSite.Models.Extender
{
    public class BiddingOfferSupplierModel : BiddinOfferSupplier<System.Guid>
    {
        #region Properties

        [Key]
        public override System.Guid BiddinOfferSupplierID 
        { 
            get { return base.BiddinOfferSupplierID; }
            set { base.BiddinOfferSupplierID = value; }
        }

        /// <summary>
        /// These reference overrides have no Display attribute, so label helpers fall back to the
        /// property name itself.
        /// </summary>
        public override Galsavel.Milefen.Core.Domain.Bidding.BiddingSupplier<System.Guid> BiddingSupplier 
        { 
            get { return base.BiddingSupplier; }
            set { base.BiddingSupplier = value; }
        }

        public override Galsavel.Milefen.Core.Domain.Bidding.BiddingProduct<System.Guid> BiddingProduct 
        { 
            get { return base.BiddingProduct; }
            set { base.BiddingProduct = value; }
        }

        public override Galsavel.Milefen.Core.Domain.Product.ProductSupplierProduct<System.Guid> ProductSupplierProduct 
        { 
            get { return base.ProductSupplierProduct; }
            set { base.ProductSupplierProduct = value; }
        }

        /// <summary>
        /// Quantity and Discount are nullable, so an offer can exist with either left as null.
        /// Nothing here restricts their range, so a negative value passes validation.
        /// </summary>
        public override int? Quantity 
        { 
            get { return base.Quantity; }
            set { base.Quantity = value; }
        }

        public override decimal? Discount 
        { 
            get { return base.Discount; }
            set { base.Discount = value; }
        }

        /// <summary>
        /// The awarded option is an entity reference labelled for the award picker; a form posting
        /// only its Guid must have it resolved before assignment.
        /// </summary>
        [Display(Name = "Opción: ")]
        public override Galsavel.Milefen.Core.Domain.IFF.AwardedOption<System.Guid> AwardedOption 
        { 
            get { return base.AwardedOption; }
            set { base.AwardedOption = value; }
        }

        public override Galsavel.Milefen.Core.Domain.IFF.Manufacturer<System.Guid> Manufacturer 
        { 
            get { return base.Manufacturer; }
            set { base.Manufacturer = value; }
        }

        /// <summary>
        /// DataType.DateTime is only a rendering hint; no DisplayFormat is given, so the date shows
        /// in the culture's default format.
        /// </summary>
        [Display(Name = "Fecha de rehabilitación: ")]
        [DataType(DataType.DateTime)]
        public override DateTime? RehabilitateDate 
        { 
            get { return base.RehabilitateDate; }
            set { base.RehabilitateDate = value; }
        }

        /// <summary>
        /// Plain flags with no label; a checkbox that is not posted binds them as false.
        /// </summary>
        public override bool Rehabilitate 
        { 
            get { return base.Rehabilitate; }
            set { base.Rehabilitate = value; }
        }
        public override bool SendNotificationEmail 
        { 
            get { return base.SendNotificationEmail; }
            set { base.SendNotificationEmail = value; }
        }

        [Display(Name = "Razón: ")]
        public override Galsavel.Milefen.Core.Domain.IFF.RehabilitateReason<System.Guid> RehabilitateReason 
        { 
            get { return base.RehabilitateReason; }
            set { base.RehabilitateReason = value; }
        }
        /// <summary>
        /// No StringLength is set, so a comment of any length passes model validation here.
        /// </summary>
        [Display(Name = "Comentario de Adjudicación: ")]
        public override string AwardChangeComment 
        { 
            get { return base.AwardChangeComment; }
            set { base.AwardChangeComment = value; }
        }

        [Display(Name = "Razón de Adjudicación: ")]
        public override Galsavel.Milefen.Core.Domain.IFF.AwardChangeReason<System.Guid> AwardChangeReason 
        { 
            get { return base.AwardChangeReason; }
            set { base.AwardChangeReason = value; }
        }

        #endregion
    }   
}
