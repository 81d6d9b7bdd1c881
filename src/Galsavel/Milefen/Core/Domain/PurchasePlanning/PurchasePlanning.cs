/*
 * A purchase plan record holding its date range, its timing, alert and average settings, and the
 * products it covers.
 */
using System;
using System.Collections.Generic;

namespace Galsavel.Milefen.Core.Domain.PurchasePlanning
{
    /// <summary>
    /// Purchase plan over a period, with its products.
    /// </summary>
    public class PurchasePlanning<T>
    {
        public virtual T PurchasePlanningID { get; set; }
        public virtual string PurchasePlanningCode { get; set; }
        public virtual string PurchasePlanningDescription { get; set; }
        public virtual DateTime PurchasePlanningInitDate { get; set; }
        public virtual DateTime PurchasePlanningEndDate { get; set; }
        /// <summary>
        /// PlanningTime, AlertType and AverageType are plain ints that no enum constrains, so any
        /// value can be stored.
        /// </summary>
        public virtual int PlanningTime { get; set; }
        public virtual int AlertType { get; set; }
        public virtual int AverageType { get; set; }
        public virtual List<PurchasePlanningProduct<T>> ListPurchasePlanningProduct { get; set; }
        /// <summary>
        /// This flag is separate from the Error flag on each PurchasePlanningProduct.
        /// </summary>
        public virtual bool Error { get; set; }
    }
}
