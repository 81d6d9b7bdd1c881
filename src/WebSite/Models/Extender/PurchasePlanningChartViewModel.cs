/*
 * Carries chart data for one product's purchase planning: an identifier, a title, the product SKU,
 * an integer named promedio and a grid of role entries. It also holds three series as single
 * strings rather than collections, so any structure inside them is set by whatever fills and reads
 * them.
 */
using Galsavel.Milefen.Core.Domain.Membership;
using Galsavel.Milefen.Core.Infrastructure;
using System;
using System.ComponentModel.DataAnnotations;

namespace WebSite.Models.Extender
{
    public class PurchasePlanningChartViewModel
    {
        #region Properties
        public Guid Identifier { get; set; }
        public int promedio { get; set; }
        public string Title { get; set; }
        public string ProductSKU { get; set; }
        public string ListEntities { get; set; }
        public string ListDiagnosis{ get; set; }
        public string ListPurchasPlanningChart { get; set; }
        public GridResult<DomainObjectRole<Guid>> MemberShip { get; set; }
        #endregion
    }
}
