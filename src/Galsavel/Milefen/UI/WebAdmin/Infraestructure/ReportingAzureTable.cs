/*
 * The four values match the arguments of MyCloudStorage.InitializeMyCloudStorage: account name,
 * key, table name and connection string.
 */
namespace Galsavel.Milefen.UI.WebAdmin.Infraestructure
{
    public class ReportingAzureTable
    {
        public string MyAccountName { get; set; }
        public string MyAccountKey { get; set; }
        public string TableName { get; set; }
        public string Connection { get; set; }

    }
}
