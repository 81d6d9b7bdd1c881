/*
 * Container name and connection string, matching the parameters of InitalizeMyBlobStorage.
 */
namespace Galsavel.Milefen.UI.WebAdmin.Infraestructure
{
    public class ReportingAzureBlobStorage
    {
        public string Container { get; set; }
        public string Connection { get; set; }
    }
}
