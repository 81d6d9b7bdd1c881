/*
 * Gives the DevExpress Azure document viewer its storage table. Documents and reports both use
 * MyCloudStorage.cloudTable, so InitializeMyCloudStorage must run first.
 */
using DevExpress.XtraReports.Web.Azure.WebDocumentViewer;
using Microsoft.WindowsAzure.Storage.Table;

namespace Galsavel.Milefen.UI.WebAdmin.Infraestructure
{
    public class AzureServiceTableProvider : IAzureServiceTableProvider
    {
        public CloudTable GetDocumentTable()
        {
            return MyCloudStorage.cloudTable;
        }

        public CloudTable GetReportTable()
        {
            return MyCloudStorage.cloudTable;
        }
    }
}
