/*
 * Serves the admin pages and JSON endpoints for podium criteria templates and for the criteria
 * rows attached to each template, passing the work to three injected services. Each page action
 * asks the membership service for the role entries that match the signed-in user's role, a module
 * and a view key. It puts them, with identifiers, in a view model for a full or partial view. Save
 * actions choose create or update by whether the posted ID is Guid.Empty, and each write first
 * passes the entity, action and user email to the shared AuditLog. The parent grid takes rows as
 * the service returns them, while the child grid is filtered in memory.
 */
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Data;
using Galsavel.Milefen.Core.Domain.IFF;
using Galsavel.Milefen.Core.Domain.Membership;
using Galsavel.Milefen.Core.Infrastructure;
using Galsavel.Milefen.UI.Services.Contracts;
using Galsavel.Milefen.UI.WebAdmin.Infraestructure;
using Kendo.Mvc.Extensions;
using Kendo.Mvc.UI;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Options;
using System;
using System.Collections.Generic;
using WebSite.Models.Extender;
using Action = Galsavel.Milefen.Core.Audit.Action;
namespace WebSite.Controllers.PodiumCriteriaTemplate
{
    /// <summary>
    /// Service faults caught by the actions become status 505 with the fault message, and other
    /// exceptions become status 500 with the exception object. GetListPodiumCriteriaTemplate,
    /// GetTemplatePodiumCriteriaTemplate, DeleteTemplatePodiumCriteriaTemplate and
    /// GetListTemplatePodiumCriteriaTemplate have no handler, so their exceptions escape the
    /// action.
    /// </summary>
    public class PodiumCriteriaTemplateController : BaseController
    {
        #region Members
        /// <summary>
        /// Handles the parent templates: get, add, update, delete and the grid list.
        /// </summary>
        IPodiumCriteriaTemplateService _service;
        /// <summary>
        /// Gives every page action its role entries, chosen by user role, module and view key.
        /// </summary>
        IDomainObjectRoleService _serviceMemberShip;
        /// <summary>
        /// Handles the child rows of a template, including the list of rows under one parent ID.
        /// </summary>
        ITemplatePodiumCriteriaTemplateService _serviceTemplatePodiumCriteriaTemplate;
        /// <summary>
        /// Built once per controller and used only by GetListPodiumCriteriaTemplate to turn a Kendo
        /// request into service options.
        /// </summary>
        GridInfraestructure _GridInfraestructure;
        /// <summary>
        /// One AuditLog per controller instance, reused by every write action. The CompanyID and
        /// App set in the constructor stay, while SetValues is given the entity, action, fact and
        /// user before each service call.
        /// </summary>
        Galsavel.Milefen.Core.Audit.AuditLog auditLog;
        AzureAdOptions azureAdOptions;
        #endregion
        #region Constructors and Destructors
        public PodiumCriteriaTemplateController(IPodiumCriteriaTemplateService service, IDomainObjectRoleService serviceMemberShip, ITemplatePodiumCriteriaTemplateService serviceTemplatePodiumCriteriaTemplate, IOptions<AzureAdOptions> _AzureAdOptions)
        {
            _service = service;
            _serviceMemberShip = serviceMemberShip;
            _serviceTemplatePodiumCriteriaTemplate = serviceTemplatePodiumCriteriaTemplate;
            _GridInfraestructure = new GridInfraestructure();
            azureAdOptions = _AzureAdOptions.Value;
            // Guid.Parse throws if the configured CompanyID is not a GUID, so a bad setting fails
            // while the controller is built, outside any action's try block.
            auditLog = new AuditLog()
            {
                CompanyID = Guid.Parse(azureAdOptions.CompanyID),
                App = Galsavel.Milefen.Core.Audit.App.MVC
            };
        }
        #endregion
        #region Pages
        #region PodiumCriteriaTemplate
        [HttpPost]
        public async System.Threading.Tasks.Task<IActionResult> PodiumCriteriaTemplatePost([FromBody]PodiumCriteriaTemplateViewModel model)
        {
            try
            {
                if (ModelState.IsValid)
                {
                    // Guid.Empty marks a template that was never saved, so it takes the create
                    // path; any other ID updates that template.
                    if (model.Domain.PodiumCriteriaTemplateID == Guid.Empty)
                    {
                        auditLog.SetValues(this.auditLog, Entity.PodiumCriteriaTemplate, Action.Create, Fact.Transaction, User.GetADUserEmail());
                        // The cast turns the posted form model into the core domain type the
                        // service expects; a model that cannot be cast ends in the 500 handler.
                        var result = await _service.Add(auditLog, (Galsavel.Milefen.Core.Domain.IFF.PodiumCriteriaTemplate<Guid>)model.Domain);
                        // The generated ID is written into both Domain and Identifier, so if the
                        // client posts this returned model again, it takes the update path instead
                        // of creating a duplicate.
                        model.Domain.PodiumCriteriaTemplateID = result.PodiumCriteriaTemplateID;
                        model.Identifier = result.PodiumCriteriaTemplateID;

                    }
                    else
                    {
                        auditLog.SetValues(this.auditLog, Entity.PodiumCriteriaTemplate, Action.Update, Fact.Transaction, User.GetADUserEmail());
                        await _service.Update(auditLog, (Galsavel.Milefen.Core.Domain.IFF.PodiumCriteriaTemplate<Guid>)model.Domain);
                    }
                    return Json(model);
                }
                else
                {
                    // Failed model binding or validation returns 400 with the ModelState errors,
                    // and nothing is saved.
                    return BadRequest(ModelState);
                }
            }
            catch (System.ServiceModel.FaultException<System.ServiceModel.ExceptionDetail> fx)
            {
                return StatusCode(505, fx.Message);
            }
            catch (Exception ex)
            {
                return StatusCode(500, ex);
            }
        }

