/*
 * Prepares the data a page needs to embed one Power BI report: its id, embed URL and a view-only
 * embed token. It relies on the shared PowerBISingleton for authentication, the cached report list
 * and the workspace id. Every failure is reported by returning false and leaving a message in that
 * shared object's ErrorMessage.
 */
using Galsavel.Milefen.Core.Data;
using Microsoft.PowerBI.Api.V2;
using Microsoft.PowerBI.Api.V2.Models;
using Microsoft.Rest;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace Galsavel.Milefen.UI.WebAdmin.Infraestructure
{
    public class PowerBIEmbed
    {
        /// <summary>
        ///     Reporte seleccionado
        /// </summary>
        public string ReportId { get; set; }
        /// <summary>
        ///     URL del embebido del reporte
        /// </summary>
        public string EmbedUrl { get; set; }
        /// <summary>
        ///     Token para acceder al reporte
        /// </summary>
        public EmbedToken AccessToken { get; set; }


        /// <summary>
        /// Authentication runs first, and the credentials flag is checked right after it. The
        /// report is then looked up by matching its name, without regard to case, against the enum
        /// value's name in the cached report list, not through a new API call.
        /// </summary>
        public async Task<bool> EmbedReport(PowerBIReports powerBIReports)
        {
            
            //Ejecutar la autenticación del usuario y proceder a cargar el dashboard correspondiente
            PowerBISingleton.AuntenticarPowerBI();

            //Si la autenticación es erronea retornar false
            if (!PowerBISingleton._powerBIInfraestructure.getCredentialsResult)
            { 
                // Nothing on this instance has been set yet, so earlier values of the three
                // properties stay as they were.
                return false;
            }

            try
            {
                //se genera el obj de Cliente Power BI para generar tokens
                using (var client = PowerBISingleton._powerBIInfraestructure.GetPowerBIClient())
                {
                    // Find the report by name.
                    Microsoft.PowerBI.Api.V2.Models.Report report = PowerBISingleton._powerBIInfraestructure._ODataResponseListReport.Value
                        .FirstOrDefault(r => r.Name.Equals(powerBIReports.ToString(), StringComparison.InvariantCultureIgnoreCase));

                    if (report == null)
                    {
                        PowerBISingleton._powerBIInfraestructure.ErrorMessage = "Reporte no válido";
                        return false;
                    }
                    
                    // Generate Embed Token
                    var generateTokenRequestParameters = new GenerateTokenRequest("view");
                    // The token is requested inside the configured workspace with the "view"
                    // access level.
                    var generateToken= await client.Reports.GenerateTokenInGroupAsync(PowerBISingleton._powerBIInfraestructure.powerBISettings.WorkspaceId, report.Id, generateTokenRequestParameters);
                    if (generateToken == null )
                    {
                        PowerBISingleton._powerBIInfraestructure.ErrorMessage = "No se generó token para el reporte";
                        return false;
                    }

                    // The three properties are written only after a token was returned, so a
                    // failed call never leaves a partial set.
                    this.AccessToken = generateToken;
                    this.EmbedUrl = report.EmbedUrl;
                    this.ReportId = report.Id;
                
                }
            }
            catch (HttpOperationException httpOperationException)
            {
                // The HTTP status name, its numeric code, the response body and the first
                // RequestId header are packed into one message. For example, a 403 reads "Status:
                // Forbidden (403)".
                PowerBISingleton._powerBIInfraestructure.ErrorMessage = string.Format("Status: {0} ({1})\r\nResponse: {2}\r\nRequestId: {3}",
                    httpOperationException.Response.StatusCode,
                    (int)httpOperationException.Response.StatusCode,
                    httpOperationException.Response.Content,
                    httpOperationException.Response.Headers["RequestId"].FirstOrDefault());
                return false;
            }
            
            return true;
        }
    }
}
