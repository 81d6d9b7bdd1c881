/*
 * Prepares a purchase order type for MVC forms. The view model pairs the type being edited with
 * the existing types and a grid of role entries. The nested subclass overrides the name and key
 * only to attach a label, an 80-character limit and the key mark, forwarding each value unchanged
 * to the base entity.
 */
using Galsavel.Milefen.Core.Domain.IFF;
using System.ComponentModel.DataAnnotations;
using Galsavel.Milefen.Core.Domain.Membership;
using Galsavel.Milefen.Core.Infrastructure;
using System;
using System.Collections.Generic;

namespace WebSite.Models.Extender
{
    public class PurchaseOrderTypeViewModel
    {
        #region Properties
        public PurchaseOrderTypeModel Domain { get; set; }
        public IEnumerable<PurchaseOrderType<Guid>> ListOptions { get; set; }
        public GridResult<DomainObjectRole<Guid>> MemberShip { get; set; }
        #endregion
    }

    public class PurchaseOrderTypeModel : PurchaseOrderType<Guid>
    { 
        #region Properties
        /// <summary>
        /// Type name of Purchase order.
        /// </summary>
        [Display(Name = "Tipo pedido de compra: ")]
        [StringLength(80), DataType(DataType.Text)]
        public override string PurchaseOrderTypeName {
            // A null name passes the 80-character check, so the limit caps length without making
            // the name required.
            get
            {
                return base.PurchaseOrderTypeName;
            }
            set
            {
                base.PurchaseOrderTypeName = value;
            }
        }

        /// <summary>
        /// Gets or sets an identifier of reason.
        /// </summary>
        [Key()]
        public override Guid PurchaseOrderTypeID {
            get
            {
                return base.PurchaseOrderTypeID;
            }
            set
            {
                base.PurchaseOrderTypeID = value;
            }
        }
        #endregion
    }
}
