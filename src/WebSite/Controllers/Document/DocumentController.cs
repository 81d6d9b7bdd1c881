/*
 * Serves the document administration screens: a Kendo grid of document records, an edit form, and
 * upload and removal of each document's template file in Azure Blob Storage. The session keys
 * "Path" and "FileName" carry the template's blob URI and file name between requests. SaveFile or
 * DocumentGet sets them, and DocumentPost reads them back instead of trusting the posted values,
 * so an upload or an edit-open has to come before the post. Index resets both keys. One AuditLog
 * object per controller instance is reconfigured by SetValues before each Add, Update and Delete.
 * Service faults become status 505, and any other exception becomes 500.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Threading.Tasks;
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Data;
using Galsavel.Milefen.UI.Services.Contracts;
using Galsavel.Milefen.Core.Domain.IFF;
using Galsavel.Milefen.UI.WebAdmin.Infraestructure;
using Kendo.Mvc.UI;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Options;
using WebSite.Models.Extender;
using WebSite.Controllers;
using Microsoft.WindowsAzure.Storage;
using Microsoft.WindowsAzure.Storage.Blob;
using Galsavel.Milefen.UI.WebAdmin.Extensions;
using Action = Galsavel.Milefen.Core.Audit.Action;

namespace WebSite.Controllers.Document
{
    public class DocumentController : BaseController
    {
        private IDocumentService _service;
        private IHostingEnvironment _hostingEnvironment;
        private IDomainObjectRoleService _serviceMemberShip;
        private GridInfraestructure _GridInfraestructure;
        /// <summary>
        /// Built once in the constructor with the company and app. Each write action overwrites its
        /// entity, action, outcome and user email before passing it to the service.
        /// </summary>
        private AuditLog auditLog;
        private AzureAdOptions azureAdOptions;
        /// <summary>
        /// Kept as the IOptions wrapper, so Value is read each time a blob is touched.
        /// </summary>
        private readonly IOptions<DocsAzureBlobStorage> docsAzureBlobStorage;
        public DocumentController(IDocumentService service, IHostingEnvironment environment,
            IDomainObjectRoleService serviceMemberShip, IOptions<AzureAdOptions> _AzureAdOptions, IOptions<DocsAzureBlobStorage> _DocsAzureBlobStorage)
        {
            _service = service;
            _hostingEnvironment = environment;
            _serviceMemberShip = serviceMemberShip;
            _GridInfraestructure = new GridInfraestructure();
            azureAdOptions = _AzureAdOptions.Value;
            docsAzureBlobStorage = _DocsAzureBlobStorage;

            // Guid.Parse throws if the configured CompanyID is not a GUID, and then the controller
            // cannot be constructed.
            auditLog = new AuditLog
            {
                CompanyID = Guid.Parse(azureAdOptions.CompanyID),
                App = App.WebAdmin,
            };
        }

        [HttpGet]
        public async Task<IActionResult> DocumentGet(Guid Id)
        {
            try
            {
                var domain = await _service.Get(Id);
                // A record with an empty DocumentID is treated as a new document.
                if (domain.DocumentID!=Guid.Empty)
                {
                    // Remembers the stored template URI so that DocumentPost keeps it when no new
                    // file is uploaded.
                    this.HttpContext.Session.SetString("Path", domain.TemplatePath);
                }
                else
                {
                    // A new document must not take the path of the one opened before it.
                    this.HttpContext.Session.SetString("Path", string.Empty);
                }
                // Path.GetFileName works on the URI string, so ".../container/report.pdf" gives
                // "report.pdf".
                return this.PartialView(new DocumentViewModel()
                {
                    FileName = Path.GetFileName(domain.TemplatePath),
                    Domain = new DocumentModel
                    {
                        DocumentID = domain.DocumentID,
                        DocumentName = domain.DocumentName,
                        HasTemplate = domain.HasTemplate,
                        TemplatePath = domain.TemplatePath
                    }
                });
            }
            catch (FaultException<ExceptionDetail> fd)
            {
                // Fault messages go back as status 505 with just the message text; other
                // exceptions below return 500 with the exception object as the body.
                return this.StatusCode(505, fd.Message);
            }
            catch (Exception ex)
            {
                return this.StatusCode(500, ex);
            }
        }

        [HttpGet]
        public async Task<IActionResult> DeleteFile(Guid Id)
        {
            var domain = await _service.Get(Id);
            // The blob is found from the stored absolute URI, using credentials parsed from the
            // configured connection string. DeleteIfExistsAsync makes a missing blob a no-op. The
            // record's TemplatePath is left unchanged here.
            await new CloudBlockBlob(new Uri(domain.TemplatePath), CloudStorageAccount.Parse(docsAzureBlobStorage.Value.Connection).Credentials).DeleteIfExistsAsync();
            return this.Ok();
        }
        [HttpPost]
        public async Task<IActionResult> DocumentPost([FromBody]DocumentViewModel model)
        {
            try
            {
                if (this.ModelState.IsValid)
                {
                    // Whatever path and name the client posted are replaced by the session values,
                    // so only a file recorded by SaveFile or DocumentGet is linked.
                    model.Domain.TemplatePath = this.HttpContext.Session.GetString("Path");
                    model.Domain.FileName = this.HttpContext.Session.GetString("FileName");

                   
                    // If the user cleared HasTemplate but a template is linked, the blob is
                    // deleted and the path emptied before the record is saved.
                    if (!model.Domain.HasTemplate && !string.IsNullOrEmpty(model.Domain.TemplatePath))
                    {
                        await new CloudBlockBlob(new Uri(model.Domain.TemplatePath), CloudStorageAccount.Parse(docsAzureBlobStorage.Value.Connection).Credentials).DeleteIfExistsAsync();
                        model.Domain.TemplatePath = string.Empty;
                    }

                    // An empty ID means a new record, and the generated ID is copied back so the
                    // client receives it in the JSON.
                    if (model.Domain.DocumentID == Guid.Empty)
                    {
                        auditLog.SetValues(auditLog, Entity.documents, Action.Add, Fact.Success, User.GetADUserEmail());
                        var entity = await _service.Add(auditLog, (Document<Guid>)model.Domain);
                        model.Domain.DocumentID = (Guid)entity.DocumentID;
                    }
                    else
                    {
                        auditLog.SetValues(auditLog, Entity.documents, Action.Update, Fact.Success, User.GetADUserEmail());
                        await _service.Update(auditLog, (Document<Guid>)model.Domain);
                    }

                    // Echoes the model with the server-set path, file name and ID.
                    return this.Json(model);
                }
                else
                {
                    return this.BadRequest(this.ModelState);
                }
            }
            catch (FaultException<ExceptionDetail> fd)
            {
                return this.StatusCode(505, fd.Message);
            }
            catch (Exception ex)
            {
                return this.StatusCode(500, ex);
            }
        }

        public async Task<IActionResult> SaveFile(IEnumerable<IFormFile> files, DocumentViewModel DocumentName)
        {
            try
            {
                // The form's FileName becomes the blob name before an extension is added. A null
                // value throws here and ends in the 500 handler.
                var FileNameWhitOuthEXT = DocumentName.FileName.ToString();

                var Connection = docsAzureBlobStorage.Value.Connection.ToString();
                var Container = docsAzureBlobStorage.Value.Container.ToString();

                CloudStorageAccount storageAccount = CloudStorageAccount.Parse(Connection);

                CloudBlobClient blobClient = storageAccount.CreateCloudBlobClient();
                CloudBlobContainer blobContainer = blobClient.GetContainerReference(Container);

                // The return inside the loop means only the first file is uploaded. An empty
                // collection skips the loop and returns empty content.
                foreach (var file in files)
                {
                    var FileNameWithEXT = FileNameWhitOuthEXT;
                    // Takes the text after the last dot, for example "Report.v2.DOCX" gives
                    // "DOCX", which is lowercased to "docx" and yields name + ".docx".
                    var FileEXT = file.FileName.Split(".").Last();
                    switch (FileEXT.ToLowerInvariant())
                    {
                        case "doc":
                            FileNameWithEXT += ".doc"; break;
                        case "docx":
                            FileNameWithEXT += ".docx"; break;
                        case "pdf":
                            FileNameWithEXT += ".pdf"; break;
                        case "xls":
                            FileNameWithEXT += ".xls"; break;
                        case "xlsx":
                            FileNameWithEXT += ".xlsx"; break;
                        // Any other extension, or a file name with no dot at all, leaves the blob
                        // name without an extension.
                        default:
                            break;
                    }
                    // Blob names depend only on the form's FileName and the extension, so
                    // uploading under a name already in the container replaces that blob.
                    CloudBlockBlob blob = blobContainer.GetBlockBlobReference(FileNameWithEXT);

                    using (var fileStream = file.OpenReadStream())
                    {
                        await blob.UploadFromStreamAsync(fileStream);
                    }

                    // Both values are picked up by the next DocumentPost.
                    this.HttpContext.Session.SetString("Path", blob.Uri.ToString());
                    this.HttpContext.Session.SetString("FileName", Path.GetFileName(FileNameWithEXT));
                    return this.Ok();

                }
                return this.Content(string.Empty);
            }
            catch (Exception ex) {
                return this.StatusCode(500, ex.Message);
            }
        }

        public async Task<IActionResult> Index()
        {
            try
            {
                var model = new DocumentViewModel();
                // Clears leftover upload state so a file from an earlier visit is not attached to
                // the next save.
                this.HttpContext.Session.SetString("Path", string.Empty);
                this.HttpContext.Session.SetString("FileName", string.Empty);

                // Loads the user's role permissions for the Documents view. GridDocument requests
                // the documents_Edit view instead.
                var membershipInfo = await _serviceMemberShip.GetInformation(auditLog, User.GetADUserRole(), Modulos.Documents_IFF, Vistas.Documents, null);
                model.MemberShip = membershipInfo;
                return this.View(model);
            }
            catch (FaultException<ExceptionDetail> fd)
            {
                return this.StatusCode(505, fd.Message);
            }
            catch (Exception ex)
            {
                return this.StatusCode(500, ex);
            }
        }

        public async Task<IActionResult> GridDocument()
        {
            try
            {
                var model = new DocumentViewModel();

                var membershipInfo = await _serviceMemberShip.GetInformation(auditLog, User.GetADUserRole(), Modulos.Documents_IFF, Vistas.documents_Edit, null);
                model.MemberShip = membershipInfo;
                return this.PartialView(model); ;
            }
            catch (FaultException<ExceptionDetail> fd)
            {
                return this.StatusCode(505, fd.Message);
            }
            catch (Exception ex)
            {
                return this.StatusCode(500, ex);
            }
        }

        [HttpPost]
        public async Task<IActionResult> GetList([DataSourceRequest]DataSourceRequest request)
        {
            // Only these field names are passed to the grid option builder along with the Kendo
            // request.
            var fields = new List<string>();
            fields.Add("DocumentName");
            fields.Add("HasTemplate");
            var entities = await _service.GetList(_GridInfraestructure.CreateOptionsFromRequest(request, fields));
            // Wrapped as a DataSourceResult so the Kendo grid gets both the page of rows and the
            // total count for paging.
            var result = new DataSourceResult() { Data = entities.Data, Total = entities.Total };
            return this.Json(result);
        }

        [HttpPost]
        public async Task<IActionResult> Delete(Guid Id)
        {

            try
            {
                // Only the ID is needed for deletion. Any template blob is not removed by this
                // action.
                var domain = new Document<Guid>
                {
                    DocumentID = Id
                };
                auditLog.SetValues(auditLog, Entity.documents, Action.Delete, Fact.Success, User.GetADUserEmail());
                await _service.Delete(auditLog, domain);
                return this.Json("Ok");
            }
            catch (FaultException<ExceptionDetail> fd)
            {
                return this.StatusCode(505, fd.Message);
            }
            catch (Exception ex)
            {
                return this.StatusCode(500, ex);
            }

        }
    }
}
