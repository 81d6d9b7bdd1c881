/*
 * Talks to the file manager over plain HTTP and Newtonsoft.Json rather than through ServiceAgent.
 * Url builds every request address from the configured base, the container and a per-call query.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.FileManager;
using Galsavel.Milefen.UI.Services.Configuration;
using Newtonsoft.Json;

namespace Galsavel.Milefen.UI.Services
{
    /// <summary>
    /// Client of the file manager function (FxGetUrlFileManager + FxFileManager): lists, reads,
    /// stores and deletes the files of a folder. Stored names have the form "folder/file".
    /// </summary>
    public class FileManagerService : IFileManager
    {
        /// <summary>
        /// Static, so one HttpClient serves every instance; Dispose leaves it alone for that
        /// reason.
        /// </summary>
        private static readonly HttpClient Http = new HttpClient();
        private readonly FileManagerConfig _config;
        private readonly string _auditEndpoint;
        private readonly ProxyConfig _proxyConfig;

        public FileManagerService(FileManagerConfig config, string auditEndpoint, ProxyConfig proxyConfig)
        {
            _config = config;
            _auditEndpoint = auditEndpoint;
            _proxyConfig = proxyConfig;
        }

        public async Task<IEnumerable<FileDescriptor>> GetFiles(FileDescriptor filter)
        {
            // GetStringAsync throws HttpRequestException on a non-success status, and a JSON body
            // of null deserializes to null.
            var json = await Http.GetStringAsync(Url(filter, "folder=" + filter.IdFolder));
            return JsonConvert.DeserializeObject<List<FileDescriptor>>(json);
        }

        public Task<byte[]> GetFile(FileDescriptor filter)
        {
            return Http.GetByteArrayAsync(Url(filter, "name=" + Uri.EscapeDataString(filter.Name)));
        }

        public async Task<string> Add(AuditLog auditLog, FileDescriptor file)
        {
            // A null FileData is sent as an empty body. The name is escaped, so "a/b" travels as
            // "a%2Fb".
            var response = await Http.PostAsync(Url(file, "folder=" + file.IdFolder + "&name=" + Uri.EscapeDataString(file.Name)), new ByteArrayContent(file.FileData ?? new byte[0]));
            // Throws before the body is read when the status is not a success code; otherwise the
            // raw response body is returned.
            response.EnsureSuccessStatusCode();
            return await response.Content.ReadAsStringAsync();
        }

        public async Task Delete(AuditLog auditLog, FileDescriptor file)
        {
            (await Http.DeleteAsync(Url(file, "name=" + Uri.EscapeDataString(file.Name)))).EnsureSuccessStatusCode();
        }

        public void Dispose()
        {
        }

        private string Url(FileDescriptor file, string query)
        {
            // The container comes from the file, then the config, then an empty string. Because a
            // "?" is appended, the base must carry no query of its own. Example: base "B",
            // function "F", no file container, config container "docs" and query "name=x" give
            // "BF?container=docs&name=x".
            return _config.FxGetUrlFileManager + _config.FxFileManager + "?container=" + Uri.EscapeDataString(file.ContainerName ?? _config.ContainerName ?? "") + "&" + query;
        }
    }
}