        [HttpGet]
        public async System.Threading.Tasks.Task<IActionResult> ViewPodiumCriteriaTemplate(Guid Id)
        {
            try
            {
                // The view key PodiumCriteriaTemplateGrid picks which role entries come back;
                // Index below differs only in using MainTabs.
                GridResult<DomainObjectRole<Guid>> gridResult = await _serviceMemberShip.GetInformation(auditLog, User.GetADUserRole(), Modulos.PodiumCriteriaTemplate, Vistas.PodiumCriteriaTemplateGrid);

                PodiumCriteriaTemplateViewModel modelPodiumCriteriaTemplate = new PodiumCriteriaTemplateViewModel();
                modelPodiumCriteriaTemplate.Identifier = Id;
                modelPodiumCriteriaTemplate.MemberShip = gridResult;

                return View(modelPodiumCriteriaTemplate);
            }
            catch (System.ServiceModel.FaultException<System.ServiceModel.ExceptionDetail> fx)
            {
                return StatusCode(505, fx.Message);
            }
            catch (Exception ex)
            {
                return StatusCode(500, ex);
            }
        }

        [HttpGet]
        public async System.Threading.Tasks.Task<IActionResult> Index(Guid Id)
        {
            try
            {
                GridResult<DomainObjectRole<Guid>> gridResult = await _serviceMemberShip.GetInformation(auditLog, User.GetADUserRole(), Modulos.PodiumCriteriaTemplate, Vistas.MainTabs);

                PodiumCriteriaTemplateViewModel modelPodiumCriteriaTemplate = new PodiumCriteriaTemplateViewModel();
                modelPodiumCriteriaTemplate.Identifier = Id;
                modelPodiumCriteriaTemplate.MemberShip = gridResult;

                return View(modelPodiumCriteriaTemplate);
            }
            catch (System.ServiceModel.FaultException<System.ServiceModel.ExceptionDetail> fx)
            {
                return StatusCode(505, fx.Message);
            }
            catch (Exception ex)
            {
                return StatusCode(500, ex);
            }
        }

