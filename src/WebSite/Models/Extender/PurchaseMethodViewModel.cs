/*
 * Prepares a purchase method for MVC forms. The view model pairs the method being edited with the
 * existing methods and a grid of role entries. The nested subclass overrides the name and key only
 * to attach a label, an 80-character limit and the key mark. Both overrides forward reads and
 * writes unchanged to the base entity.
 */
using Galsavel.Milefen.Core.Domain.IFF;
using System.ComponentModel.DataAnnotations;
using Galsavel.Milefen.Core.Domain.Membership;
using Galsavel.Milefen.Core.Infrastructure;
using System;
using System.Collections.Generic;

namespace WebSite.Models.Extender
{
    public class PurchaseMethodViewModel
    {
        #region Properties
        public PurchaseMethodModel Domain { get; set; }
        public IEnumerable<PurchaseMethod<Guid>> ListOptions { get; set; }
        public GridResult<DomainObjectRole<Guid>> MemberShip { get; set; }
        #endregion
    }

    public class PurchaseMethodModel : PurchaseMethod<Guid>
    {
        #region Properties
        /// <summary>
        /// Nombre del modalidad de pago.
        /// </summary>
        [Display(Name = "Modalidad de compra: ")]
        [StringLength(80), DataType(DataType.Text)]
        public override string PurchaseMethodName {
            get
            {
                return base.PurchaseMethodName;
            }
            set
            {
                base.PurchaseMethodName = value;
            }
        }
        /// <summary>
        /// Gets or sets an identifier of payment method.
        /// </summary>
        [Key()]
        public override Guid PurchaseMethodID {
            // The Guid key binds like any form value. A missing value leaves Guid.Empty, and an
            // unparsable one adds a model state error.
            get
            {
                return base.PurchaseMethodID;
            }
            set
            {
                base.PurchaseMethodID = value;
            }
        }

        #endregion

        #region Constructors

        #endregion
    }
}
