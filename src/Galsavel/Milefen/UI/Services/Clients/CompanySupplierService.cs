/*
 * Forwards company-supplier queries and updates to ICompanySupplierService through the inherited
 * Call helper. These cover a grid filtered by two flags, a single get, an update and a lookup of
 * active suppliers for a bidding. Each method returns Call's Task unchanged.
 */
using System;
using System.Threading.Tasks;
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Domain.Company;
using Galsavel.Milefen.Core.Infrastructure;
using Galsavel.Milefen.UI.Services.Configuration;
using Galsavel.Milefen.UI.Services.Contracts;

namespace Galsavel.Milefen.UI.Services
{
    public class CompanySupplierService : ServiceAgent<ICompanySupplierService>, ICompanySupplierService
    {
        public CompanySupplierService(string endpoint, ProxyConfig proxyConfig) : base(endpoint, proxyConfig)
        {
        }

        /// <summary>
        /// CompanySupplierState comes second and state comes last, with options between them. Since
        /// both flags are bool, swapping them at a call site still compiles.
        /// </summary>
        public Task<GridResult<CompanySupplier<Guid>>> GetCompanySupplierByState(AuditLog auditLog, bool CompanySupplierState, GridOptions options, bool state) => Call(c => c.GetCompanySupplierByState(auditLog, CompanySupplierState, options, state));

        public Task<CompanySupplier<Guid>> Get(AuditLog auditLog, Guid Id) => Call(c => c.Get(auditLog, Id));

        public Task Update(AuditLog auditLog, CompanySupplier<Guid> entity) => Call(c => c.Update(auditLog, entity));

        public Task<GridResult<CompanySupplier<Guid>>> GetSupplierActiveByCategory(AuditLog auditLog, Guid UserID, Guid BiddingID, string Value) => Call(c => c.GetSupplierActiveByCategory(auditLog, UserID, BiddingID, Value));
    }
}