        /// <summary>
        /// Both values come from path segments, e.g.
        /// /PodiumCriteriaTemplate/PodiumCriteriaTemplateRegister/{guid}/true.
        /// </summary>
        [HttpGet("[controller]/[action]/{Id}/{Visible}")]
        public async System.Threading.Tasks.Task<IActionResult> PodiumCriteriaTemplateRegister(Guid Id, Boolean Visible)
        {
            try
            {
                PodiumCriteriaTemplateViewModel modelPodiumCriteriaTemplateModel = new PodiumCriteriaTemplateViewModel();
                modelPodiumCriteriaTemplateModel.Identifier = Id;
                // The template is loaded by Id before the form is built; an ID that does not
                // exist yields an empty template so the form opens blank.
                var result = await _service.Get(Id);
                Galsavel.Milefen.Core.Domain.IFF.PodiumCriteriaTemplate<Guid> domain = result ?? new Galsavel.Milefen.Core.Domain.IFF.PodiumCriteriaTemplate<Guid>();
                GridResult<DomainObjectRole<Guid>> gridResult = await _serviceMemberShip.GetInformation(auditLog, User.GetADUserRole(), Modulos.PodiumCriteriaTemplate, Vistas.PodiumCriteriaTemplateFormRegisterView);
                modelPodiumCriteriaTemplateModel.MemberShip = gridResult;
                // Visible is passed through unchanged as SubTabVisible for the partial view.
                modelPodiumCriteriaTemplateModel.SubTabVisible = Visible;
                // Only the ID and name of the loaded template reach the form model; no other field
                // is copied.
                modelPodiumCriteriaTemplateModel.Domain = new WebSite.Models.Extender.PodiumCriteriaTemplateModel
                {
                    PodiumCriteriaTemplateID = domain.PodiumCriteriaTemplateID,
                    PodiumCriteriaTemplateName = domain.PodiumCriteriaTemplateName
                };
                return PartialView(modelPodiumCriteriaTemplateModel);
            }
            catch (System.ServiceModel.FaultException<System.ServiceModel.ExceptionDetail> fx)
            {
                return StatusCode(505, fx.Message);
            }
            catch (Exception ex)
            {
                return StatusCode(500, ex);
            }
        }

        #endregion
        #region Grids
        #region PodiumCriteriaTemplate
        [HttpPost]
        public async System.Threading.Tasks.Task<IActionResult> GetListPodiumCriteriaTemplate([DataSourceRequest]DataSourceRequest request)
        {
            // Names the source columns given with the Kendo request to CreateOptionsFromRequest;
            // only PodiumCriteriaTemplateName is listed.
            List<string> sourceColumns = new List<string>();
            sourceColumns.Add("PodiumCriteriaTemplateName");
            var options = _GridInfraestructure.CreateOptionsFromRequest(request, sourceColumns);
            // Data and Total are passed on exactly as the service returns them; no in-memory
            // ToDataSourceResult runs here, unlike GetListTemplatePodiumCriteriaTemplate.
            GridResult<Galsavel.Milefen.Core.Domain.IFF.PodiumCriteriaTemplate<Guid>> gridResult = await _service.GetList(options);
            DataSourceResult dataSourceResult = new DataSourceResult
            {
                Data = gridResult.Data,
                Total = gridResult.Total
            };
            return Json(dataSourceResult);
        }

        [HttpPost]
        public async System.Threading.Tasks.Task<IActionResult> Delete(Guid Id)
        {
            try
            {
                // Only the ID is filled in, so the service receives no other template fields for
                // the delete.
                Galsavel.Milefen.Core.Domain.IFF.PodiumCriteriaTemplate<Guid> modelPodiumCriteriaTemplate = new Galsavel.Milefen.Core.Domain.IFF.PodiumCriteriaTemplate<Guid>()
                {
                    PodiumCriteriaTemplateID = Id
                };
                {
                    auditLog.SetValues(auditLog, Entity.PodiumCriteriaTemplate, Action.Delete, Fact.Transaction, User.GetADUserEmail());
                    await _service.Delete(auditLog, modelPodiumCriteriaTemplate);
                }
                // Replies with the JSON string "Ok" once the service delete returns.
                return Json("Ok");
            }
            catch (System.ServiceModel.FaultException<System.ServiceModel.ExceptionDetail> fx)
            {
                return StatusCode(505, fx.Message);
            }
            catch (Exception ex)
            {
                return StatusCode(500, ex);
            }
        }

        #endregion
        #region TemplatePodiumCriteriaTemplate
        [HttpGet]
        public async System.Threading.Tasks.Task<IActionResult> GetTemplatePodiumCriteriaTemplate(Guid Id)
        {
            // Returns only the Data list of child rows for the parent template Id, with no Total.
            GridResult<Galsavel.Milefen.Core.Domain.IFF.TemplatePodiumCriteriaTemplate<Guid>> result = await _serviceTemplatePodiumCriteriaTemplate.GetListParent(Id);
            return Json(result.Data);
        }

