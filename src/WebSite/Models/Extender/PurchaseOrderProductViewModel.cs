/*
 * Supports a screen for one product line of a purchase order. The view model holds the line being
 * edited, a list of purchase orders as choices, contract and supplier identifiers, and a grid of
 * role entries. The model subclass re-declares the line's identifier, parent order, product,
 * quantity and comment as pass-throughs to the base entity, with no attributes.
 */
using Galsavel.Milefen.Core.Domain.Membership;
using Galsavel.Milefen.Core.Domain.PurchaseOrder;
using Galsavel.Milefen.Core.Infrastructure;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace WebSite.Models.Extender
{
    public class PurchaseOrderProductViewModel
    {
        #region Properties
        public IEnumerable<PurchaseOrder<Guid>> ListOptions { get; set; }
        /// <summary>
        /// Domain gives the view the line under edit. Identifier, ContractID and SupplierID travel
        /// as separate Guids, so they can be posted without the linked entities.
        /// </summary>
        public PurchaseOrderProductModel Domain { get; set; }
        public Guid Identifier { get; set; }
        public Guid ContractID { get; set; }
        public Guid SupplierID { get; set; }
        public GridResult<DomainObjectRole<Guid>> MemberShip { get; set; }
        #endregion
    }

    public class PurchaseOrderProductModel : PurchaseOrderProduct<Guid>
    {
        #region Properties
        public override Guid PurchaseOrderProductID
        {
            get
            {
                return base.PurchaseOrderProductID;
            }
            set
            {
                base.PurchaseOrderProductID = value;
            }
        }
        public override PurchaseOrder<Guid> PurchaseOrder { get => base.PurchaseOrder; set => base.PurchaseOrder = value; }
        public override Galsavel.Milefen.Core.Domain.Product.Product<Guid> Product { get => base.Product; set => base.Product = value; }
        public override int PurchaseOrderProductQuantity { get => base.PurchaseOrderProductQuantity; set => base.PurchaseOrderProductQuantity = value; }
        public override string PurchaseOrderProductComment { get => base.PurchaseOrderProductComment; set => base.PurchaseOrderProductComment = value; }
        #endregion
    }


}
