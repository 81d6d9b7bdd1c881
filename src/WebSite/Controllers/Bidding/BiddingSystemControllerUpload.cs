/*
 * Imports Excel uploads for a tender and saves its podium-criteria weights. The product create and
 * edit actions check the file, parse it with GetDataFromFileBidding and hand the rows to the
 * service through private helpers that first set the shared auditLog. The two rehabilitation
 * actions validate the file, read it again with ExcelDataReader and tell bidder and non-bidder
 * templates apart by one cell. They then compare the tender ID, require exactly seven columns and
 * call ExecuteProductRehabilitateMassive with a flag for the template kind. The podium action
 * merges posted weights into the stored JSON list, checks the tie-breakers and the total, and
 * writes the list back.
 */
using ExcelDataReader;
using Galsavel.Milefen.Core.Domain.Bidding;
using Galsavel.Milefen.Core.Infrastructure;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using OfficeOpenXml;
using OfficeOpenXml.Style;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Security.Cryptography;
using System.Threading.Tasks;
using WebSite.Models.Extender;
using Galsavel.Milefen.UI.WebAdmin.Infraestructure;

namespace WebSite.Controllers.Bidding
{
    public partial class BiddingSystemController
    {
        #region Upload

        [HttpPost]
        public async Task<JsonResult> UploadAllyProducts(IFormFile files)
        {
            try
            {
                // An empty or absent file returns Status false without setting
                // Response.StatusCode, so the HTTP status stays 200.
                if (files == null || files.Length == 0)
                {
                    return Json(new
                    {
                        Status = false,
                        Message = "Seleccione un archivo válido por favor " + files?.FileName
                    });
                }

                // The extension test is case-sensitive and has no dot, so "Plan.XLSX" falls to the
                // else branch while any name ending in "xls" passes.
                if (files.FileName.EndsWith("xls") || files.FileName.EndsWith("xlsx"))
                {
                    // The parsed rows go to the service in one call; any exception from parsing or
                    // saving becomes a 500 response with the file name appended.
                    var biddingProducts = await GetDataFromFileBidding(files);

                    // Rows the service refuses end in the catch block with their message.
                    await ExcecuteUploadCreateProducts(biddingProducts, true);

                    return Json(new
                    {
                        Status = true,
                        Message = files.FileName
                    });
                }
                else
                {
                    Response.StatusCode = 505; // Version is not supported
                    return Json(new
                    {
                        Status = false,
                        Message = "Seleccione un archivo de tipo excel porfavor " + files.FileName
                    });
                }
            }
            catch (Exception ex)
            {
                Response.StatusCode = 500; // server error
                return Json(new
                {
                    Status = false,
                    Message = ex.Message + " " + files?.FileName
                });
            }
        }

        [HttpPost]
        public async Task<JsonResult> UploadEditProducts(IFormFile files)
        {
            try
            {
                if (files == null || files.Length == 0)
                {
                    return Json(new
                    {
                        Status = false,
                        Message = "Seleccione un archivo válido por favor " + files?.FileName
                    });
                }

                if (files.FileName.EndsWith("xls") || files.FileName.EndsWith("xlsx"))
                {
                    var biddingProducts = await GetDataFromFileBidding(files);
                    await ExcecuteUploadEditProducts(biddingProducts, false);

                    return Json(new
                    {
                        Status = true,
                        Message = files.FileName
                    });
                }
                else
                {
                    Response.StatusCode = 505; // Version is not supported
                    return Json(new
                    {
                        Status = false,
                        Message = "Seleccione un archivo de tipo excel porfavor " + files.FileName
                    });
                }
            }
            catch (Exception ex)
            {
                Response.StatusCode = 500; // server error
                return Json(new
                {
                    Status = false,
                    Message = ex.Message + " " + files?.FileName
                });
            }
        }