        /// <summary>
        /// Opens an empty form for a new child row. Only the parent template reference is preset
        /// from Id, and TemplatePodiumCriteriaTemplateID is not set here.
        /// </summary>
        public async System.Threading.Tasks.Task<IActionResult> TemplatePodiumCriteriaTemplate(Guid Id)
        {
            try
            {
                GridResult<DomainObjectRole<Guid>> gridResult = await _serviceMemberShip.GetInformation(auditLog, User.GetADUserRole(), Modulos.PodiumCriteriaTemplate, Vistas.TemplatePodiumCriteriaTemplateFormRegisterView);

                TemplatePodiumCriteriaTemplateViewModel modelTemplatePodiumCriteriaTemplateModel = new TemplatePodiumCriteriaTemplateViewModel();
                modelTemplatePodiumCriteriaTemplateModel.MemberShip = gridResult;
                modelTemplatePodiumCriteriaTemplateModel.Domain = new WebSite.Models.Extender.TemplatePodiumCriteriaTemplateModel
                {
                    PodiumCriteriaTemplate = new Galsavel.Milefen.Core.Domain.IFF.PodiumCriteriaTemplate<Guid>() { PodiumCriteriaTemplateID = Id }
                };

                return PartialView(modelTemplatePodiumCriteriaTemplateModel);
            }
            catch (System.ServiceModel.FaultException<System.ServiceModel.ExceptionDetail> fx)
            {
                return StatusCode(505, fx.Message);
            }
            catch (Exception ex)
            {
                return StatusCode(500, ex);
            }
        }

        /// <summary>
        /// Route shape is /PodiumCriteriaTemplate/TemplatePodiumCriteriaTemplate/{parent id}/{row
        /// id}. Id is the parent template, and IdTemplatePodiumCriteriaTemplate is the child row to
        /// edit.
        /// </summary>
        [HttpGet("[controller]/[action]/{Id}/{IdTemplatePodiumCriteriaTemplate}")]
        public async System.Threading.Tasks.Task<IActionResult> TemplatePodiumCriteriaTemplate(Guid Id, Guid IdTemplatePodiumCriteriaTemplate)
        {
            try
            {
                var result = await _serviceTemplatePodiumCriteriaTemplate.Get(IdTemplatePodiumCriteriaTemplate);
                // No null fallback is applied as in PodiumCriteriaTemplateRegister. If Get returns
                // null, reading domain's fields below throws and the catch answers 500.
                Galsavel.Milefen.Core.Domain.IFF.TemplatePodiumCriteriaTemplate<Guid> domain = result;
                TemplatePodiumCriteriaTemplateViewModel modelTemplatePodiumCriteriaTemplateModel = new TemplatePodiumCriteriaTemplateViewModel();
                GridResult<DomainObjectRole<Guid>> gridResult = await _serviceMemberShip.GetInformation(auditLog, User.GetADUserRole(), Modulos.PodiumCriteriaTemplate, Vistas.TemplatePodiumCriteriaTemplateFormRegisterView);
                modelTemplatePodiumCriteriaTemplateModel.MemberShip = gridResult;
                modelTemplatePodiumCriteriaTemplateModel.Domain = new WebSite.Models.Extender.TemplatePodiumCriteriaTemplateModel
                {
                    TemplatePodiumCriteriaTemplateID = domain.TemplatePodiumCriteriaTemplateID,
                    PodiumCriteriaTemplate = new Galsavel.Milefen.Core.Domain.IFF.PodiumCriteriaTemplate<Guid>() { PodiumCriteriaTemplateID = Id },
                    PodiumCriteria = domain.PodiumCriteria,
                    TemplatePodiumCriteriaTemplateWeight = domain.TemplatePodiumCriteriaTemplateWeight,
                    TemplatePodiumCriteriaTemplateFirstUnequal = domain.TemplatePodiumCriteriaTemplateFirstUnequal,
                    TemplatePodiumCriteriaTemplateSecondUnequal = domain.TemplatePodiumCriteriaTemplateSecondUnequal
                };
                return PartialView(modelTemplatePodiumCriteriaTemplateModel);
            }
            catch (System.ServiceModel.FaultException<System.ServiceModel.ExceptionDetail> fx)
            {
                return StatusCode(505, fx.Message);
            }
            catch (Exception ex)
            {
                return StatusCode(500, ex);
            }
        }

