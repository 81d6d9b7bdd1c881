/*
 * Routes an uploaded Excel award file for a tender by its template. A file whose name contains
 * "Conflictos" goes to the quantity-change import. Any other file goes to the product award
 * import, but only after its tender ID matches. Each refusal is raised as an ApplicationException
 * and comes back as a 505 response carrying its message. A second action renders the
 * supplier-offer partial view with the current user's membership data.
 */
using ExcelDataReader;
using Galsavel.Milefen.Core.Domain.Bidding;
using Galsavel.Milefen.Core.Domain.Membership;
using Galsavel.Milefen.Core.Infrastructure;
using Galsavel.Milefen.UI.WebAdmin.Infraestructure;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Newtonsoft.Json;
using System;
using System.Linq;
using System.ServiceModel;
using System.Threading.Tasks;
using WebSite.Models;
using WebSite.Models.Extender;

namespace WebSite.Controllers.Bidding
{
    public partial class BiddingSystemController : BaseController
    {
        [HttpPost]
        public async Task<IActionResult> UploadAwardMassive(IFormFile files, Guid BiddingID)
        {
            try
            {
                // FirstValidateFile yields a flag and a table; the flag gates everything, and the
                // table's column count and first row are read below.
                var valid = generalFunctions.FirstValidateFile(files, 0);
                if (valid.Item1)
                {
                    var FileName = files.FileName;
                    // The template is chosen by file name alone with a case-sensitive match, so a
                    // conflict sheet named without "Conflictos" is treated as an award sheet.
                    var isConflictTemplate = FileName.Contains("Conflictos");
                    if (isConflictTemplate)
                    {
                        // The conflict path checks only for at least seven columns; the tender ID
                        // in the file is not compared here.
                        if (valid.Item2.Columns.Count >= 7)
                        {
                            await ExecuteChangeQuantityMassive(files, BiddingID);
                        }
                        else
                        {
                            throw new ApplicationException("La plantilla no corresponde a la adjudicación del producto");
                        }
                    }
                    else //Adjudicación de productos a los proveedores
                    {
                        // The tender ID comes from the seventh column of the first data row, read
                        // before the fourteen-column check, so a narrower sheet throws from the
                        // indexer; Guid.Parse also throws on text that is not a GUID, and both
                        // reach the catch.
                        var BiddingIDfile = valid.Item2.Rows[0][valid.Item2.Columns[6].ColumnName].ToString();

                        // A file of another tender is refused.
                        if (BiddingID.Equals(Guid.Parse(BiddingIDfile)))
                        {
                            if (valid.Item2.Columns.Count >= 14)
                            {
                                await ExecuteAwardMassive(files, BiddingID);
                            }
                            else
                            {
                                throw new ApplicationException("La plantilla no corresponde a la adjudicación del producto");
                            }
                        }
                        else
                        {
                            throw new ApplicationException("El archivo no corresponde con la licitación actual");
                        }
                    }
                }
                else
                {
                    throw new ApplicationException("El archivo no corresponde con la licitación actual");
                }
                return Ok();
            }
            catch (Exception ex)
            {
                // Every failure, including parse and index errors, returns status 505 with just
                // the exception message.
                return StatusCode(505, ex.Message);
            }
        }

        #region PartialView
        public async Task<IActionResult> ShowPartialSupplierOffer()
        {
            try
            {
                // Membership data is looked up by the user's AD role, keyed on the Login module
                // and the Bidding view.
                var lInformation = await _serviceMemberShip.GetInformation(auditLog, User.GetADUserRole(), Galsavel.Milefen.Core.Data.Modulos.Login, Galsavel.Milefen.Core.Data.Vistas.Bidding, null);
                var ExtendedBiddingViewModel = new BiddingOfferSupplierViewModel();
                ExtendedBiddingViewModel.MemberShip = lInformation;
                return PartialView(ExtendedBiddingViewModel);
            }
            catch (FaultException<ExceptionDetail> fault) { return StatusCode(505, fault.Message); }
            catch (Exception ex) { return StatusCode(500, ex); }
        }
        #endregion
    }
}
