/*
 * Stores a category against a bidding in two ways and renders the start and technical subtab
 * partial views. SaveBiddingCategory keeps a per-user JSON list of bidding categories in one
 * work-data record of entity BiddingCategory. It creates that record on the first save and
 * rewrites it afterwards. SaveBiddingCategory2 instead adds the category through the bidding
 * category service and returns the new identifier. The two view actions load the bidding to expose
 * its lock flag and attach the role-based membership information for their view. They and
 * SaveBiddingCategory2 turn service faults into status 505 with the message and other exceptions
 * into 500.
 */
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Data;
using Galsavel.Milefen.Core.Domain.Bidding;
using Galsavel.Milefen.Core.Domain.Customer;
using Galsavel.Milefen.Core.Domain.IFF;
using Galsavel.Milefen.Core.Domain.Membership;
using Galsavel.Milefen.Core.Infrastructure;
using Galsavel.Milefen.UI.WebAdmin.Infraestructure;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using WebSite.Models;
using WebSite.Models.Extender;
using Core = Galsavel.Milefen.Core;

namespace WebSite.Controllers.Bidding
{
    public partial class BiddingSystemController : BaseController
    {
        /*En este controlador se hacen todos los llamados a vistas parciales y procesamiento de datos de los módulos 
         *de Inicio, Parte Técnica, Acuerdos Comunes y Planos cuando uno de los grupos de Estatus
         *de la licitación (En Construcción, en Revisión y Para autorización)*/
        // Guarda la categoría en los datos de trabajo de la licitación
        public async System.Threading.Tasks.Task<IActionResult> SaveBiddingCategory(BiddingCategoryViewModel model)
        {
            // Starts empty so that a user with no stored work data goes down the create branch
            // below.
            List<BiddingCategory<Guid>> lstBidCat = new List<BiddingCategory<Guid>>();

            // Looks up this user's work data of entity BiddingCategory; this call and the category
            // lookup run outside the try, so their exceptions are not turned into a 500 response
            // by this action.
            GridResult <BiddingWorkData<Guid>> verify = await _BiddingWorkDataService.GetListByOtherValues(auditLog, User.GetADIdentifier(), Guid.Empty, "BiddingCategory");
            Guid identifier = Guid.Empty;

            model.Domain.Bidding = new Core.Domain.Bidding.Bidding<Guid>()
            {
                BiddingID = model.BiddingID
            };

            // The category name is copied into the stored entry so the serialized list carries it
            // without another lookup.
            Category<Guid> cat = await _CategoryService.Get(model.CategoryID);

            model.Domain.Category = new Category<Guid>()
            {
                CategoryID = model.CategoryID,
                CategoryName = cat.CategoryName
            };

            // If several records come back, each iteration overwrites the list and the identifier,
            // so only the last record is used and later updated.
            foreach (var item in verify.Data)
            {
                lstBidCat = JsonConvert.DeserializeObject<List<Core.Domain.Bidding.BiddingCategory<Guid>>>(item.BiddingWorkDataValue);
                identifier = item.BiddingWorkDataID;
            }

            try
            {
                // Takes the create path whenever the list is empty; the new record is built
                // without a BiddingWorkDataID, so the identifier found above is not used on this
                // path.
                if (lstBidCat.Count == 0)
                {
                    lstBidCat.Add(model.Domain);

                    BiddingWorkData<Guid> data = new BiddingWorkData<Guid>()
                    {
                        BiddingWorkDataEntity = "BiddingCategory",
                        BiddingWorkDataUserID = User.GetADIdentifier(),
                        BiddingWorkDataValue = JsonConvert.SerializeObject(lstBidCat)
                    };

                    auditLog.SetValues(auditLog, Core.Audit.Entity.BiddingWorkData, Core.Audit.Action.Add, Core.Audit.Fact.OnBidding, User.GetADUserEmail());
                    await _BiddingWorkDataService.Add(auditLog, data);
                }
                else
                {
                    // Duplicates are judged by CategoryID alone: with categories A and B stored,
                    // posting B returns 505 with the message and nothing is saved.
                    foreach (var validate in lstBidCat)
                    {
                        if (validate.Category.CategoryID == model.CategoryID)
                        {
                            return StatusCode(505, "La categoría ya está agregada");
                        }
                    }

                    // Posting C to a stored list of A and B gives A, B, C, which is serialized
                    // whole and written over the record found earlier through identifier.
                    lstBidCat.Add(model.Domain);

                    BiddingWorkData<Guid> data = new BiddingWorkData<Guid>()
                    {
                        BiddingWorkDataID = identifier,
                        BiddingWorkDataEntity = "BiddingCategory",
                        BiddingWorkDataUserID = User.GetADIdentifier(),
                        BiddingWorkDataValue = JsonConvert.SerializeObject(lstBidCat)
                    };

                    // An empty CategoryID skips the update, and the action still returns the model
                    // as JSON.
                    if (model.CategoryID.ToString() != Guid.Empty.ToString())
                    {
                        auditLog.SetValues(auditLog, Core.Audit.Entity.BiddingWorkData, Core.Audit.Action.Update, Core.Audit.Fact.OnBidding, User.GetADUserEmail());
                        await _BiddingWorkDataService.Update(auditLog, data);
                    }
                }

                return Json(model);
            }
            catch (System.Exception ex)
            {
                return StatusCode(500, ex);
            }
        }

