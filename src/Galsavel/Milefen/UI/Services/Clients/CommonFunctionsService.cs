/*
 * Sends a support email through the inherited Call helper. SendEmailSupport forwards the audit
 * log, body and address unchanged to ICommonFunctionsService and returns Call's Task.
 */
using System;
using System.Threading.Tasks;
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Infrastructure;
using Galsavel.Milefen.UI.Services.Configuration;
using Galsavel.Milefen.UI.Services.Contracts;

namespace Galsavel.Milefen.UI.Services
{
    public class CommonFunctionsService : ServiceAgent<ICommonFunctionsService>, ICommonFunctionsService
    {
        public CommonFunctionsService(string endpoint, ProxyConfig proxyConfig) : base(endpoint, proxyConfig)
        {
        }

        public Task SendEmailSupport(AuditLog auditLog, string body, string email) => Call(c => c.SendEmailSupport(auditLog, body, email));
    }
}
