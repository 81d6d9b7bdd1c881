using Microsoft.AspNetCore.Authentication;
using Microsoft.Extensions.Configuration;
using Microsoft.IdentityModel.Clients.ActiveDirectory;
using Microsoft.PowerBI.Api.V2;
using Microsoft.PowerBI.Api.V2.Models;
using Microsoft.Rest;
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace Galsavel.Milefen.UI.WebAdmin.Infraestructure
{
    public class PowerBIInfraestructure
    {
        #region Propiedades

        public PowerBIInfraestructure.PowerBISettings powerBISettings { get; }
        public bool getCredentialsResult { get; set; }
        public string ErrorMessage { get; internal set; }
        public PowerBIClient powerBIClient { get; set; }
        
        public TokenCredentials m_tokenCredentials;
        public Microsoft.PowerBI.Api.V2.Models.ODataResponseListReport _ODataResponseListReport { get; set; }
        AzureAdOptions azureAdOptions { get; set; }

        #endregion

        #region Constructor

        /// <summary>
        /// Reads appsettings.json from the current working directory; CompanyName must match a
        /// section name, otherwise azureAdOptions is null and the next line throws.
        /// </summary>
        public PowerBIInfraestructure(string CompanyName)
        {
            //Se cargan los valores en el appsettings
            var builder = new ConfigurationBuilder()
                .SetBasePath(Directory.GetCurrentDirectory())
                .AddJsonFile("appsettings.json")                
                ;

            //Se procede a generar la conexión a PowerBI con la Cuenta que maneja los reportes
            this.powerBISettings = builder.Build().GetSection("PowerBISettings").Get<PowerBISettings>();

            //Se carga la compañia seleccionada en el login para mostrar los reportes qeu le corresponden
            this.azureAdOptions = builder.Build().GetSection(CompanyName).Get<AzureAdOptions>();
            //Reemplazar el Workspace con la compañia seleccionada en el login
            this.powerBISettings.WorkspaceId = this.azureAdOptions.PowerBIWorkspaceID;

        }
        #endregion

        #region Métodos Token
        private async Task<AuthenticationResult> DoAuthentication()
        {
            AuthenticationResult Result = null;
            // Swaps the "common" segment of the authority for the tenant id, so the app-only token
            // is issued by that tenant.
            string authorityUri = this.powerBISettings.AuthorityUri.Replace("common", this.powerBISettings.TenantId);
            var authContext = new AuthenticationContext(authorityUri, false);

            // Client-credential flow: signs in as the application with its id and secret, with no
            // user involved.
            Result =  await authContext.AcquireTokenAsync(resource: this.powerBISettings.ResourceUrl,
            //Generar el Credencial
            clientCredential: new ClientCredential(clientId: this.powerBISettings.ApplicationId, clientSecret: this.powerBISettings.ApplicationSecret));

            return Result;
        }

        /// <summary>
        ///     Metodo para cargar los Credenciales en la Variable de Clase m_tokenCredentials
        /// </summary>
        public async Task<bool> GetTokenCredentials()
        {
            AuthenticationResult AuthenticationResult = null;
            try
            {
                AuthenticationResult = await this.DoAuthentication();
            }
            catch (AdalException E)
            {
                // A token the authority refuses or cannot issue leaves the reason here.
                this.ErrorMessage = E.Message;
                return false;
            }

            if (AuthenticationResult == null)
            {
                this.ErrorMessage = "Authentication Failed.";
                return false;
            }

            // Stored for later PowerBIClient calls; it is replaced each time this method succeeds.
            this.m_tokenCredentials = new TokenCredentials(AuthenticationResult.AccessToken, "Bearer");

            return true;
        }

        #endregion

        #region Métodos de reportes
        /// <summary>
        ///     Metodo que genera el PowerBIClient
        /// </summary>
        /// <returns>PowerBI Client</returns>
        public PowerBIClient GetPowerBIClient()
        {
            // Uses the settings and token of the shared singleton instance, not this object's own
            // fields.
            var powerBIClient = new PowerBIClient(new Uri(PowerBISingleton._powerBIInfraestructure.powerBISettings.ApiUrl), PowerBISingleton._powerBIInfraestructure.m_tokenCredentials);
            return powerBIClient;
        }

        /// <summary>
        ///     Metodo para obtener los reportes del workspace
        /// </summary>
        public async Task<Microsoft.PowerBI.Api.V2.Models.ODataResponseListReport> GetReports()
        {

            //se genera el obj de Cliente Power BI
            using (var client = new PowerBIClient(new Uri(PowerBISingleton._powerBIInfraestructure.powerBISettings.ApiUrl), PowerBISingleton._powerBIInfraestructure.m_tokenCredentials))
            {
                // Get a list of reports.
                var reports = await client.Reports.GetReportsInGroupAsync(this.powerBISettings.WorkspaceId);
                // An empty list is still returned; the message is only set on the shared instance
                // for display.
                if (reports.Value.Count() == 0)
                {
                    PowerBISingleton._powerBIInfraestructure.ErrorMessage = "No existen reportes disponibles";
                }

                return reports;
            }
        }

        #endregion

        #region Clases Internas

        public class PowerBISettings
        {
            public string AuthorityUri { get; set; }
            public string ResourceUrl { get; set; }
            public string ApiUrl { get; set; }
            public string ApplicationId { get; set; }
            public string ApplicationSecret { get; set; }
            public string TenantId { get; set; }
            public string WorkspaceId { get; set; }
        }
        #endregion
    }
}
