using System;
using System.Collections.Generic;

namespace Galsavel.Milefen.Core.Domain.PurchasePlanning
{
    /// <summary>
    /// Point of the purchase planning chart: consumption on a date and the plans shown as alerts.
    /// </summary>
    public class PurchasePlanningChart<T>
    {
        public virtual List<PurchasePlanning<T>> ListPurchasePlanning { get; set; }
        public virtual decimal ValueSeries { get; set; }
        public virtual DateTime DateCategories { get; set; }
        public virtual int promedio { get; set; }
        public virtual string entities { get; set; }
        public virtual string diagnosis { get; set; }
    }
}
