/*
 * Carries purchase-planning data between controller and view. PurchasePlanningViewModel bundles
 * the record under edit, the existing plans, the product lines, an identifier and two membership
 * grids. PurchasePlanningModel re-exposes three base properties only to decorate them with
 * annotations.
 */
using System;
using System.Collections.Generic;

using System.ComponentModel.DataAnnotations;

using Galsavel.Milefen.Core.Domain.Membership;
using Galsavel.Milefen.Core.Infrastructure;
using Galsavel.Milefen.Core.Domain.PurchasePlanning;

namespace WebSite.Models.Extender
{
    public class PurchasePlanningViewModel
    {
        public IEnumerable<PurchasePlanning<Guid>> ListOptions { get; set; }

        public PurchasePlanningModel Domain { get; set; }

        public List<PurchasePlanningProduct<Guid>> ListPurchasePlanningProduct { get; set; }

        public Guid Identifier { get; set; }

        public GridResult<DomainObjectRole<Guid>> MemberShip { get; set; }

        /// <summary>
        /// Grid de consulta del planeamiento
        /// </summary>
        public GridResult<DomainObjectRole<Guid>> MemberShipViewPurchasePlanning { get; set; }
    }

    /// <summary>
    /// Each override forwards straight to the base getter and setter, so the value is stored in
    /// PurchasePlanning&lt;Guid&gt;; only the attributes on this layer differ.
    /// </summary>
    public class PurchasePlanningModel : PurchasePlanning<Guid>
    {
        [Key]
        public override Guid PurchasePlanningID { get => base.PurchasePlanningID; set => base.PurchasePlanningID = value; }
        public override List<PurchasePlanningProduct<Guid>> ListPurchasePlanningProduct { get => base.ListPurchasePlanningProduct; set => base.ListPurchasePlanningProduct = value; }
        public override bool Error { get => base.Error; set => base.Error = value; }
    }
}
