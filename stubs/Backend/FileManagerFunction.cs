// Stand-in for the maker's file manager Azure Function (FileManagerConfig: FxGetUrlFileManager +
// FxFileManager) and its storage account: the files are blobs named "folder/file" in Azurite
// (development storage), in the container the caller names.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Galsavel.Milefen.Core.FileManager;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.WindowsAzure.Storage;
using Microsoft.WindowsAzure.Storage.Blob;
using Newtonsoft.Json;

namespace Galsavel.Milefen.Backend
{
    public static class FileManagerFunction
    {
        // Containers the web site writes to directly (DocsAzureBlobStorage, ReportingAzureBlobStorage),
        // which the maker's storage account holds before the site starts.
        private static readonly string[] SiteContainers = { "documents", "reports" };
        private static readonly CloudBlobClient Blobs = CloudStorageAccount.DevelopmentStorageAccount.CreateCloudBlobClient();

        /// <summary>
        /// Done once the site's containers exist; Azurite may start after this stand-in, so it is retried.
        /// </summary>
        public static Task Provisioned { get; private set; } = Task.CompletedTask;

        public static void Map(WebApplication app)
        {
            Provisioned = Task.Run(Provision);

            // ?container=&folder= lists the folder's files; ?container=&name= gives one file's bytes.
            app.MapGet("/api/FileManager", async (HttpRequest request) =>
            {
                var container = await Container(request);
                string name = request.Query["name"];
                if (name != null)
                {
                    var blob = container.GetBlockBlobReference(name);
                    if (!await blob.ExistsAsync()) return Results.NotFound();
                    using (var stream = new MemoryStream())
                    {
                        await blob.DownloadToStreamAsync(stream);
                        return Results.Bytes(stream.ToArray(), "application/octet-stream");
                    }
                }
                string folder = request.Query["folder"];
                var files = new List<FileDescriptor>();
                BlobContinuationToken token = null;
                do
                {
                    var segment = await container.ListBlobsSegmentedAsync(folder + "/", true, BlobListingDetails.None, null, token, null, null);
                    files.AddRange(segment.Results.OfType<CloudBlockBlob>().Select(b => new FileDescriptor { IdFolder = Guid.Parse(folder), Name = b.Name, ContainerName = container.Name }));
                    token = segment.ContinuationToken;
                } while (token != null);
                return Results.Text(JsonConvert.SerializeObject(files), "application/json");
            });

            // ?container=&folder=&name= stores the body as folder/name and answers that name.
            app.MapPost("/api/FileManager", async (HttpRequest request) =>
            {
                var container = await Container(request);
                var name = request.Query["folder"] + "/" + request.Query["name"];
                using (var body = new MemoryStream())
                {
                    await request.Body.CopyToAsync(body);
                    body.Position = 0;
                    await container.GetBlockBlobReference(name).UploadFromStreamAsync(body);
                }
                return Results.Text(name);
            });

            app.MapDelete("/api/FileManager", async (HttpRequest request) =>
            {
                var container = await Container(request);
                await container.GetBlockBlobReference(request.Query["name"]).DeleteIfExistsAsync();
                return Results.Ok();
            });
        }

        private static async Task<CloudBlobContainer> Container(HttpRequest request)
        {
            var container = Blobs.GetContainerReference(request.Query["container"]);
            await container.CreateIfNotExistsAsync();
            return container;
        }

        private static async Task Provision()
        {
            for (var attempt = 0; ; attempt++)
            {
                try
                {
                    foreach (var name in SiteContainers) await Blobs.GetContainerReference(name).CreateIfNotExistsAsync();
                    return;
                }
                catch (StorageException) when (attempt < 60)
                {
                    await Task.Delay(1000);
                }
            }
        }
    }
}
