using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Domain.Bidding;
using Galsavel.Milefen.Core.Infrastructure;
using Galsavel.Milefen.UI.Services.Contracts;
using Newtonsoft.Json;

namespace Galsavel.Milefen.Backend.Services
{
    public class BiddingWorkDataService : CrudService<BiddingWorkData<Guid>>, IBiddingWorkDataService
    {
        public BiddingWorkDataService(Store store) : base(store)
        {
        }

        /// <summary>
        /// A user's draft rows of one entity; an empty id leaves that condition out.
        /// </summary>
        public Task<GridResult<BiddingWorkData<Guid>>> GetListByOtherValues(AuditLog auditLog, Guid userId, Guid biddingWorkDataID, string entity, GridOptions options = null)
        {
            var rows = Store.All<BiddingWorkData<Guid>>()
                .Where(w => userId == Guid.Empty || w.BiddingWorkDataUserID == userId)
                .Where(w => biddingWorkDataID == Guid.Empty || w.BiddingWorkDataID == biddingWorkDataID)
                .Where(w => string.IsNullOrEmpty(entity) || w.BiddingWorkDataEntity == entity);
            return Task.FromResult(Store.Grid(rows, options));
        }

        /// <summary>
        /// Takes the product out of every draft list of bidding products that holds it.
        /// </summary>
        public Task Remove(AuditLog auditLog, BiddingProduct<Guid> entity)
        {
            var removed = false;
            foreach (var row in Store.All<BiddingWorkData<Guid>>().Where(w => w.BiddingWorkDataEntity?.StartsWith("BiddingProduct") == true))
            {
                List<BiddingProduct<Guid>> products;
                try { products = JsonConvert.DeserializeObject<List<BiddingProduct<Guid>>>(row.BiddingWorkDataValue ?? ""); }
                catch (JsonException) { continue; }
                if (products == null || products.RemoveAll(p => p.BiddingProductID == entity.BiddingProductID) == 0) continue;
                row.BiddingWorkDataValue = JsonConvert.SerializeObject(products);
                Store.Update(row);
                removed = true;
            }
            if (!removed) throw Store.Fault("El producto no está en los datos de trabajo");
            return Task.CompletedTask;
        }
    }
}