        [HttpPost]
        public async Task<IActionResult> UploadRehabilitateProductMassive(IFormFile files, Guid BiddingID)
        {
            try
            {
                // The file must pass FirstValidateFile before its tender ID, from column seven of
                // the first row, is read.
                var valid = generalFunctions.FirstValidateFile(files, 0);
                if (valid.Item1)
                {
                    var BiddingIDfile = valid.Item2.Rows[0][valid.Item2.Columns[6].ColumnName].ToString();
                    // Spaces are removed and the name lowercased, so "Plantilla .XLSX" passes this
                    // test.
                    if (files.FileName.Replace(" ", "").ToLower().EndsWith(".xlsx"))
                    {
                        DataSet result;
                        // The sheet is read a second time from a fresh stream; the reader is
                        // disposed once the DataSet is built.
                        using (var reader = ExcelReaderFactory.CreateReader(files.OpenReadStream()))
                        {
                            // UseHeaderRow makes the first sheet row the column names, so Rows[7]
                            // below is the eighth row under the header.
                            result = reader.AsDataSet(new ExcelDataSetConfiguration()
                            {
                                ConfigureDataTable = _ => new ExcelDataTableConfiguration()
                                {
                                    UseHeaderRow = true
                                }
                            });
                        }
                        var dt = result.Tables[0];
                        // A value of length 73 in that cell marks the non-bidder template; it is
                        // checked before anything is processed. A sheet with fewer than eight data
                        // rows makes the indexer throw.
                        if (dt.Rows[7][dt.Columns[6].ColumnName].ToString().Length == 73)
                        {
                            throw new ApplicationException("La plantilla corresponde a proveedores que no ofertaron");
                        }
                        // Guid.Parse throws FormatException when the cell is not a GUID, and the
                        // catch turns it into a 505.
                        if (BiddingID.Equals(Guid.Parse(BiddingIDfile)))
                        {
                            // Rehabilitation needs exactly seven columns, where the award import
                            // accepts fourteen or more.
                            if (valid.Item2.Columns.Count == 7)
                            {
                                // The false flag marks the template of suppliers who made an
                                // offer; the non-bidder action passes true.
                                await ExecuteProductRehabilitateMassive(files, BiddingID, false);
                            }
                            else
                            {
                                throw new ApplicationException("La plantilla no corresponde con la de rehabilitación del producto");
                            }
                        }
                        else
                        {
                            throw new ApplicationException("El archivo no corresponde con la licitación actual");
                        }
                    }
                }
                return Ok();
            }
            catch (Exception ex)
            {
                return StatusCode(505, ex.Message);
            }
        }

        [HttpPost]
        public async Task<IActionResult> UploadRehabilitateNotProductMassive(IFormFile filesNot, Guid BiddingID)
        {
            try
            {
                var valid = generalFunctions.FirstValidateFile(filesNot, 0);
                if (valid.Item1)
                {
                    var BiddingIDfile = valid.Item2.Rows[0][valid.Item2.Columns[6].ColumnName].ToString();
                    if (generalFunctions.FirstValidateFile(filesNot, 0).Item1)
                    {
                        if (filesNot.FileName.Replace(" ", "").ToLower().EndsWith(".xlsx"))
                        {
                            DataSet result;
                            using (var reader = ExcelReaderFactory.CreateReader(filesNot.OpenReadStream()))
                            {
                                result = reader.AsDataSet(new ExcelDataSetConfiguration()
                                {
                                    ConfigureDataTable = _ => new ExcelDataTableConfiguration()
                                    {
                                        UseHeaderRow = true
                                    }
                                });
                            }
                            var dt = result.Tables[0];
                            // The check is inverted compared with the bidder endpoint; it also runs
                            // before the rehabilitation.
                            if (dt.Rows[7][dt.Columns[6].ColumnName].ToString().Length != 73)
                            {
                                throw new ApplicationException("La plantilla corresponde a proveedores que si ofertaron");
                            }
                            // With the same tender ID and seven columns, this action differs from
                            // the bidder one only in its length-73 test and its flag.
                            if (BiddingID.Equals(Guid.Parse(BiddingIDfile)))
                            {
                                if (valid.Item2.Columns.Count == 7)
                                {
                                    await ExecuteProductRehabilitateMassive(filesNot, BiddingID, true);
                                }
                                else
                                {
                                    throw new ApplicationException("La plantilla no corresponde con la de rehabilitación del producto");
                                }
                            }
                            else
                            {
                                throw new ApplicationException("El archivo no corresponde con la licitación actual");
                            }
                        }
                    }
                }
                return Ok();
            }
            catch (Exception ex)
            {
                return StatusCode(505, ex.Message);
            }
        }

