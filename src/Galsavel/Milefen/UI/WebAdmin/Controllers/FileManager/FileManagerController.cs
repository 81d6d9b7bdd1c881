/*
 * Lists, downloads, uploads and deletes files through an injected IFileManager, and renders the
 * listing and the upload form as partial views. Uploads and deletes share one AuditLog, built in
 * the constructor with the company ID from the Azure AD options. Before each Add or Delete,
 * SetValues stamps that log with the entity, the action and the signed-in user's email. Listing
 * turns any exception into a 400 and upload returns the exception message as text, while download
 * and delete let exceptions propagate.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.FileManager;
using Galsavel.Milefen.UI.WebAdmin.Infraestructure;
using WebSite.Controllers;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Options;

namespace Galsavel.Milefen.UI.WebAdmin.Controllers.FileManager
{
    public class FileManagerController : BaseController
    {
        IFileManager _fileManager;
        /// <summary>
        /// One instance per controller object, mutated by SetValues before each audited call rather
        /// than recreated.
        /// </summary>
        AuditLog auditLog;
        AzureAdOptions azureAdOptions;

        public FileManagerController(IFileManager fileManager, IOptions<AzureAdOptions> _AzureAdOptions)
        {
            _fileManager = fileManager;
            azureAdOptions = _AzureAdOptions.Value;
            // Guid.Parse throws if CompanyID is not a valid GUID, so the controller cannot be
            // constructed.
            auditLog = new AuditLog(){
                CompanyID=System.Guid.Parse(azureAdOptions.CompanyID),
                App = App.Web
            };
        }

        /// <summary>
        /// Id is used both as the folder filter and as the model's IdProvider.
        /// </summary>
        [HttpGet("[controller]/[action]/{Id}/{Visible}")]
        public async Task<IActionResult> GetFiles(System.Guid Id, bool Visible)
        {
            try
            {
                var filter = new FileDescriptor
                {
                    IdFolder = Id
                };
                var files = await _fileManager.GetFiles(filter);
                var res = PartialView(new FileManagerModel
                {
                    Visible = Visible,
                    Files = files,
                    IdProvider = Id
                });
                return res;
            }
            catch
            {
                return BadRequest();

            }
        }


        public async Task<IActionResult> DownloadFile(string fileName)
        {
            var filter = new FileDescriptor
            {
                Name = fileName
            };
            var result = await _fileManager.GetFile(filter);
            // The download name is the segment after the first '/', so "folder/report.pdf" gives
            // "report.pdf"; a name with no '/' throws IndexOutOfRangeException.
            return File(result, "application/*", fileName.Split('/')[1]);
        }

        public IActionResult SetFiles(System.Guid idProvider)
        {
            return PartialView(idProvider);
        }

        public async Task<IActionResult> SubmitFiles(IEnumerable<IFormFile> files, System.Guid idProvider)
        {
            try
            {
                foreach (var file in files)
                {
                    // Zero-length uploads are skipped without any message.
                    if (file.Length > 0)
                    {

                        using (var memoryStream = new MemoryStream())
                        {
                            // The whole file is buffered in memory before being handed to Add.
                            file.CopyTo(memoryStream);
                            
                            auditLog.SetValues(auditLog,Entity.filemanagerfile,Action.create,Fact.none,User.GetADUserEmail());
                            // Name keeps only the text after the last backslash, so
                            // "C:\docs\a.txt" is stored as "a.txt".
                            string result = await _fileManager.Add(auditLog, new FileDescriptor
                            {
                                IdFolder = idProvider,
                                Name = file.FileName.ToString().Split('\\').Last(),
                                FileData = memoryStream.ToArray()
                            });
                        }
                    }
                }

                // Empty content means every file was processed; otherwise the caller receives the
                // exception text.
                return Content("");

            }
            catch (System.Exception e)
            {
                return Content(e.Message);
            }
        }

        public async Task<IActionResult> DeleteFile(string fileName)
        {
            auditLog.SetValues(auditLog,Entity.filemanagerfile,Action.delete,Fact.none,User.GetADUserEmail());
            var filter = new FileDescriptor
            {
                Name = fileName
            };
            await _fileManager.Delete(auditLog, filter);
            // Echoes the deleted name back to the caller.
            return Content(fileName);
        }


    }

    /// <summary>
    /// View model for the GetFiles partial view.
    /// </summary>
    public class FileManagerModel
    {
        public IEnumerable<FileDescriptor> Files { get; set; }
        public System.Guid IdProvider { get; set; }
        public bool Visible { get; set; }
    }
}
