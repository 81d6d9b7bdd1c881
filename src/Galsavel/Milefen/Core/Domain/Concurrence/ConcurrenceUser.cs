using System;

namespace Galsavel.Milefen.Core.Domain.Concurrence
{
    /// <summary>
    /// User who holds a concurrence lock.
    /// </summary>
    public class ConcurrenceUser<T>
    {
        public virtual Guid ConcurrenceUserID { get; set; }
        public virtual string ConcurrenceUserName { get; set; }
    }
}
