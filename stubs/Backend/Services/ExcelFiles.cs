// Stand-in for the maker's backend file handling: the Excel files its operations write to the
// export folder the web site reads, and the uploaded files it reads from blob storage.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.WindowsAzure.Storage;
using OfficeOpenXml;

namespace Galsavel.Milefen.Backend.Services
{
    public static class ExcelFiles
    {
        /// <summary>
        /// The export file &lt;prefix&gt;&lt;id&gt;.xlsx in the folder the web site reads (the temp folder).
        /// </summary>
        public static string Export(string prefix, object id)
        {
            return Path.Combine(Path.GetTempPath(), prefix + id + ".xlsx");
        }

        public static void Write(string path, object[] header, IEnumerable<object[]> rows)
        {
            using (var package = new ExcelPackage())
            {
                var sheet = package.Workbook.Worksheets.Add("Hoja1");
                var all = new[] { header }.Concat(rows).ToList();
                for (var r = 0; r < all.Count; r++)
                    for (var c = 0; c < all[r].Length; c++)
                        sheet.Cells[r + 1, c + 1].Value = all[r][c];
                File.WriteAllBytes(path, package.GetAsByteArray());
            }
        }

        /// <summary>
        /// The rows (header first) of the first sheet of a file the web site stored in blob storage
        /// (container spanelstaff, named by its token; saved with an empty password).
        /// </summary>
        public static List<string[]> ReadUpload(Guid token)
        {
            var blob = CloudStorageAccount.DevelopmentStorageAccount.CreateCloudBlobClient()
                .GetContainerReference("spanelstaff").GetBlockBlobReference(Guid.Empty + "/" + token);
            if (!blob.ExistsAsync().Result) throw Store.Fault("El archivo no existe");
            using (var stream = new MemoryStream())
            {
                blob.DownloadToStreamAsync(stream).Wait();
                try
                {
                    stream.Position = 0;
                    return Read(stream, "");
                }
                catch (Exception e) when (!(e is System.ServiceModel.FaultException))
                {
                    // A file saved with no password at all.
                    stream.Position = 0;
                    return Read(stream, null);
                }
            }
        }

        public static List<string[]> Read(Stream stream, string password)
        {
            using (var package = password == null ? new ExcelPackage(stream) : new ExcelPackage(stream, password))
            {
                var sheet = package.Workbook.Worksheets.First();
                var rows = new List<string[]>();
                if (sheet.Dimension == null) return rows;
                for (var r = 1; r <= sheet.Dimension.End.Row; r++)
                {
                    var row = Enumerable.Range(1, sheet.Dimension.End.Column).Select(c => Convert.ToString(sheet.Cells[r, c].Value) ?? "").ToArray();
                    if (row.Any(v => v != "")) rows.Add(row);
                }
                return rows;
            }
        }
    }
}
