using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading.Tasks;
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Domain.IFF;
using Galsavel.Milefen.Core.Infrastructure;

namespace Galsavel.Milefen.UI.Services.Contracts
{
    [ServiceContract]
    public interface IManufacturerService
    {
        [OperationContract]
        Task<GridResult<Manufacturer<Guid>>> GetList();
        /// <summary>
        /// Every manufacturer; the client reads it through GetList.
        /// </summary>
        IEnumerable<Manufacturer<Guid>> ManufacturerList { get; }
    }
}
