/*
 * A WCF contract with one operation that sends a support email from a body and an address, along
 * with the caller's AuditLog.
 */
using System;
using System.ServiceModel;
using System.Threading.Tasks;
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Infrastructure;

namespace Galsavel.Milefen.UI.Services.Contracts
{
    [ServiceContract]
    public interface ICommonFunctionsService
    {
        [OperationContract]
        Task SendEmailSupport(AuditLog auditLog, string body, string email);
    }
}
