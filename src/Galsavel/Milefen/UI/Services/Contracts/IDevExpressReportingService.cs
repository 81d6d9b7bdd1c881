namespace Galsavel.Milefen.UI.Services.Contracts
{
    public interface IDevExpressReportingService
    {
    }
}
