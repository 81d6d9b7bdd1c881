// Stand-in for the maker's backend: the ICompanyTypeServices WCF service, over the in-memory store.
using System;
using System.Threading.Tasks;
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Domain.IFF;
using Galsavel.Milefen.UI.Services.Contracts;

namespace Galsavel.Milefen.Backend.Services
{
    public class CompanyTypeServices : CrudService<CompanyType<Guid>>, ICompanyTypeServices
    {
        public CompanyTypeServices(Store store) : base(store)
        {
        }

        /// <summary>
        /// The company type screen edits the name only; the logistic-operator flag keeps its
        /// stored value.
        /// </summary>
        public override Task Update(AuditLog auditLog, CompanyType<Guid> entity)
        {
            var stored = Store.Get<CompanyType<Guid>>(entity.CompanyTypeID);
            if (stored != null) entity.CompanyTypeLogisticOperator = stored.CompanyTypeLogisticOperator;
            return base.Update(auditLog, entity);
        }
    }
}
