/*
 * Supplier client whose members forward their arguments unchanged to the same-named
 * ISupplierService operation through the inherited Call helper; no member takes an AuditLog.
 */
using System;
using System.Threading.Tasks;
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Domain.Supplier;
using Galsavel.Milefen.Core.Infrastructure;
using Galsavel.Milefen.UI.Services.Configuration;
using Galsavel.Milefen.UI.Services.Contracts;

namespace Galsavel.Milefen.UI.Services
{
    public class SupplierService : ServiceAgent<ISupplierService>, ISupplierService
    {
        public SupplierService(string endpoint, ProxyConfig proxyConfig) : base(endpoint, proxyConfig)
        {
        }

        /// <summary>
        /// Returns the decimal the contract produces for the given Id, with no rounding or scaling
        /// here.
        /// </summary>
        public Task<decimal> GetEvauation(Guid Id) => Call(c => c.GetEvauation(Id));

        public Task<GridResult<Supplier<Guid>>> GetList(GridOptions options) => Call(c => c.GetList(options));

        public Task<SupplierFormula> GetFormula() => Call(c => c.GetFormula());

        /// <summary>
        /// The formula string is sent as given and is not parsed or checked in this class.
        /// </summary>
        public Task SaveFormula(string formula) => Call(c => c.SaveFormula(formula));

        public Task<GridResult<Supplier<Guid>>> GetList() => Call(c => c.GetList());

        public Task<Supplier<Guid>> Get(Guid Id) => Call(c => c.Get(Id));
    }
}
