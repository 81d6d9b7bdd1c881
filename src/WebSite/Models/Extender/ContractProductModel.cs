/*
 * Annotates the contract-product entity for MVC forms. It links a contract to a product with a
 * quantity, a delivery date and a lock state. Each override forwards to the base and adds at most
 * a label or a display format, so none of these members is validated beyond binding.
 */
using Galsavel.Milefen.Core.Domain.Bidding;
using Galsavel.Milefen.Core.Domain.Contract;
using Galsavel.Milefen.Core.Domain.IFF;
using Galsavel.Milefen.Core.Domain.Product;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace WebSite.Models.Extender
{
    public class ContractProductModel : ContractProduct<Guid>
    {
        [Key]
        public override Guid ContractProductID { get => base.ContractProductID; set => base.ContractProductID = value; }

        [Display(Name = "Oferta: ")]
        public override Contract<Guid> Contract { get => base.Contract; set => base.Contract = value; }

        [Display(Name = "Producto: ")]
        public override Product<Guid> Product { get => base.Product; set => base.Product = value; }

        /// <summary>
        /// Non-nullable int with no Range, so zero or a negative quantity passes validation, while
        /// an empty input produces a model error during binding.
        /// </summary>
        [Display(Name = "Cantidad: ")]
        public override int ContractProductQuantity { get => base.ContractProductQuantity; set => base.ContractProductQuantity = value; }

        [Display(Name = "Comentario: ")]
        public override string ContractProductComment { get => base.ContractProductComment; set => base.ContractProductComment = value; }

        /// <summary>
        /// {0:d} renders the short date of the current culture and drops the time; without
        /// ApplyFormatInEditMode the format applies only to display, not to editors.
        /// </summary>
        [DisplayFormat(DataFormatString = "{0:d}")]
        [Display(Name = "Fecha de entrega: ")]
        public override DateTime? ContractProductDeliveryDate { get => base.ContractProductDeliveryDate; set => base.ContractProductDeliveryDate = value; }

        /// <summary>
        /// The lock flag, its reason and the lock comment belong together, but no attribute
        /// requires a reason when the flag is true.
        /// </summary>
        [Display(Name = "Bloqueado: ")]
        public override bool ContractProductLock { get => base.ContractProductLock; set => base.ContractProductLock = value; }

        [Display(Name = "Razón: ")]
        public override ContractProductLockReason<Guid> ContractProductLockReason { get => base.ContractProductLockReason; set => base.ContractProductLockReason = value; }

        /// <summary>
        /// Shares the label "Comentario: " with ContractProductComment.
        /// </summary>
        [Display(Name = "Comentario: ")]
        public override string ContractProductLockComment { get => base.ContractProductLockComment; set => base.ContractProductLockComment = value; }

        /// <summary>
        /// The offer supplier and Adjudicado have no label and pass straight through.
        /// </summary>
        public override BiddinOfferSupplier<Guid> BiddingOfferSupplier { get => base.BiddingOfferSupplier; set => base.BiddingOfferSupplier = value; }

        public override string Adjudicado { get => base.Adjudicado; set => base.Adjudicado = value; }
    }
}
