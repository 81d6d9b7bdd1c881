/*
 * Empty interface without the service-contract attribute, so it is a plain type rather than a WCF
 * contract.
 */
namespace Galsavel.Milefen.UI.Services.Contracts
{
    public interface IGeneralService
    {
    }
}
