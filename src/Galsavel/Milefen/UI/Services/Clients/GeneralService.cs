/*
 * Empty implementation of IGeneralService, with no state or members.
 */
using Galsavel.Milefen.UI.Services.Contracts;

namespace Galsavel.Milefen.UI.Services
{
    public class GeneralService : IGeneralService
    {
    }
}
