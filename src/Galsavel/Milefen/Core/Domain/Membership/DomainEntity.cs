using System;

namespace Galsavel.Milefen.Core.Domain.Membership
{
    /// <summary>
    /// Screen group (module) whose objects have permissions; Modulo and DomainEntityAlias are grid
    /// columns.
    /// </summary>
    public class DomainEntity<T>
    {
        public virtual T DomainEntityID { get; set; }
        public virtual string DomainEntityName { get; set; }
        public virtual string DomainEntityDescription { get; set; }
        public virtual Guid DomainEntityParentID { get; set; }
        public virtual string DomainEntityAlias { get; set; }
        public virtual string Modulo { get; set; }
    }
}
