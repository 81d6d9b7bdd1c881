using System;

namespace Galsavel.Milefen.Core.Audit
{
    /// <summary>
    /// Audit context sent with every backend call: the company and application it comes from,
    /// and what the user does on which entity.
    /// </summary>
    public class AuditLog
    {
        public Guid CompanyID { get; set; }
        public App App { get; set; }
        public Entity Entity { get; set; }
        public Action Action { get; set; }
        public Fact Fact { get; set; }
        public string UserEmail { get; set; }

        public void SetValues(AuditLog auditLog, Entity entity, Action action, Fact fact, string userEmail)
        {
            auditLog.Entity = entity;
            auditLog.Action = action;
            auditLog.Fact = fact;
            auditLog.UserEmail = userEmail;
        }

        /// <summary>
        /// Sets entity and action only; fact and e-mail keep their values.
        /// </summary>
        public void SetValues(AuditLog auditLog, Entity entity, Action action)
        {
            auditLog.Entity = entity;
            auditLog.Action = action;
        }

        /// <summary>
        /// Same as the five-argument form, on this log.
        /// </summary>
        public void SetValues(Entity entity, Action action, Fact fact, string userEmail)
        {
            SetValues(this, entity, action, fact, userEmail);
        }
    }
}
