/*
 * WCF contract for suppliers: a decimal per supplier Guid, two listings, a single read, and
 * reading or saving a formula, which is sent as a plain string. No operation takes an AuditLog.
 */
using System;
using System.ServiceModel;
using System.Threading.Tasks;
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Domain.Supplier;
using Galsavel.Milefen.Core.Infrastructure;

namespace Galsavel.Milefen.UI.Services.Contracts
{
    [ServiceContract]
    public interface ISupplierService
    {
        [OperationContract]
        Task<decimal> GetEvauation(Guid Id);
        [OperationContract]
        Task<GridResult<Supplier<Guid>>> GetList(GridOptions options);
        [OperationContract]
        Task<SupplierFormula> GetFormula();
        [OperationContract]
        Task SaveFormula(string formula);
        /// <summary>
        /// Named GetAll on the wire because GetList is overloaded.
        /// </summary>
        [OperationContract(Name = "GetAll")]
        Task<GridResult<Supplier<Guid>>> GetList();
        [OperationContract]
        Task<Supplier<Guid>> Get(Guid Id);
    }
}
