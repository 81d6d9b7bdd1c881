/*
 * Setters and getters pair up by name over four static fields, such as PurchaseOrder with
 * GetPurchaseOrder, so a setter must run before the report's own instance reads that value.
 */
using System;
using System.Collections.Generic;
using Galsavel.Milefen.Core.Domain.Contract;
using Galsavel.Milefen.Core.Domain.PurchaseOrder;
using Galsavel.Milefen.UI.Services.Contracts;

namespace Galsavel.Milefen.UI.Services
{
    /// <summary>
    /// Keeps the last report data given, per process: the report reads it through an instance of
    /// its own (the service is transient), as a DevExpress object data source does.
    /// </summary>
    public class DevExpressReportingService : IDevExpressReportingService
    {
        /// <summary>
        /// Static, so shared by every instance. It stays null until PurchaseOrder is called, and
        /// until then GetPurchaseOrder returns null.
        /// </summary>
        private static PurchaseOrder<Guid> purchaseOrder;
        private static IEnumerable<PurchaseOrderProduct<Guid>> purchaseOrderProducts;
        private static Contract<Guid> contract;
        private static IEnumerable<ContractProduct<Guid>> contractProducts;

        public void PurchaseOrder(PurchaseOrder<Guid> purchaseOrder) => DevExpressReportingService.purchaseOrder = purchaseOrder;

        /// <summary>
        /// Stores the sequence itself, not a copy. If it is a lazy query, it runs only when the
        /// report enumerates it, and again on each enumeration.
        /// </summary>
        public void PurchaseOrderProduct(IEnumerable<PurchaseOrderProduct<Guid>> purchaseOrderProducts) => DevExpressReportingService.purchaseOrderProducts = purchaseOrderProducts;

        public void Contract(Contract<Guid> contract) => DevExpressReportingService.contract = contract;

        public void ContractProduct(IEnumerable<ContractProduct<Guid>> contractProducts) => DevExpressReportingService.contractProducts = contractProducts;

        public PurchaseOrder<Guid> GetPurchaseOrder() => purchaseOrder;

        /// <summary>
        /// Falls back to a new empty list when nothing was stored, so the report gets zero rows
        /// rather than null; GetContractProduct does the same.
        /// </summary>
        public IEnumerable<PurchaseOrderProduct<Guid>> GetPurchaseOrderProduct() => purchaseOrderProducts ?? new List<PurchaseOrderProduct<Guid>>();

        public Contract<Guid> GetContract() => contract;

        public IEnumerable<ContractProduct<Guid>> GetContractProduct() => contractProducts ?? new List<ContractProduct<Guid>>();
    }
}
