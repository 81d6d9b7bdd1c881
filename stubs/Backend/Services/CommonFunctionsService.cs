// Stand-in for the maker's backend: the ICommonFunctionsService WCF service, over the in-memory store.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.UI.Services.Contracts;

namespace Galsavel.Milefen.Backend.Services
{
    /// <summary>
    /// A support e-mail as the backend would send it: the user's text and address.
    /// </summary>
    public class SupportMail
    {
        public DateTime Date { get; set; }
        public Guid CompanyID { get; set; }
        public string From { get; set; }
        public string Body { get; set; }
    }

    public class CommonFunctionsService : ICommonFunctionsService
    {
        /// <summary>
        /// The e-mails sent, in order; nothing leaves this machine.
        /// </summary>
        public List<SupportMail> Outbox { get; } = new List<SupportMail>();

        public Task SendEmailSupport(AuditLog auditLog, string body, string email)
        {
            lock (Outbox) Outbox.Add(new SupportMail { Date = DateTime.Now, CompanyID = auditLog.CompanyID, From = email, Body = body });
            return Task.CompletedTask;
        }
    }
}
