/*
 * Forwards the bidding-product operations to IBiddingProductService through the inherited Call
 * helper. These cover add, plain, simulated and offered updates, lookup by bidding order, filtered
 * and by-id grids, delete, quantity edits and bulk uploads from XML elements or entity lists.
 * Every method wraps the same-named contract call in a lambda and returns Call's Task, adding no
 * logic of its own.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Xml.Linq;
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Domain.Bidding;
using Galsavel.Milefen.Core.Infrastructure;
using Galsavel.Milefen.UI.Services.Configuration;
using Galsavel.Milefen.UI.Services.Contracts;

namespace Galsavel.Milefen.UI.Services
{
    public class BiddingProductService : ServiceAgent<IBiddingProductService>, IBiddingProductService
    {
        public BiddingProductService(string endpoint, ProxyConfig proxyConfig) : base(endpoint, proxyConfig)
        {
        }

        public Task<BiddingProduct<Guid>> Add(AuditLog auditLog, BiddingProduct<Guid> entity) => Call(c => c.Add(auditLog, entity));

        public Task Update(AuditLog auditLog, BiddingProduct<Guid> entity) => Call(c => c.Update(auditLog, entity));

        public Task<List<BiddingProduct<Guid>>> ObtenerPorBiddingOrder(AuditLog auditLog, Guid BiddingID) => Call(c => c.ObtenerPorBiddingOrder(auditLog, BiddingID));

        public Task UpdateSimulated(AuditLog auditLog, BiddingProduct<Guid> entity) => Call(c => c.UpdateSimulated(auditLog, entity));

        public Task UpdateOffered(AuditLog auditLog, BiddingProduct<Guid> entity) => Call(c => c.UpdateOffered(auditLog, entity));

        public Task<GridResult<BiddingProduct<Guid>>> GetListByOtherValues(AuditLog auditLog, Guid BiddingID, Guid Id, string Value, GridOptions options = null) => Call(c => c.GetListByOtherValues(auditLog, BiddingID, Id, Value, options));

        /// <summary>
        /// GetById sends no AuditLog, unlike the other operations, and its options has no default,
        /// so callers must supply one. Because GridOptions takes null elsewhere, null is also
        /// accepted here.
        /// </summary>
        public Task<GridResult<BiddingProduct<Guid>>> GetById(Guid Id, GridOptions options) => Call(c => c.GetById(Id, options));

        public Task Delete(AuditLog auditLog, BiddingProduct<Guid> entity) => Call(c => c.Delete(auditLog, entity));

        /// <summary>
        /// The conditions dictionary reaches the contract untouched, and nothing here checks which
        /// keys or value types it holds.
        /// </summary>
        public Task EditQuantityProducts(AuditLog auditLog, Dictionary<string, object> conditions) => Call(c => c.EditQuantityProducts(auditLog, conditions));

        /// <summary>
        /// The XElement list is forwarded as is with no parsing in this class. IsCreate, email and
        /// options follow in their declared order, and options defaults to null.
        /// </summary>
        public Task<GridResult<BiddingProduct<Guid>>> CargueArchivo(AuditLog auditLog, List<XElement> products, Guid Id, bool IsCreate, string email, GridOptions options = null) => Call(c => c.CargueArchivo(auditLog, products, Id, IsCreate, email, options));

        /// <summary>
        /// This method and UploadEditProducts take entity lists that are already built rather than
        /// XML, and each returns the grid result from its contract operation.
        /// </summary>
        public Task<GridResult<BiddingProduct<Guid>>> UploadCreateProducts(AuditLog auditLog, List<BiddingProduct<Guid>> products) => Call(c => c.UploadCreateProducts(auditLog, products));

        public Task<GridResult<BiddingProduct<Guid>>> UploadEditProducts(AuditLog auditLog, List<BiddingProduct<Guid>> products) => Call(c => c.UploadEditProducts(auditLog, products));
    }
}
