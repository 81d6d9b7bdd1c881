/*
 * Prepares a purchase order reason for MVC forms. The view model pairs the reason being edited
 * with the existing reasons and a grid of role entries. The nested subclass overrides the name and
 * key only to attach a label, an 80-character limit and the key mark, forwarding each value
 * unchanged to the base entity.
 */
using Galsavel.Milefen.Core.Domain.IFF;
using System.ComponentModel.DataAnnotations;
using Galsavel.Milefen.Core.Domain.Membership;
using Galsavel.Milefen.Core.Infrastructure;
using System;
using System.Collections.Generic;

namespace WebSite.Models.Extender
{
    public class PurchaseOrderReasonViewModel
    {
        #region Properties
        public PurchaseOrderReasonModel Domain { get; set; }
        public IEnumerable<PurchaseOrderReason<Guid>> ListOptions { get; set; }
        public GridResult<DomainObjectRole<Guid>> MemberShip { get; set; }
        #endregion
    }

    public class PurchaseOrderReasonModel : PurchaseOrderReason<Guid>
    { 
        #region Properties
        /// <summary>
        /// Descripción de la razón.
        /// </summary>
        [Display(Name = "Razón: ")]
        [StringLength(80), DataType(DataType.Text)]
        public override string PurchaseOrderReasonName
        {
            get
            {
                return base.PurchaseOrderReasonName;
            }
            set
            {
                base.PurchaseOrderReasonName = value;
            }
        }
        /// <summary>
        /// Gets or sets an identifier of reason.
        /// </summary>
        [Key()]
        public override Guid PurchaseOrderReasonID {
            // The Key attribute marks this Guid as the record identifier. A missing form value
            // binds as Guid.Empty.
            get
            {
                return base.PurchaseOrderReasonID;
            }
            set
            {
                base.PurchaseOrderReasonID = value;
            }
        }
        #endregion
    }
}
