using System;
using Galsavel.Milefen.Core.Audit;

namespace Galsavel.Milefen.Core.Infrastructure
{
    /// <summary>
    /// A file already stored in blob storage, handed to a backend job by its token, with the
    /// audit log and the user the job runs for.
    /// </summary>
    public class BlobStorageFileHandler
    {
        public AuditLog auditLog { get; set; }
        public string Email { get; set; }
        public Guid UserID { get; set; }
        public Guid FileToken { get; set; }
    }
}