        [HttpPost]
        public async Task<IActionResult> UploadPodiumCriteriaConfiguration(BiddingPodiumCriteriaViewModel model)
        {
            try
            {
                var listBiddingPodiumCriteria = new List<BiddingPodiumCriteria<Guid>>();

                // Stored criteria are read as work-data records under the entity
                // "BiddingPodiumCriteria", with Guid.Empty as the other key.
                var biddingData = await _BiddingWorkDataService.GetListByOtherValues(auditLog, User.GetADIdentifier(), Guid.Empty, "BiddingPodiumCriteria");
                var biddingDataGuid = Guid.Empty;

                // Each record replaces the list, so the last one wins; with no records the list
                // stays empty, the total stays 0 and the request ends with the sum-must-be-100
                // error.
                foreach (var data in biddingData.Data)
                {
                    listBiddingPodiumCriteria = JsonConvert.DeserializeObject<List<BiddingPodiumCriteria<Guid>>>(data.BiddingWorkDataValue);
                    biddingDataGuid = data.BiddingWorkDataID;
                }

                decimal percentageAcum;
                percentageAcum = 0;

                // Only criteria already stored are updated; a posted criterion whose ID is not
                // stored is ignored and its weight is not counted.
                foreach (var podiumCriteria in listBiddingPodiumCriteria)
                {
                    foreach (var w in model.ListBiddingPodiumCriteria)
                    {
                        var id = w.PodiumCriteria.PodiumCriteriaID;

                        // A posted ID that appears twice is applied twice: its later values stay,
                        // and both weights are added to the total.
                        if (id.Equals(podiumCriteria.PodiumCriteria.PodiumCriteriaID))
                        {
                            podiumCriteria.BiddingPodiumCriteriaWeight = w.BiddingPodiumCriteriaWeight;
                            podiumCriteria.BiddingPodiumCriteriaFirstUnequal = w.BiddingPodiumCriteriaFirstUnequal;
                            podiumCriteria.BiddingPodiumCriteriaSecondUnequal = w.BiddingPodiumCriteriaSecondUnequal;

                            // A criterion marked as both first and second tie-breaker is refused
                            // at once, before anything is saved.
                            if (podiumCriteria.BiddingPodiumCriteriaFirstUnequal.Equals(true))
                            {
                                if (podiumCriteria.BiddingPodiumCriteriaSecondUnequal.Equals(true))
                                {
                                    return StatusCode(505, "Un criterio solo puede ser un factor de desempate");
                                }
                            }

                            percentageAcum = percentageAcum + w.BiddingPodiumCriteriaWeight;
                        }
                    }
                }

                // The counts run over the whole merged list, so a stored flag not overwritten by
                // the post still counts.
                if (listBiddingPodiumCriteria.Where(pc => pc.BiddingPodiumCriteriaFirstUnequal).Count() > 1)
                {
                    return StatusCode(505, "Solo debe existir un 1° Factor de desempate");
                }

                if (listBiddingPodiumCriteria.Where(pc => pc.BiddingPodiumCriteriaSecondUnequal).Count() > 1)
                {
                    return StatusCode(505, "Solo debe existir un 2° Factor de desempate");
                }

                // Weights must sum exactly to 100 as decimals: 40, 35 and 25 pass, but three
                // weights of 33.33 total 99.99 and are refused.
                if (percentageAcum != 100)
                {
                    return StatusCode(505, "La suma de los pesos del criterio debe ser 100");
                }

                // The update reuses the ID of the last record loaded and stores the full list,
                // including criteria the post did not touch.
                var biddingDataUpdate = new BiddingWorkData<Guid>()
                {
                    BiddingWorkDataID = biddingDataGuid,
                    BiddingWorkDataEntity = "BiddingPodiumCriteria",
                    BiddingWorkDataUserID = User.GetADIdentifier(),
                    BiddingWorkDataValue = JsonConvert.SerializeObject(listBiddingPodiumCriteria)
                };

                // auditLog is a shared field, so its values are set just before each service call
                // that reads it.
                auditLog.SetValues(auditLog, Galsavel.Milefen.Core.Audit.Entity.BiddingWorkData, Galsavel.Milefen.Core.Audit.Action.UPDATE, Galsavel.Milefen.Core.Audit.Fact.SuccessSave, User.GetADUserEmail());
                await _BiddingWorkDataService.Update(auditLog, biddingDataUpdate);

                // The posted model is echoed back, not the merged list that was saved.
                return Json(model);
            }
            catch (Exception ex)
            {
                return StatusCode(505, ex.Message);
            }
        }

        #endregion

        #region Service Method Definition

        /// <summary>
        /// Sets the audit entry to a BiddingProduct UPDATE with SuccessSave, then sends the whole
        /// list to the create service.
        /// </summary>
        private async Task ExcecuteUploadCreateProducts(List<BiddingProduct<Guid>> biddingProducts, bool ethermal)
        {
            auditLog.SetValues(auditLog, Galsavel.Milefen.Core.Audit.Entity.BiddingProduct, Galsavel.Milefen.Core.Audit.Action.UPDATE, Galsavel.Milefen.Core.Audit.Fact.SuccessSave, User.GetADUserEmail());
            await _service.UploadCreateProducts(auditLog, biddingProducts);
        }

        /// <summary>
        /// Uses the same audit values as the create helper but calls the edit service.
        /// </summary>
        private async Task ExcecuteUploadEditProducts(List<BiddingProduct<Guid>> iBiddingProducts, bool ethermal)
        {
            auditLog.SetValues(auditLog, Galsavel.Milefen.Core.Audit.Entity.BiddingProduct, Galsavel.Milefen.Core.Audit.Action.UPDATE, Galsavel.Milefen.Core.Audit.Fact.SuccessSave, User.GetADUserEmail());
            await _service.UploadEditProducts(auditLog, iBiddingProducts);
        }

        #endregion
    }
}
