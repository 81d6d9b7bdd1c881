/*
 * Serves the category admin pages. Index, GridCategory and CategoryGet build a view model whose
 * MemberShip comes from the role service for the user's directory role and a view key that differs
 * per action. CategoryPost, Delete and GetList call the category service and answer with JSON for
 * the Kendo grid. Each write first stamps the one AuditLog held by the controller with entity,
 * action and user email, then passes it to the service. Service faults become status 505 with the
 * fault message, and other exceptions become 500.
 */
using Galsavel.Milefen.Core.Audit;
using Core = Galsavel.Milefen.Core;
using Galsavel.Milefen.Core.Data;
using Galsavel.Milefen.Core.Domain.IFF;
using Galsavel.Milefen.Core.Infrastructure;
using Galsavel.Milefen.UI.Services.Contracts;
using Galsavel.Milefen.UI.WebAdmin.Infraestructure;
using Kendo.Mvc.UI;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Options;
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading.Tasks;
using WebSite.Models.Extender;

namespace WebSite.Controllers.Category
{

    public class CategoryController : BaseController
    {
        /// <summary>
        /// The role service, the category service and the Azure AD options come from injection. The
        /// grid helper is created here.
        /// </summary>
        public CategoryController(
            ICategoryService service,
            IDomainObjectRoleService serviceMemberShip,
            IOptions<AzureAdOptions> _AzureAdOptions)
        {
            _service = service;
            _serviceMemberShip = serviceMemberShip;
            _GridInfraestructure = new GridInfraestructure();
            azureAdOptions = _AzureAdOptions.Value;

            // CompanyID is parsed with Guid.Parse, so a malformed setting makes construction throw
            // before any action runs. This single AuditLog is reused and overwritten by every read
            // and write on this instance.
            auditLog = new AuditLog
            {
                CompanyID = Guid.Parse(azureAdOptions.CompanyID),
                App = App.WebAdmin
            };
        }

        [HttpGet]
        public async Task<IActionResult> CategoryGet(Guid Id)
        {
            try
            {
                // The stored category is loaded first. Only its ID, name and weight are copied
                // into the edit model.
                Category<Guid> categoryModel = await _service.Get(Id);

                CategoryViewModel viewModel = new CategoryViewModel();

                // The CategoryDetail view key is passed here. Index uses Category and GridCategory
                // uses Grid.
                viewModel.MemberShip = await _serviceMemberShip.GetInformation(auditLog, User.GetADUserRole(), Modulos.Mixed, Vistas.CategoryDetail, null);
                viewModel.Domain = new CategoryModel
                {
                    CategoryID = categoryModel.CategoryID,
                    CategoryName = categoryModel.CategoryName,
                    CategoryWeight = categoryModel.CategoryWeight
                };
                return PartialView(viewModel);

            }
            catch (FaultException<ExceptionDetail> ex)
            {
                return StatusCode(505, ex.Message);
            }
            catch (Exception eee)
            {
                return StatusCode(500, eee);
            }
        }

        [HttpPost]
        public async Task<IActionResult> CategoryPost([FromBody] CategoryViewModel model)
        {

            try
            {
                // If validation fails, the service is never called and the ModelState errors go
                // back as 400.
                if (ModelState.IsValid)
                {
                    // An empty ID marks a new category, which takes the create path. Any other ID
                    // is treated as an update of an existing row.
                    if (model.Domain.CategoryID == Guid.Empty)
                    {
                        // SetValues runs before Add so the service receives the Create action and
                        // the caller's email. It records Success before the call's outcome is
                        // known.
                        auditLog.SetValues(auditLog, Entity.Category, Core.Audit.Action.Create, Fact.Success, User.GetADUserEmail());
                        Category<Guid> task = await _service.Add(auditLog, model.Domain);
                        // The ID assigned by the service is written back, so the JSON reply gives
                        // the client the key to use for later updates.
                        model.Domain.CategoryID = task.CategoryID;

                    }
                    else
                    {
                        auditLog.SetValues(auditLog, Entity.Category, Core.Audit.Action.Update, Fact.Success, User.GetADUserEmail());
                        await _service.Update(auditLog, model.Domain);
                    }

                    // The posted model is echoed back. After a create it includes the new ID.
                    return Json(model);
                }
                else
                {
                    return BadRequest(ModelState);
                }
            }
            catch (FaultException<ExceptionDetail> ex)
            {
                return StatusCode(505, ex.Message);
            }
            catch (Exception eee)
            {
                return StatusCode(500, eee);
            }
        }

        public async Task<IActionResult> Index()
        {
            try
            {
                CategoryViewModel viewModel = new CategoryViewModel();
                viewModel.MemberShip = await _serviceMemberShip.GetInformation(auditLog, User.GetADUserRole(), Modulos.Mixed, Vistas.Category, null);

                return View(viewModel);

            }
            catch (FaultException<ExceptionDetail> ex)
            {
                return StatusCode(505, ex.Message);

            }
            catch (Exception eee)
            {
                return StatusCode(500, eee);
            }
        }

        public async Task<IActionResult> GridCategory()
        {
            try
            {
                CategoryViewModel viewModel = new CategoryViewModel();
                viewModel.MemberShip = await _serviceMemberShip.GetInformation(auditLog, User.GetADUserRole(), Modulos.Mixed, Vistas.Grid, null);

                return PartialView(viewModel);

            }
            catch (FaultException<ExceptionDetail> ex)
            {
                return StatusCode(505, ex.Message);
            }
            catch (Exception eee)
            {
                return StatusCode(500, eee);
            }

        }
        
        [HttpPost]
        public async Task<IActionResult> GetList([DataSourceRequest] DataSourceRequest request)
        {
            // These two field names go to CreateOptionsFromRequest together with the grid's
            // paging, sorting and filtering request.
            List<string> Include = new List<string>() { "CategoryName", "CategoryWeight" };
            GridResult<Category<Guid>> result = await _service.GetList(_GridInfraestructure.CreateOptionsFromRequest(request, Include));

            // Only Data and Total are copied into the Kendo DataSourceResult, which is the shape
            // the grid reads.
            DataSourceResult viewModel = new DataSourceResult
            {
                Data = result.Data,
                Total = result.Total
            };
            return Json(viewModel);
        }

        [HttpPost]
        public async Task<IActionResult> Delete(Guid Id)
        {
            // The entity is built with only its ID set, so that ID is all the service receives to
            // identify the row to delete.
            Category<Guid> task = new Category<Guid>
            {
                CategoryID = Id
            };

            try
            {
                auditLog.SetValues(auditLog, Entity.Category, Core.Audit.Action.Delete, Fact.Success, User.GetADUserEmail());
                await _service.Delete(auditLog, task);
            }
            catch (FaultException<ExceptionDetail> ex)
            {
                return StatusCode(505, ex.Message);
            }
            catch (Exception eee)
            {
                return StatusCode(500, eee);
            }

            // "Ok" is returned only when Delete completes. Either catch returns earlier.
            return Json("Ok");
        }

        private ICategoryService _service;
        private IDomainObjectRoleService _serviceMemberShip;
        private GridInfraestructure _GridInfraestructure;

        /// <summary>
        /// Shared across actions and changed in place by SetValues. A value set by one write
        /// remains until the next SetValues call.
        /// </summary>
        private AuditLog auditLog;
        private AzureAdOptions azureAdOptions;
    }
}
