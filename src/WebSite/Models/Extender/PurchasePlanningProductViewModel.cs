/*
 * Supports a purchase planning product screen. The view model holds the product row being edited,
 * the existing rows both as an enumerable and as a List, a separate identifier and a grid of role
 * entries. The model subclass marks the key and forwards the product and error flag to the base
 * entity unchanged.
 */
using Galsavel.Milefen.Core.Domain.Membership;
using Galsavel.Milefen.Core.Domain.PurchasePlanning;
using Galsavel.Milefen.Core.Infrastructure;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace WebSite.Models.Extender
{
    public class PurchasePlanningProductViewModel
    {
        #region Properties
        public IEnumerable<PurchasePlanningProduct<Guid>> ListOptions { get; set; }
        public PurchasePlanningProductModel Domain { get; set; }
        public List<PurchasePlanningProduct<Guid>> ListPurchasePlanningProduct { get; set; }
        public Guid Identifier { get; set; }
        public GridResult<DomainObjectRole<Guid>> MemberShip { get; set; }
        #endregion
    }

    public class PurchasePlanningProductModel : PurchasePlanningProduct<Guid>
    {
        #region Properties
        [Key()]
        public override Guid PurchasePlanningProductID
        {
            get
            {
                return base.PurchasePlanningProductID;
            }
            set
            {
                base.PurchasePlanningProductID = value;
            }
        }
        public override Galsavel.Milefen.Core.Domain.Product.Product<Guid> Product { get => base.Product; set => base.Product = value; }
        /// <summary>
        /// The Error flag is a plain bool, so it defaults to false when the form sends no value.
        /// </summary>
        public override bool Error { get => base.Error; set => base.Error = value; }
        #endregion
    }
}
