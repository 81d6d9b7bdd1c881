using System.Threading.Tasks;
using Galsavel.Milefen.Core.Infrastructure;

namespace Galsavel.Milefen.UI.Services.Contracts
{
    /// <summary>
    /// The activity registry (an Azure Function): events such as errors caught by the site.
    /// </summary>
    public interface IRegActivityService
    {
        Task SendMessageNotification(Event eventReg);
    }
}
