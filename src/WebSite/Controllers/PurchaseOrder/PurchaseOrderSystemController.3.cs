using DevExpress.AspNetCore;
using DevExpress.XtraCharts;
using DevExpress.XtraCharts.Web;
using DevExpress.XtraPivotGrid.Web;
using DevExpress.XtraPrinting;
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
using Galsavel.Milefen.Core.Domain.Equipment;
using Galsavel.Milefen.Core.Domain.Feature;
using Galsavel.Milefen.Core.Domain.IFF;
using Galsavel.Milefen.Core.Domain.InitialPayments;
using Galsavel.Milefen.Core.Domain.Location;
using Galsavel.Milefen.Core.Domain.LogisticOperator;
using Galsavel.Milefen.Core.Domain.Membership;
using Galsavel.Milefen.Core.Domain.Product;
using Galsavel.Milefen.Core.Domain.PurchaseOrder;
using Galsavel.Milefen.Core.Domain.Supplier;
using Galsavel.Milefen.Core.Domain.Users;
using Galsavel.Milefen.Core.Domain.Exceptions;
using Galsavel.Milefen.Core.Domain.Inventory;
using Galsavel.Milefen.Core.Infrastructure;
using Galsavel.Milefen.Services.Infrastructure.GenerateReport;
using Galsavel.Milefen.UI.Services.Devextreme.Data;
using Galsavel.Milefen.UI.WebAdmin.Infraestructure;
using WebSite.Models.Extender;
using Galsavel.Milefen.UI.Services.Export;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Dynamic;
using System.Security.Claims;
using System.ServiceModel;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Internal;
using Microsoft.AspNetCore.StaticFiles;
using Microsoft.Azure.Documents;
using Microsoft.Extensions.FileProviders;
using Galsavel.Milefen.Core.Domain.Base;
using Galsavel.Milefen.Core.Domain.Mail;
using Microsoft.Extensions.Caching.Distributed;
using Microsoft.Rest;
using System.Xml.Linq;
using System.Net.Http;
using Galsavel.Milefen.Core.Domain.FacilityZone;
using Galsavel.Milefen.Core.Domain.PurchaseOrder.SupplierPayroll;


namespace WebSite.Controllers.PurchaseOrder
{
    public partial class PurchaseOrderSystemController : BaseController
    {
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
                return StatusCode(505, fex.Message);
            }
            catch (Exception ex)
            {
                return StatusCode(500, ex);
            }

        }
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
                return StatusCode(500, new { message = fex.Message, data = default(string) });
            }
            catch (Exception ex)
            {
                return StatusCode(500, new { message = ex.Message, data = default(string) });
            }

        }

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

                XElement row = new XElement("PurchaseOrderList", PurchaseOrderCreateElements);
                rows.Add(row);
           
            return rows;
        }
       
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

        [HttpPost]
        public async Task<IActionResult> ReadProductsPurchaseSend([DataSourceRequest] DataSourceRequest request, Guid PurchaseOrderID)
        {
            try
            {
                var uri = HttpContext.Request.Scheme + "://" + HttpContext.Request.Host + "/api/GetPurchaseProductsSend?id=" + PurchaseOrderID;

                var resultxml = _reportandInvoicesTools.CallAPIGetExternal(uri + "&format=xml");

                var createPODoc = XDocument.Parse(resultxml);

                var purchasesRead = createPODoc.Descendants("get_purchase_products_sends")
                    .Select(od => new master_SupplierPayrollGetPurchasesOrdersReads(
                        ((string)od.Element("AllowPayrollManagement")) == "False",
                        ((string)od.Element("Attachment")),
                        ((string)od.Element("ProductCode")),
                        ((string)od.Element("ProductName")),
                        double.Parse((string)od.Element("ProductQuantity") ?? "0"),
                        ((string)od.Element("Warehouse"))

                    )).ToList();

                DataSourceResult result1 = purchasesRead.ToDataSourceResultFilter(request);

                return Ok(result1);
            }
            catch (Exception ex)
            {
                return StatusCode(500, new { message = ex.Message, data = default(string) });
            }

        }

        [HttpGet]
        public IActionResult TraceShipping(string URI)
        {
            PurchaseOrderViewModel model = new PurchaseOrderViewModel();
            model.URI = URI;
            return PartialView(model);
        }
      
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
