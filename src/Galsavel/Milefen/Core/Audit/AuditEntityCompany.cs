namespace Galsavel.Milefen.Core.Audit
{
    /// <summary>
    /// Whether the company audits an entity.
    /// </summary>
    public class AuditEntityCompany<T>
    {
        public virtual T AuditEntityCompanyID { get; set; }
        public virtual string AuditEntityName { get; set; }
        public virtual bool AuditEntityCompanyEnable { get; set; }
    }
}