        [HttpGet("[controller]/[action]/{Id}/{Visible}")]
        public async System.Threading.Tasks.Task<IActionResult> IndexTemplatePodiumCriteriaTemplate(Guid Id, Boolean Visible)
        {
            try
            {
                // Identifier and PodiumCriteriaTemplateID both carry the parent template ID.
                TemplatePodiumCriteriaTemplateViewModel modelTemplatePodiumCriteriaTemplate = new TemplatePodiumCriteriaTemplateViewModel();
                modelTemplatePodiumCriteriaTemplate.Identifier = Id;
                modelTemplatePodiumCriteriaTemplate.PodiumCriteriaTemplateID = Id;
                modelTemplatePodiumCriteriaTemplate.SubTabVisible = Visible;
                // The view key IndexTemplatePodiumCriteriaTemplate picks the role entries for this
                // partial.
                GridResult<DomainObjectRole<Guid>> gridResult = await _serviceMemberShip.GetInformation(auditLog, User.GetADUserRole(), Modulos.PodiumCriteriaTemplate, Vistas.IndexTemplatePodiumCriteriaTemplate);
                modelTemplatePodiumCriteriaTemplate.MemberShip = gridResult;
                return PartialView(modelTemplatePodiumCriteriaTemplate);
            }
            catch (System.ServiceModel.FaultException<System.ServiceModel.ExceptionDetail> fx)
            {
                return StatusCode(505, fx.Message);
            }
            catch (Exception ex)
            {
                return StatusCode(500, ex);
            }
        }

        [HttpPost]
        public async System.Threading.Tasks.Task<IActionResult> TemplatePodiumCriteriaTemplate([FromBody]TemplatePodiumCriteriaTemplateViewModel model)
        {
            // These lines run before the try. The nested parent and criterion objects from the
            // body are replaced by stubs that hold only the top-level PodiumCriteriaTemplateID and
            // PodiumCriteriaID, so those two view-model fields decide the links. A body without
            // Domain throws here and is not mapped to 505 or 500.
            model.Domain.PodiumCriteriaTemplate = new Galsavel.Milefen.Core.Domain.IFF.PodiumCriteriaTemplate<Guid>() { PodiumCriteriaTemplateID = model.PodiumCriteriaTemplateID };
            model.Domain.PodiumCriteria = new Galsavel.Milefen.Core.Domain.IFF.PodiumCriteria<Guid>() { PodiumCriteriaID = model.PodiumCriteriaID };
            try
            {
                if (ModelState.IsValid)
                {
                    // A criterion may not be both the first and second tiebreak option. For
                    // example, First=true with Second=true returns 505 with the Spanish message
                    // before anything is saved, while First=true with Second=false, or First=false
                    // with any Second, goes on.
                    Boolean FirstUnequal = model.Domain.TemplatePodiumCriteriaTemplateFirstUnequal;
                    if (FirstUnequal.Equals(true))
                    {
                        Boolean SecondUnequal = model.Domain.TemplatePodiumCriteriaTemplateSecondUnequal;
                        if (SecondUnequal.Equals(true))
                        {
                            return StatusCode(505, "Un criterio no puede ser 1 y 2 opción de desempate");
                        }
                    }
                    // Guid.Empty means create; unlike the parent save, only Domain receives the
                    // new ID, and Identifier is left as posted.
                    if (model.Domain.TemplatePodiumCriteriaTemplateID == Guid.Empty)
                    {
                        {
                            auditLog.SetValues(auditLog, Entity.TemplatePodiumCriteriaTemplate, Action.Create, Fact.Transaction, User.GetADUserEmail());
                            var result = await _serviceTemplatePodiumCriteriaTemplate.Add(auditLog, (Galsavel.Milefen.Core.Domain.IFF.TemplatePodiumCriteriaTemplate<Guid>)model.Domain);
                            model.Domain.TemplatePodiumCriteriaTemplateID = result.TemplatePodiumCriteriaTemplateID;
                        }
                    }
                    else
                    {
                        {
                            // The update uses the same cast as the create, so the ID posted in
                            // Domain chooses the row to change.
                            auditLog.SetValues(auditLog, Entity.TemplatePodiumCriteriaTemplate, Action.Update, Fact.Transaction, User.GetADUserEmail());
                            await _serviceTemplatePodiumCriteriaTemplate.Update(auditLog, (Galsavel.Milefen.Core.Domain.IFF.TemplatePodiumCriteriaTemplate<Guid>)model.Domain);
                        }
                    }
                    // The reply echoes the model with the replaced parent and criterion stubs, not
                    // the objects originally sent.
                    return Json(model);
                }
                else
                {
                    return BadRequest(ModelState);
                }
            }
            catch (System.ServiceModel.FaultException<System.ServiceModel.ExceptionDetail> fx)
            {
                return StatusCode(505, fx.Message);
            }
            catch (Exception ex)
            {
                // Here any exception other than a service fault is returned with status 500, like
                // the other actions.
                return StatusCode(500, ex);
            }
        }

