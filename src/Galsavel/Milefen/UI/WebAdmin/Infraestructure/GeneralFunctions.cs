/*
 * Reads uploaded spreadsheets and stores password-protected copies of them. UploadFiletoBlob
 * copies an upload into memory, has EPPlus re-save it encrypted with the given password, and
 * passes the bytes to the injected file manager under a new GUID name in a fixed container,
 * returning that GUID. FirstValidateFile reads an .xlsx upload with ExcelDataReader and returns
 * its first sheet after checking its shape. Disposing this class also disposes the file manager it
 * was given.
 */
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Data;
using Galsavel.Milefen.Core.FileManager;
using Microsoft.AspNetCore.Http;
using OfficeOpenXml;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using ExcelDataReader;

namespace Galsavel.Milefen.UI.WebAdmin.Infraestructure
{
    public class GeneralFunctions : IDisposable
    {

        private IFileManager _fileManager;

        public GeneralFunctions(IFileManager fileManager)
        {
            _fileManager = fileManager;
        }

        /// <summary>
        /// No await is used, so the work runs synchronously and the returned task is already
        /// complete; GetAsByteArray with a password gives the encrypted workbook bytes.
        /// </summary>
        public async Task<byte[]> SetSecuritytoXLS(MemoryStream stream, string PassWord)
        {
            try
            {
                using (var package = new ExcelPackage(stream))
                {
                    return package.GetAsByteArray(PassWord);
                }
            }
            catch (Exception)
            {
                throw;
            }

        }


        public async Task<Guid> UploadFiletoBlob(IFormFile files, string PassWord)
        {

            Guid gui = Guid.NewGuid();
            try
            {
                byte[] array;
                using (var stream = new MemoryStream())
                {
                    files.CopyTo(stream);

                    // The stream stays open until encryption finishes, since the package is built
                    // over it.
                    array = await SetSecuritytoXLS(stream, PassWord);
                }

                // Wait blocks until the store completes, so a failure surfaces here, wrapped in an
                // AggregateException.
                _fileManager.Add(new AuditLog(), new FileDescriptor()
                {
                    Name = gui.ToString().Split('\\').Last(),
                    FileData = array,
                    ContainerName = ContainersBlobStorage.spanelstaff.ToString()
                }).Wait();

            }
            catch (Exception)
            {
                throw;
            }
            return gui;
        }


        /// <summary>
        /// Item1 is true whenever the method returns; every rejection is thrown instead.
        /// </summary>
        public Tuple<bool,DataTable> FirstValidateFile(IFormFile files,int columns)
        {
            try
            {
                if (files == null || files.Length == 0)
                    throw new ApplicationException("Seleccione un archivo válido porfavor");

                if (files != null)
                {
                    // Spaces are removed and case ignored, so "My Data.XLSX" passes but ".xls"
                    // files are rejected.
                    if (files.FileName.Replace(" ", "").ToLower().EndsWith(".xlsx") )
                    {
                        DataSet result;
                        using (var reader = ExcelReaderFactory.CreateReader(files.OpenReadStream()))
                        {
                            // With UseHeaderRow the first row becomes column names and is not
                            // counted as a data row.
                            result = reader.AsDataSet(new ExcelDataSetConfiguration() { 
                                    ConfigureDataTable = (_) => new ExcelDataTableConfiguration() { 
                                        UseHeaderRow = true 
                                    } 
                                });
                        }
                        var dt = result.Tables[0];

                        // A columns value of zero or less skips the column-count check.
                        if (columns > 0)
                        {
                            if (dt.Columns.Count != columns)
                            {
                                throw new ApplicationException("El archivo no contiene las columnas adecuadas");
                            }
                            
                        }

                        // A sheet holding only the header row ends up here.
                        if (dt.Rows.Count == 0)
                            throw new ApplicationException("El archivo no contiene filas");

                        return new Tuple<bool, DataTable>(true, dt);
                    }
                    else
                    {
                        throw new ApplicationException("El archivo no contiene un formato correcto");
                    }
                }
                else
                {
                    throw new ApplicationException("El archivo no puede estar vació");

                }
            }
            catch (Exception ex)
            {
                // The specific message stays in InnerException, so callers must read it there.
                throw new Exception("Error: ",ex);
            }

        }

        #region IDisposable Support

        private bool disposedValue = false; // To detect redundant calls

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    _fileManager.Dispose();
                }

                // Clearing the reference and setting the flag makes a second Dispose call do
                // nothing.
                _fileManager = null;
                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }


        #endregion
    }
}
