using System;
using System.Collections.Generic;
using Galsavel.Milefen.Core.Domain.Contract;
using Galsavel.Milefen.Core.Domain.PurchaseOrder;

namespace Galsavel.Milefen.UI.Services.Contracts
{
    /// <summary>
    /// Data source of the printable reports: the controller hands it a header and its lines,
    /// the report reads them back.
    /// </summary>
    public interface IDevExpressReportingService
    {
        void PurchaseOrder(PurchaseOrder<Guid> purchaseOrder);
        void PurchaseOrderProduct(IEnumerable<PurchaseOrderProduct<Guid>> purchaseOrderProducts);
        void Contract(Contract<Guid> contract);
        void ContractProduct(IEnumerable<ContractProduct<Guid>> contractProducts);
        PurchaseOrder<Guid> GetPurchaseOrder();
        IEnumerable<PurchaseOrderProduct<Guid>> GetPurchaseOrderProduct();
        Contract<Guid> GetContract();
        IEnumerable<ContractProduct<Guid>> GetContractProduct();
    }
}
