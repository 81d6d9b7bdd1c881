// Stand-in for the maker's backend: the IBiddingWorkDataService WCF service, over the in-memory store.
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

        /// <summary>
        /// Adds the product to the user's (Identifier) draft list of products.
        /// </summary>
        public Task InsertBiddingWorkDataIndividualProduct(AuditLog auditLog, BiddingProduct<Guid> entity)
        {
            var (row, products) = Individual(entity.Identifier);
            if (string.IsNullOrEmpty(entity.Product?.ProductSKU)) throw Store.Fault("Debe seleccionar un producto");
            products.Add(entity);
            Save(row, entity.Identifier, products);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Changes quantity, comment, delivery date and manufacturer of the user's drafted product
        /// with this SKU.
        /// </summary>
        public Task UpdateBiddingWorkDataIndividualProduct(AuditLog auditLog, BiddingProduct<Guid> entity)
        {
            var (row, products) = Individual(entity.Identifier);
            var product = products.FirstOrDefault(p => p.Product?.ProductSKU == entity.Product?.ProductSKU) ?? throw Store.Fault("El producto no está en el borrador");
            product.BiddingProductQuantity = entity.BiddingProductQuantity;
            product.BiddingProductComment = entity.BiddingProductComment;
            product.BiddingProductDeliveryDate = entity.BiddingProductDeliveryDate;
            product.ManufacturerID = entity.ManufacturerID;
            product.ManufacturerRequired = entity.ManufacturerRequired;
            Save(row, entity.Identifier, products);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Takes the products with this SKU out of the user's draft list.
        /// </summary>
        public Task DeleteBiddingWorkDataIndividualProduct(AuditLog auditLog, BiddingProduct<Guid> entity)
        {
            var (row, products) = Individual(entity.Identifier);
            if (products.RemoveAll(p => p.Product?.ProductSKU == entity.Product?.ProductSKU) == 0) throw Store.Fault("El producto no está en el borrador");
            Save(row, entity.Identifier, products);
            return Task.CompletedTask;
        }

        private (BiddingWorkData<Guid> row, List<BiddingProduct<Guid>> products) Individual(Guid userId)
        {
            var row = Store.All<BiddingWorkData<Guid>>().LastOrDefault(w => w.BiddingWorkDataUserID == userId && w.BiddingWorkDataEntity == "BiddingProductIndividual");
            return (row, row == null ? new List<BiddingProduct<Guid>>() : JsonConvert.DeserializeObject<List<BiddingProduct<Guid>>>(row.BiddingWorkDataValue) ?? new List<BiddingProduct<Guid>>());
        }

        private void Save(BiddingWorkData<Guid> row, Guid userId, List<BiddingProduct<Guid>> products)
        {
            if (row == null) Store.Add(new BiddingWorkData<Guid> { BiddingWorkDataEntity = "BiddingProductIndividual", BiddingWorkDataUserID = userId, BiddingWorkDataValue = JsonConvert.SerializeObject(products) });
            else
            {
                row.BiddingWorkDataValue = JsonConvert.SerializeObject(products);
                Store.Update(row);
            }
        }
    }
}