        /* FUNCIONALIDAD:       Guarda una categoria y regresa el IdentificadorUnico asignado       */
        public async System.Threading.Tasks.Task<IActionResult> SaveBiddingCategory2(BiddingCategoryViewModel model)
        {
            // Rejects an empty CategoryID before any service call, with status 505 and a message.
            if (model.CategoryID.ToString() == Guid.Empty.ToString())
            {
                return StatusCode(505, "No ha seleccionado ninguna Categoría");
            }
            model.Domain.Bidding = new Core.Domain.Bidding.Bidding<Guid>()
            {
                BiddingID = model.BiddingID
            };
            // Only the ID is set here; unlike SaveBiddingCategory, no category name is looked up.
            model.Domain.Category = new Category<Guid>()
            {
                CategoryID = model.CategoryID
            };
            try
            {
                auditLog.SetValues(auditLog, Core.Audit.Entity.BiddingCategory, Core.Audit.Action.Add, Core.Audit.Fact.OnBidding, User.GetADUserEmail());
                BiddingCategory<Guid> data = await _BiddingCategoryService.Add(auditLog, model.Domain);

                // Copies the identifier assigned by the service back into the model so the caller
                // receives it in the JSON response.
                model.Domain.BiddingCategoryID = data.BiddingCategoryID;
                        
                return Json(model);
            }
            catch (System.ServiceModel.FaultException<System.ServiceModel.ExceptionDetail> ex)
            {
                return StatusCode(505, ex.Message);
            }
            catch (System.Exception ex)
            {
                 return StatusCode(500, ex);
            }
        }

        // Vista parcial para subtabs de inicio Bidding
        public async System.Threading.Tasks.Task<IActionResult> StartModuleBidding(Guid Id, bool Visible)
        {
            try
            {
                BiddingViewModel model = new BiddingViewModel();
                // The bidding is loaded only to read its status lock; a null bidding or status
                // would throw a NullReferenceException, which the catch turns into a 500 response.
                Core.Domain.Bidding.Bidding<Guid> BiddingInformation = await _serviceBidding.Get(auditLog, Id);
                model.SubTabVisible = Visible;

                // StatusBidding simply mirrors BiddingStatusLock.
                if (BiddingInformation.BiddingStatus.BiddingStatusLock)
                {
                    model.StatusBidding = true;
                }
                else
                {
                    model.StatusBidding = false;
                }

                model.BiddingID = Id;
                // Gives the view a Domain with a Category whose ID is Guid.Empty.
                model.Domain = new BiddingModel()
                {
                    Category = new Core.Domain.IFF.Category<Guid>
                    {
                        CategoryID = Guid.Empty
                    }
                };

                //Get information
                model.MemberShip = await _serviceMemberShip.GetInformation(auditLog, User.GetADUserRole(), Modulos.Game, Vistas.start, null);

                return PartialView(model);

            }
            catch (System.ServiceModel.FaultException<System.ServiceModel.ExceptionDetail> ex)
            {
                return StatusCode(505, ex.Message);
            }
            catch (System.Exception ex)
            {
                return StatusCode(500, ex);
            }
        }

        // Vista parcial para subtabs técnica Bidding
        public async System.Threading.Tasks.Task<IActionResult> TechnicalModuleBidding(Guid Id, bool Visible)
        {
            try
            {
                BiddingViewModel model = new BiddingViewModel();
                // Same lookup as the start action; a null bidding or status also ends in a 500
                // response.
                Core.Domain.Bidding.Bidding<Guid> BiddingInformation = await _serviceBidding.Get(auditLog, Id);

                if (BiddingInformation.BiddingStatus.BiddingStatusLock)
                {
                    model.StatusBidding = true;
                }
                else
                {
                    model.StatusBidding = false;
                }

                // Unlike the start action, this sets Identifier as well as BiddingID, both to the
                // bidding ID, and builds no Domain.
                model.Identifier = Id;

                model.SubTabVisible = Visible;
                model.BiddingID = Id;

                //Get information
                model.MemberShip = await _serviceMemberShip.GetInformation(auditLog, User.GetADUserRole(), Modulos.Game, Vistas.technical, null);

                return PartialView(model);

            }
            catch (System.ServiceModel.FaultException<System.ServiceModel.ExceptionDetail> ex)
            {
                return StatusCode(505, ex.Message);
            }
            catch (System.Exception ex)
            {
                return StatusCode(500, ex);
            }
        }
    }
}
