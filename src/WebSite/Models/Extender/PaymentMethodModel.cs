/*
 * Exposes a payment method entity to MVC forms with labels and validation attached. Each override
 * only forwards reads and writes to the base property, so values are stored as in the base class.
 * The overrides give the name an 80-character limit, give the weight a label, and mark the
 * identifier as the key.
 */
using Galsavel.Milefen.Core.Domain.IFF;
using System.ComponentModel.DataAnnotations;
using Galsavel.Milefen.Core.Domain.Membership;
using Galsavel.Milefen.Core.Infrastructure;
using System;

namespace WebSite.Models.Extender
{
    public class PaymentMethodModel :PaymentMethod<Guid>
    {
        #region Properties
        /// <summary>
        /// Nombre del modalidad de pago.
        /// </summary>
        [Display(Name = "Método de pago: ")]
        [StringLength(80), DataType(DataType.Text)]
        public override string PaymentMethodName
        {
            // A null name passes the StringLength check, so this limit does not make the name
            // required. An 81-character name makes the bound model state invalid.
            get
            {
                return base.PaymentMethodName;
            }
            set
            {
                base.PaymentMethodName = value;
            }
        }
        /// <summary>
        /// Gets or sets an identifier of PaymentMethodWeight
        /// </summary>
        [Display(Name = "Peso método de pago: ")]
        public override int PaymentMethodWeight
        {
            get
            {
                return base.PaymentMethodWeight;
            }
            set
            {
                base.PaymentMethodWeight = value;
            }
        }
        /// <summary>
        /// Gets or sets an identifier of payment method.
        /// </summary>
        [Key()]
        public override Guid PaymentMethodID
        {
            get
            {
                return base.PaymentMethodID;
            }
            set
            {
                base.PaymentMethodID = value;
            }
        }

        #endregion

        #region Constructors

        #endregion
    }
}
