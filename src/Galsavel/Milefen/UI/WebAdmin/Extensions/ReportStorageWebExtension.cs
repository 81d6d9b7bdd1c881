/*
 * Stores report layouts as .repx files, either as block blobs in a storage container or as files
 * in a local directory. The choice between the two is made on every call by
 * Infraestructure.MyBlobStorage.IsAzureDeploy. GetData loads a layout's bytes, GetUrls lists the
 * stored names, and SetData and SetNewData write a layout back. Each appends the fixed extension
 * to the name the report designer passes as url. The blob branches block on asynchronous storage
 * calls with .Result or .Wait().
 */
using Microsoft.WindowsAzure.Storage.Blob;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Threading.Tasks;

namespace Galsavel.Milefen.UI.WebAdmin.Extensions
{
    /// <summary>
    /// Settings holder pairing a blob container name with a connection string.
    /// </summary>
    public class DocsAzureBlobStorage
    {
        public string Container { get; set; }
        public string Connection { get; set; }
    }
    public class ReportStorageWebExtension : DevExpress.XtraReports.Web.Extensions.ReportStorageWebExtension
    {
        readonly string reportDirectory;
        /// <summary>
        /// Appended to every report name, e.g. url "Invoice" maps to "Invoice.repx" in either
        /// storage.
        /// </summary>
        const string FileExtension = ".repx";

        /// <summary>
        /// Creates the local directory up front so that GetUrls can enumerate it even before any
        /// report is saved.
        /// </summary>
        public ReportStorageWebExtension(string reportDirectory)
        {
            if (!Directory.Exists(reportDirectory))
                Directory.CreateDirectory(reportDirectory);
            this.reportDirectory = reportDirectory;
        }

        /// <summary>
        /// Returns true for any url, so the designer may save under any name.
        /// </summary>
        public override bool CanSetData(string url)
        {
            return true;
        }


        public override bool IsValidUrl(string url)
        {
            return true;
        }

        public override byte[] GetData(string url)
        {
            try
            {
                if (Infraestructure.MyBlobStorage.IsAzureDeploy)
                {
                    CloudBlobContainer container = new CloudBlobContainer(Infraestructure.MyBlobStorage.GetContainerUri(), Infraestructure.MyBlobStorage.GetCredentials());
                    // The blob name uses the url as given, while the local branch reduces it to
                    // its file name with Path.GetFileName.
                    CloudBlockBlob myBlob = container.GetBlockBlobReference(url + FileExtension);
                    return GetBytesFromFile(myBlob).Result;
                }
                else
                {
                    if (!Directory.Exists(reportDirectory))
                    {
                        Directory.CreateDirectory(reportDirectory);
                    }

                    return File.ReadAllBytes(Path.Combine(reportDirectory, Path.GetFileName(url) + FileExtension));
                }
            }
            catch (Exception)
            {
                // Any failure, whether a missing blob, a missing file or a storage error, surfaces
                // as the same "Could not find report" fault, and the caught exception is not
                // passed on.
                throw new FaultException(new FaultReason(String.Format("Could not find report '{0}'.", url)), new FaultCode("Server"), "GetData");
            }
        }

        /// <summary>
        /// Attributes are fetched first because the buffer must be sized to the blob length before
        /// DownloadToByteArrayAsync fills it from offset 0.
        /// </summary>
        private async Task<byte[]> GetBytesFromFile(CloudBlockBlob block)
        {
            await block.FetchAttributesAsync();
            var blobSize = block.Properties.Length;
            byte[] data = new byte[blobSize];
            await block.DownloadToByteArrayAsync(data, 0);
            return data;
        }

        public override Dictionary<string, string> GetUrls()
        {
            if (Infraestructure.MyBlobStorage.IsAzureDeploy)
            {
                CloudBlobContainer container = new CloudBlobContainer(Infraestructure.MyBlobStorage.GetContainerUri(), Infraestructure.MyBlobStorage.GetCredentials());
                // Lists the whole container flat and keeps only block blobs ending in .repx. It
                // then maps each name without its extension to itself, e.g. "Sales.repx" yields
                // key and value "Sales".
                return container.ListBlobsSegmentedAsync(null, true, BlobListingDetails.None, null, null, null, null).Result.Results.OfType<CloudBlockBlob>()
                    .Where(x => x.Name.EndsWith(FileExtension)).Select(x => Path.GetFileNameWithoutExtension(x.Name)).ToDictionary(x => x, x => x);
            }
            return Directory.GetFiles(reportDirectory, "*" + FileExtension).Select(Path.GetFileNameWithoutExtension).ToDictionary(x => x, x => x);
        }

        public override void SetData(DevExpress.XtraReports.UI.XtraReport report, string url)
        {
            if (Infraestructure.MyBlobStorage.IsAzureDeploy)
            {
                CloudBlobContainer container = new CloudBlobContainer(Infraestructure.MyBlobStorage.GetContainerUri(), Infraestructure.MyBlobStorage.GetCredentials());
                using (var stream = new MemoryStream())
                {
                    report.SaveLayoutToXml(stream);
                    // Rewinds after writing the layout, otherwise the upload would start at the
                    // end of the stream and send nothing.
                    stream.Position = 0;
                    container.GetBlockBlobReference(url + FileExtension).UploadFromStreamAsync(stream).Wait();
                }
                return;
            }
            report.SaveLayoutToXml(Path.Combine(reportDirectory, Path.GetFileName(url) + FileExtension));
        }

        /// <summary>
        /// Saves under the name the designer proposed and returns it unchanged as the new report's
        /// url.
        /// </summary>
        public override string SetNewData(DevExpress.XtraReports.UI.XtraReport report, string defaultUrl)
        {
            SetData(report, defaultUrl);
            return defaultUrl;
        }


    }

}
