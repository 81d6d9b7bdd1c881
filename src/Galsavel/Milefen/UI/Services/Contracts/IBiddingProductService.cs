/*
 * A WCF contract for the products of a bidding: add, update (plain, simulated and offered),
 * delete, lookups and bulk loads. Every operation except GetById takes an AuditLog. Bulk input
 * arrives either as XML elements through CargueArchivo or as entity lists already built through
 * the two Upload operations.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading.Tasks;
using System.Xml.Linq;
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Domain.Bidding;
using Galsavel.Milefen.Core.Infrastructure;

namespace Galsavel.Milefen.UI.Services.Contracts
{
    [ServiceContract]
    public interface IBiddingProductService
    {
        [OperationContract]
        Task<BiddingProduct<Guid>> Add(AuditLog auditLog, BiddingProduct<Guid> entity);
        [OperationContract]
        Task Update(AuditLog auditLog, BiddingProduct<Guid> entity);
        /// <summary>
        /// Returns a plain List for the BiddingID rather than the GridResult wrapper that the other
        /// reads use.
        /// </summary>
        [OperationContract]
        Task<List<BiddingProduct<Guid>>> ObtenerPorBiddingOrder(AuditLog auditLog, Guid BiddingID);
        [OperationContract]
        Task UpdateSimulated(AuditLog auditLog, BiddingProduct<Guid> entity);
        [OperationContract]
        Task UpdateOffered(AuditLog auditLog, BiddingProduct<Guid> entity);
        [OperationContract]
        Task<GridResult<BiddingProduct<Guid>>> GetListByOtherValues(AuditLog auditLog, Guid BiddingID, Guid Id, string Value, GridOptions options = null);
        /// <summary>
        /// This is the only operation here without an AuditLog, and its GridOptions is required,
        /// not optional.
        /// </summary>
        [OperationContract]
        Task<GridResult<BiddingProduct<Guid>>> GetById(Guid Id, GridOptions options);
        [OperationContract]
        Task Delete(AuditLog auditLog, BiddingProduct<Guid> entity);
        /// <summary>
        /// The conditions travel as a dictionary of objects keyed by strings, so the key names and
        /// value types are agreed only with the service.
        /// </summary>
        [OperationContract]
        Task EditQuantityProducts(AuditLog auditLog, Dictionary<string, object> conditions);
        [OperationContract]
        Task<GridResult<BiddingProduct<Guid>>> CargueArchivo(AuditLog auditLog, List<XElement> products, Guid Id, bool IsCreate, string email, GridOptions options = null);
        [OperationContract]
        Task<GridResult<BiddingProduct<Guid>>> UploadCreateProducts(AuditLog auditLog, List<BiddingProduct<Guid>> products);
        [OperationContract]
        Task<GridResult<BiddingProduct<Guid>>> UploadEditProducts(AuditLog auditLog, List<BiddingProduct<Guid>> products);
    }
}
