/*
 * Client for dashboard data. Its single method forwards an AuditLog and a GraficaDashboardAdmin
 * value to IDashboardService.GetGraphic through the inherited Call.
 */
using System;
using System.Threading.Tasks;
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Data;
using Galsavel.Milefen.Core.Domain.Dashboard;
using Galsavel.Milefen.Core.Infrastructure;
using Galsavel.Milefen.UI.Services.Configuration;
using Galsavel.Milefen.UI.Services.Contracts;

namespace Galsavel.Milefen.UI.Services
{
    public class DashboardService : ServiceAgent<IDashboardService>, IDashboardService
    {
        public DashboardService(string endpoint, ProxyConfig proxyConfig) : base(endpoint, proxyConfig)
        {
        }

        /// <summary>
        /// The grafica value is passed on as given, and the result arrives as a GridResult of
        /// Dashboard rows.
        /// </summary>
        public Task<GridResult<Dashboard<Guid>>> GetGraphic(AuditLog auditLog, GraficaDashboardAdmin grafica) => Call(c => c.GetGraphic(auditLog, grafica));
    }
}
