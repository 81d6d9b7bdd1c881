using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Galsavel.Milefen.Core.Audit;

namespace Galsavel.Milefen.Core.FileManager
{
    /// <summary>
    /// File store of the web site: lists, reads, adds and deletes files by folder and name.
    /// </summary>
    public interface IFileManager : IDisposable
    {
        Task<IEnumerable<FileDescriptor>> GetFiles(FileDescriptor filter);
        Task<byte[]> GetFile(FileDescriptor filter);
        /// <summary>
        /// Stores the file and returns its name in the store.
        /// </summary>
        Task<string> Add(AuditLog auditLog, FileDescriptor file);
        Task Delete(AuditLog auditLog, FileDescriptor file);
    }
}
