/*
 * Controller actions for confirming and viewing purchase orders. The partial-view actions look up
 * the current user's membership permissions for a given module and view, then render with them.
 * The confirm endpoints run the same permission lookup and reply with a JSON message saying
 * processing has begun. A private helper builds an XML list of order IDs. Errors come back as
 * status codes, and the POST actions wrap the error text in a message and data JSON object.
 */
using DevExpress.AspNetCore;
using DevExpress.XtraReports.UI;
using ExcelDataReader;
using Kendo.Mvc.Extensions;
using Kendo.Mvc.UI;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using Galsavel.Milefen.Core.Data;
using Galsavel.Milefen.Core.Domain.Company;
using Galsavel.Milefen.Core.Domain.Contract;
using Galsavel.Milefen.Core.Domain.Feature;
using Galsavel.Milefen.Core.Domain.IFF;
using Galsavel.Milefen.Core.Domain.Membership;
using Galsavel.Milefen.Core.Domain.Product;
using Galsavel.Milefen.Core.Domain.PurchaseOrder;
using Galsavel.Milefen.Core.Domain.Supplier;
using Galsavel.Milefen.Core.Domain.Exceptions;
using Galsavel.Milefen.Core.Infrastructure;
using Galsavel.Milefen.UI.WebAdmin.Infraestructure;
using WebSite.Models.Extender;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Security.Claims;
using System.ServiceModel;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.StaticFiles;
using Microsoft.Extensions.FileProviders;
using Microsoft.Extensions.Caching.Distributed;
using Microsoft.Rest;
using System.Xml.Linq;
using System.Net.Http;


namespace WebSite.Controllers.PurchaseOrder
{
    public partial class PurchaseOrderSystemController : BaseController
    {
        /// <summary>
        /// Creates an empty view model, attaches the permission info for the user's AD role on the
        /// purchase order view, and renders the partial view with it.
        /// </summary>
        public async Task<IActionResult> PurchaseOrderCreated()
        {
            try
            {
                PurchaseOrderViewModel model = new PurchaseOrderViewModel();
                var permission = await _serviceMemberShip.GetInformation(auditLog, User.GetADUserRole(), Modulos.PurchaseOrderSystem, Vistas.PurchaseOrder, null);
                model.MemberShip = permission;
                return PartialView(model);
            }
            catch (FaultException<ExceptionDetail> fex)
            {
                // A service fault returns status 505 with only the fault text as the body.
                return StatusCode(505, fex.Message);
            }
            catch (Exception ex)
            {
                // Any other exception returns 500 with the exception object itself as the body,
                // not just its message.
                return StatusCode(500, ex);
            }

        }
        /// <summary>
        /// Queries permission for the caller's role, then replies with the JSON message; the reply
        /// holds only the message field.
        /// </summary>
        [HttpPost]
        public async Task<IActionResult> ConfirmPurchaseOrder([FromBody] PurchaseOrderViewModel model)
        {
          
            try
            {
              

                var permission = await _serviceMemberShip.GetInformation(auditLog, User.GetADUserRole(), Modulos.PurchaseOrderSystem, Vistas.PurchaseOrder, null);



                return Json(new { message = "El procesamiento de su solicitud ha comenzado" });

            }          
            catch (FaultException<ExceptionDetail> fex)
            {
                // Both catch blocks return the same 500 shape, with the message set and data null,
                // so the client can read either failure the same way.
                return StatusCode(500, new { message = fex.Message, data = default(string) });
            }
            catch (Exception ex)
            {
                return StatusCode(500, new { message = ex.Message, data = default(string) });
            }

        }

        /// <summary>
        /// Follows the same permission lookup and JSON reply as ConfirmPurchaseOrder, on the same
        /// module and view.
        /// </summary>
        [HttpPost]
        public async Task<IActionResult> ConfirmMassivePurchaseOrder([FromBody] PurchaseOrderViewModel model)
        {
           
            try
            {
              

                var permission = await _serviceMemberShip.GetInformation(auditLog, User.GetADUserRole(), Modulos.PurchaseOrderSystem, Vistas.PurchaseOrder, null);



                return Json(new { message = "El procesamiento de su solicitud ha comenzado" });

            }
           
            catch (FaultException<ExceptionDetail> fex)
            {
                return StatusCode(500, new { message = fex.Message, data = default(string) });
            }
            catch (Exception ex)
            {
                return StatusCode(500, new { message = ex.Message, data = default(string) });
            }

        }

        /// <summary>
        /// Wraps the orders in one PurchaseOrderList element holding one PurchaseOrder child per
        /// order, each with only a PurchaseOrderID attribute. For example, orders a and b give a
        /// PurchaseOrderList with two children whose PurchaseOrderID values are a and b. Empty
        /// input gives an empty PurchaseOrderList, which is still returned. A null argument throws
        /// at ToArray.
        /// </summary>
        private List<XElement> CreateXMLPurchaseOrder(List<PurchaseOrder<Guid>> List)
        {
            List<XElement> rows = new List<XElement>();
            var lines = List.ToArray();


            int n = lines.Count();

            List<XElement> PurchaseOrderCreateElements = new List<XElement>();

                for (int j = 0; j < n; j++)
                {
                    var item1 = lines.ElementAt(j);
                    var attributesD = new List<XAttribute>
                    {
                        new XAttribute("PurchaseOrderID", item1.PurchaseOrderID),

                    };

                    XElement name2 = new XElement("PurchaseOrder", attributesD);

                    PurchaseOrderCreateElements.Add(name2);
                }

                // The wrapper is built once, after the loop, so the returned list always holds
                // exactly one element whatever n is.
                XElement row = new XElement("PurchaseOrderList", PurchaseOrderCreateElements);
                rows.Add(row);
           
            return rows;
        }
       
        /// <summary>
        /// Unlike PurchaseOrderCreated, this passes the permission object itself to the view as its
        /// model, for the sent-orders view.
        /// </summary>
        public async Task<IActionResult> PurchaseOrderSended()
        {
            try
            {
                var permission = await _serviceMemberShip.GetInformation(auditLog, User.GetADUserRole(), Modulos.PurchaseOrderSystem, Vistas.PurchasesOrdersSended, null);

                return PartialView(permission);
            }
            catch (FaultException<ExceptionDetail> fex)
            {
                return StatusCode(505, fex.Message);
            }
            catch (Exception ex)
            {
                return StatusCode(500, ex);
            }

        }

        /// <summary>
        /// Does no permission lookup; it copies the URI from the request into a new model and
        /// renders it unchanged.
        /// </summary>
        [HttpGet]
        public IActionResult TraceShipping(string URI)
        {
            PurchaseOrderViewModel model = new PurchaseOrderViewModel();
            model.URI = URI;
            return PartialView(model);
        }
      
        /// <summary>
        /// Replies 200 with "Update Success". The catch blocks map an already-exists error, a
        /// service fault or any other exception to 500 with the message and null data.
        /// </summary>
        [HttpPost]
        public async Task<IActionResult> UpdateDetail([FromBody] PurchaseOrderProductDetailViewModel model)
        {
            try
            {               
                    return Ok(new { message = "Update Success" });               
            }            
            catch (ExceptionAlreadyExists fex)
            {
                return StatusCode(500, new { message = fex.Message, data = default(string) });
            }
            catch (FaultException<ExceptionDetail> fex)
            {
                return StatusCode(500, new { message = fex.Message, data = default(string) });
            }
            catch (Exception ex)
            {
                return StatusCode(500, new { message = ex.Message, data = default(string) });
            }
        }
    }
}