        [HttpPost]
        public async System.Threading.Tasks.Task<IActionResult> DeleteTemplatePodiumCriteriaTemplate(Guid ID)
        {
            // Builds a stub that holds only the row ID, logs the delete and calls the service.
            Galsavel.Milefen.Core.Domain.IFF.TemplatePodiumCriteriaTemplate<Guid> modelTemplatePodiumCriteriaTemplate = new Galsavel.Milefen.Core.Domain.IFF.TemplatePodiumCriteriaTemplate<Guid>()
            {
                TemplatePodiumCriteriaTemplateID = ID
            };
            auditLog.SetValues(auditLog, Entity.TemplatePodiumCriteriaTemplate, Action.Delete, Fact.Transaction, User.GetADUserEmail());
            await _serviceTemplatePodiumCriteriaTemplate.Delete(auditLog, modelTemplatePodiumCriteriaTemplate);
            // Replies "OK" in upper case, while Delete for the parent replies "Ok", so a client
            // that compares the text must accept both.
            return Json("OK");
        }

        public async System.Threading.Tasks.Task<IActionResult> TemplatePodiumCriteriaTemplateGrid(Guid Id)
        {
            try
            {
                // The view key TemplatePodiumCriteriaTemplateGrid picks the role entries for the
                // child grid partial.
                GridResult<DomainObjectRole<Guid>> gridResult = await _serviceMemberShip.GetInformation(auditLog, User.GetADUserRole(), Modulos.PodiumCriteriaTemplate, Vistas.TemplatePodiumCriteriaTemplateGrid);
                TemplatePodiumCriteriaTemplateViewModel modelPodiumCriteriaTemplate = new TemplatePodiumCriteriaTemplateViewModel();
                // As in IndexTemplatePodiumCriteriaTemplate, both identifiers hold the parent
                // template ID.
                modelPodiumCriteriaTemplate.Identifier = Id;
                modelPodiumCriteriaTemplate.PodiumCriteriaTemplateID = Id;
                modelPodiumCriteriaTemplate.MemberShip = gridResult;
                return PartialView(modelPodiumCriteriaTemplate);
            }
            catch (System.ServiceModel.FaultException<System.ServiceModel.ExceptionDetail> fx)
            {
                return StatusCode(505, fx.Message);
            }
            catch (Exception ex)
            {
                return StatusCode(500, ex);
            }
        }

        [HttpPost]
        public async System.Threading.Tasks.Task<IActionResult> GetListTemplatePodiumCriteriaTemplate([DataSourceRequest]DataSourceRequest request, string itemId)
        {
            // itemId arrives as a string from the grid request; Guid.Parse throws on null or on a
            // value that is not a GUID.
            Guid ID = Guid.Parse(itemId);
            GridResult<Galsavel.Milefen.Core.Domain.IFF.TemplatePodiumCriteriaTemplate<Guid>> gridResult = await _serviceTemplatePodiumCriteriaTemplate.GetListParent(ID);
            // Fetches every child row of the parent, then ToDataSourceResult applies the grid's
            // paging, sorting and filtering in memory and computes Total from the full list.
            return Json(gridResult.Data.ToDataSourceResult(request));
        }
        #endregion
        #endregion
        #endregion
    }
}
