using System;
using System.Threading.Tasks;
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Domain.Bidding;
using Galsavel.Milefen.Core.Infrastructure;
using Galsavel.Milefen.UI.Services.Configuration;
using Galsavel.Milefen.UI.Services.Contracts;

namespace Galsavel.Milefen.UI.Services
{
    public class BiddinOfferSupplierService : ServiceAgent<IBiddinOfferSupplierService>, IBiddinOfferSupplierService
    {
        public BiddinOfferSupplierService(string endpoint, ProxyConfig proxyConfig) : base(endpoint, proxyConfig)
        {
        }

        public Task<BiddinOfferSupplier<Guid>> Get(AuditLog auditLog, Guid Id) => Call(c => c.Get(auditLog, Id));

        public Task Update(AuditLog auditLog, BiddinOfferSupplier<Guid> entity) => Call(c => c.Update(auditLog, entity));

        public Task<GridResult<BiddinOfferSupplier<Guid>>> GetListByOtherValues(AuditLog auditLog, Guid BiddingID, Guid ProductID, string Value = null, GridOptions options = null) => Call(c => c.GetListByOtherValues(auditLog, BiddingID, ProductID, Value, options));

        public Task<GridResult<BiddinOfferSupplier<Guid>>> GetContractsExtraforCreate(AuditLog auditLog, Guid BiddingID, Guid ProductID, string Value) => Call(c => c.GetContractsExtraforCreate(auditLog, BiddingID, ProductID, Value));
    }
}
