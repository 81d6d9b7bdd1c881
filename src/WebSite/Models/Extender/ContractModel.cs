/*
 * Adapts the contract entity for MVC forms: overrides forward to the base contract and attach
 * labels, length limits and date types, while a few extra properties exist only on this model. No
 * member is Required, so validation here limits only text lengths; missing dates, currency or
 * supplier still pass.
 */
using Galsavel.Milefen.Core.Domain.Bidding;
using Galsavel.Milefen.Core.Domain.Contract;
using Galsavel.Milefen.Core.Domain.Customer;
using Galsavel.Milefen.Core.Domain.IFF;
using Galsavel.Milefen.Core.Domain.Supplier;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace WebSite.Models.Extender
{

    /// <summary>
    /// Contract Model
    /// </summary>
    public class ContractModel : Contract<Guid>
    {
        /// <summary>
        /// The blank line does not detach the attribute; Key still applies to ContractID.
        /// </summary>
        [Key]

        public override Guid ContractID { get => base.ContractID; set => base.ContractID = value; }

        [Display(Name = "Nombre: ")]
        [StringLength(250)]
        [DataType(DataType.Text)]
        public override string ContractName { get => base.ContractName; set => base.ContractName = value; }


        /// <summary>
        /// DataType.DateTime lets editor templates render a date and time; both dates are nullable,
        /// and no attribute checks that the end comes after the start.
        /// </summary>
        [Display(Name = "Fecha inicial del contrato: ")]
        [DataType(DataType.DateTime)]
        public override DateTime? ContractStartDate { get => base.ContractStartDate; set => base.ContractStartDate = value; }


        [Display(Name = "Fecha final del contrato: ")]
        [DataType(DataType.DateTime)]
        public override DateTime? ContractEndDate { get => base.ContractEndDate; set => base.ContractEndDate = value; }


        [Display(Name = "Moneda: ")]
        public override Currency<Guid> Currency
        {
            get => base.Currency; set => base.Currency = value;
        }


        [Display(Name = "Método de pago: ")]
        public override PaymentMethod<Guid> PaymentMethod { get => base.PaymentMethod; set => base.PaymentMethod = value; }


        [Display(Name = "Licitación: ")]
        public override Bidding<Guid> Bidding { get => base.Bidding; set => base.Bidding = value; }


        /// <summary>
        /// Limited to 50 characters, compared with the 250 allowed for the name.
        /// </summary>
        [Display(Name = "Código: ")]
        [StringLength(50)]
        [DataType(DataType.Text)]
        public override string ContractCode { get => base.ContractCode; set => base.ContractCode = value; }


        /// <summary>
        /// No StringLength, so comments of any length pass validation.
        /// </summary>
        [Display(Name = "Comentarios: ")]
        [DataType(DataType.Text)]
        public override string ContractComments { get => base.ContractComments; set => base.ContractComments = value; }


        /// <summary>
        /// Not an override: Customer and Category are auto-properties stored on this model itself.
        /// </summary>
        public Customer<Guid> Customer { get; set; }


        public Category<Guid> Category { get; set; }


        [Display(Name = "Proveedor: ")]
        public override Supplier<Guid> Supplier { get => base.Supplier; set => base.Supplier = value; }

        public override ContractStatus<Guid> ContractStatus
        {
            get => base.ContractStatus;
            set => base.ContractStatus = value;
        }

        /// <summary>
        /// The reason and its free-text comment also exist only on this model and carry no
        /// validation attributes.
        /// </summary>
        public GenerateContractReason<Guid> GenerateContractReason { get; set; }

        public string GenerateContractReasonComment { get; set; }

        [Display(Name = "Razón de estado: ")]
        public override string ContractStatusReason
        {
            get => base.ContractStatusReason;
            set => base.ContractStatusReason = value;
        }
        /// <summary>
        /// Forwarded to the base without a label or attributes.
        /// </summary>
        public override bool AutomaticContractAgree
        {
            get => base.AutomaticContractAgree; set => base.AutomaticContractAgree = value;
        }
    }
}
