/*
 * WCF contract with one task-based operation that returns dashboard data as a GridResult. The data
 * is selected by a GraficaDashboardAdmin value, and the call carries an AuditLog.
 */
using System;
using System.ServiceModel;
using System.Threading.Tasks;
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Data;
using Galsavel.Milefen.Core.Domain.Dashboard;
using Galsavel.Milefen.Core.Infrastructure;

namespace Galsavel.Milefen.UI.Services.Contracts
{
    [ServiceContract]
    public interface IDashboardService
    {
        [OperationContract]
        Task<GridResult<Dashboard<Guid>>> GetGraphic(AuditLog auditLog, GraficaDashboardAdmin grafica);
    }
}
