// Stand-in for the maker's backend: the IBiddingProductService WCF service, over the in-memory store.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Domain.Bidding;
using Galsavel.Milefen.Core.Domain.IFF;
using Galsavel.Milefen.Core.Domain.Product;
using Galsavel.Milefen.Core.Infrastructure;
using Galsavel.Milefen.UI.Services.Contracts;
using Newtonsoft.Json;

namespace Galsavel.Milefen.Backend.Services
{
    public class BiddingProductService : CrudService<BiddingProduct<Guid>>, IBiddingProductService
    {
        public BiddingProductService(Store store) : base(store)
        {
        }

        /// <summary>
        /// The products of a bidding in SKU order.
        /// </summary>
        public Task<List<BiddingProduct<Guid>>> ObtenerPorBiddingOrder(AuditLog auditLog, Guid BiddingID)
        {
            return Task.FromResult(OfBidding(BiddingID).OrderBy(p => p.Product?.ProductSKU).ToList());
        }

        /// <summary>
        /// A simulated rehabilitation leaves the product as it is; only a known product is accepted.
        /// </summary>
        public Task UpdateSimulated(AuditLog auditLog, BiddingProduct<Guid> entity)
        {
            Stored(entity);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Rehabilitation: the product takes the effective wages offered.
        /// </summary>
        public Task UpdateOffered(AuditLog auditLog, BiddingProduct<Guid> entity)
        {
            var stored = Stored(entity);
            stored.BiddingProductEffectiveWages = entity.BiddingProductEffectiveWages;
            Store.Update(stored);
            return Task.CompletedTask;
        }

        /// <summary>
        /// The file loads send a row holding only its id, product and the file's values (no
        /// bidding): it keeps the stored values of what it leaves unset. The edit form's whole
        /// rows change every field.
        /// </summary>
        public override Task Update(AuditLog auditLog, BiddingProduct<Guid> entity)
        {
            if (entity.Bidding == null)
            {
                var stored = Stored(entity);
                foreach (var property in typeof(BiddingProduct<Guid>).GetProperties().Where(p => Equals(p.GetValue(entity), p.PropertyType.IsValueType ? Activator.CreateInstance(p.PropertyType) : null)))
                    property.SetValue(entity, property.GetValue(stored));
            }
            return base.Update(auditLog, entity);
        }

        /// <summary>
        /// A row of the award or conflict templates names a product of its bidding (by
        /// BiddingProductID or, where that is empty, by ProductSKU): that product takes the row's
        /// values as a file load's Update does, keeping its product. A row naming none whose
        /// product is not in the catalogue is refused; any other row is added.
        /// </summary>
        public override async Task<BiddingProduct<Guid>> Add(AuditLog auditLog, BiddingProduct<Guid> entity)
        {
            var named = entity.Bidding == null ? null : OfBidding(entity.Bidding.BiddingID).FirstOrDefault(p => entity.BiddingProductID != Guid.Empty ? p.BiddingProductID == entity.BiddingProductID : !string.IsNullOrEmpty(entity.ProductSKU) && p.Product?.ProductSKU == entity.ProductSKU);
            if (named == null && entity.Product != null && Store.Get<Product<Guid>>(entity.Product.ProductID) == null) throw Store.Fault("El producto " + entity.ProductSKU + " no existe");
            if (named == null) return await base.Add(auditLog, entity);
            entity.BiddingProductID = named.BiddingProductID;
            entity.Bidding = null;
            entity.Product = null;
            await Update(auditLog, entity);
            return Store.Get<BiddingProduct<Guid>>(named.BiddingProductID);
        }

        /// <summary>
        /// The products of a bidding (or loaded from a file with that token): "Ofertados" those
        /// with an offer, "Sin Oferta" those without, any other value all of them.
        /// </summary>
        public Task<GridResult<BiddingProduct<Guid>>> GetListByOtherValues(AuditLog auditLog, Guid BiddingID, Guid Id, string Value, GridOptions options = null)
        {
            var offered = Store.All<BiddinOfferSupplier<Guid>>().Select(o => o.BiddingProduct?.BiddingProductID).ToList();
            var rows = OfBidding(BiddingID);
            if (Value == "Ofertados") rows = rows.Where(p => offered.Contains(p.BiddingProductID));
            if (Value == "Sin Oferta") rows = rows.Where(p => !offered.Contains(p.BiddingProductID));
            return Task.FromResult(Store.Grid(rows, options));
        }

        public Task<GridResult<BiddingProduct<Guid>>> GetById(Guid Id, GridOptions options)
        {
            return Task.FromResult(Store.Grid(OfBidding(Id), options));
        }

        /// <summary>
        /// Changes the quantity of a bidding product (BiddingProductID, Quantity) for the reason
        /// given (Justification), which is required.
        /// </summary>
        public Task EditQuantityProducts(AuditLog auditLog, Dictionary<string, object> conditions)
        {
            var justification = conditions.TryGetValue("Justification", out var text) ? text as string : null;
            if (string.IsNullOrWhiteSpace(justification)) throw Store.Fault("Debe escribir la justificación del cambio de cantidad");
            var quantity = Convert.ToInt32(conditions["Quantity"], CultureInfo.InvariantCulture);
            if (quantity <= 0) throw Store.Fault("La cantidad debe ser mayor que cero");
            var stored = Store.Get<BiddingProduct<Guid>>(Guid.Parse(Convert.ToString(conditions["BiddingProductID"], CultureInfo.InvariantCulture))) ?? throw Store.Fault("El producto no existe en la licitación");
            stored.BiddingProductQuantity = quantity;
            Store.Update(stored);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Loads the products of a file (BiddingProductList XML): into the bidding Id names (added,
        /// or when not IsCreate changed by BiddingProductID), or, when Id is no bidding, into that
        /// user's draft list. Rows whose SKU is not in the catalogue are the result, each with its
        /// error as comment, and then nothing is loaded.
        /// </summary>
        public Task<GridResult<BiddingProduct<Guid>>> CargueArchivo(AuditLog auditLog, List<XElement> products, Guid Id, bool IsCreate, string email, GridOptions options = null)
        {
            var catalogue = Store.All<Product<Guid>>();
            var rows = products.SelectMany(list => list.Elements("BiddingProduct")).Select((x, i) => new BiddingProduct<Guid>
            {
                RowID = i + 1,
                BiddingProductID = Guid.TryParse((string)x.Attribute("BiddingProductID"), out var id) ? id : Guid.Empty,
                Product = new Product<Guid> { ProductSKU = (string)x.Attribute("ProductSKU") },
                BiddingProductQuantity = int.TryParse((string)x.Attribute("BiddingProductQuantity"), out var quantity) ? quantity : 0,
                BiddingProductComment = (string)x.Attribute("BiddingProductComment"),
                BiddingProductDeliveryDate = DateTime.TryParse((string)x.Attribute("BiddingProductDeliveryDate"), CultureInfo.InvariantCulture, DateTimeStyles.None, out var date) ? date : (DateTime?)null,
                ManufacturerID = Guid.TryParse((string)x.Attribute("ManufacturerID"), out var manufacturer) ? manufacturer : Guid.Empty,
                ManufacturerRequired = (string)x.Attribute("ManufacturerRequired") == "true",
                Identifier = Guid.TryParse((string)x.Attribute("Token"), out var token) ? token : Guid.Empty
            }).ToList();
            var errors = rows.Where(r => !catalogue.Any(p => p.ProductSKU == r.Product.ProductSKU)).ToList();
            errors.ForEach(r => r.BiddingProductComment = "El producto " + r.Product.ProductSKU + " no existe");
            if (errors.Count > 0) return Task.FromResult(Store.Grid(errors, options));
            foreach (var row in rows) row.Product = catalogue.First(p => p.ProductSKU == row.Product.ProductSKU);
            if (Store.Get<Bidding<Guid>>(Id) == null)
            {
                var draft = Store.All<BiddingWorkData<Guid>>().LastOrDefault(w => w.BiddingWorkDataUserID == Id && w.BiddingWorkDataEntity == "BiddingProductIndividual");
                var list = draft == null ? new List<BiddingProduct<Guid>>() : JsonConvert.DeserializeObject<List<BiddingProduct<Guid>>>(draft.BiddingWorkDataValue);
                list.AddRange(rows.Select(r => { r.Product = new Product<Guid> { ProductID = r.Product.ProductID, ProductSKU = r.Product.ProductSKU, ProductName = r.Product.ProductName }; return r; }));
                if (draft == null) Store.Add(new BiddingWorkData<Guid> { BiddingWorkDataEntity = "BiddingProductIndividual", BiddingWorkDataUserID = Id, BiddingWorkDataValue = JsonConvert.SerializeObject(list) });
                else { draft.BiddingWorkDataValue = JsonConvert.SerializeObject(list); Store.Update(draft); }
            }
            else
            {
                foreach (var row in rows) Save(row, Id, IsCreate);
            }
            return Task.FromResult(new GridResult<BiddingProduct<Guid>> { Data = new List<BiddingProduct<Guid>>(), Total = 0 });
        }

        /// <summary>
        /// Adds the products of an uploaded file (rows with ProductSKU, BiddingID, ManufacturerIDname...)
        /// to their biddings. Every row is checked first; rows in error are refused with their row
        /// number and nothing is added.
        /// </summary>
        public Task<GridResult<BiddingProduct<Guid>>> UploadCreateProducts(AuditLog auditLog, List<BiddingProduct<Guid>> products)
        {
            return Task.FromResult(Upload(products, true));
        }

        /// <summary>
        /// Changes the products (by BiddingProductID) of an uploaded file, checked as for creation.
        /// </summary>
        public Task<GridResult<BiddingProduct<Guid>>> UploadEditProducts(AuditLog auditLog, List<BiddingProduct<Guid>> products)
        {
            return Task.FromResult(Upload(products, false));
        }

        private GridResult<BiddingProduct<Guid>> Upload(List<BiddingProduct<Guid>> products, bool IsCreate)
        {
            var catalogue = Store.All<Product<Guid>>();
            var manufacturers = Store.All<Manufacturer<Guid>>();
            var errors = new List<string>();
            foreach (var row in products)
            {
                var product = catalogue.FirstOrDefault(p => p.ProductSKU == row.ProductSKU);
                if (product == null) errors.Add($"Fila {row.RowID}: el producto {row.ProductSKU} no existe");
                if (Store.Get<Bidding<Guid>>(row.BiddingID) == null) errors.Add($"Fila {row.RowID}: la licitación no existe");
                if (!IsCreate && Store.Get<BiddingProduct<Guid>>(row.BiddingProductID) == null) errors.Add($"Fila {row.RowID}: el producto no está en la licitación");
                if (row.BiddingProductQuantity <= 0) errors.Add($"Fila {row.RowID}: la cantidad debe ser mayor que cero");
                var manufacturer = manufacturers.FirstOrDefault(m => string.Equals(m.ManufacturerName, row.ManufacturerIDname, StringComparison.OrdinalIgnoreCase));
                if (!string.IsNullOrEmpty(row.ManufacturerIDname) && manufacturer == null) errors.Add($"Fila {row.RowID}: el fabricante {row.ManufacturerIDname} no existe");
                row.Product = product;
                row.ManufacturerID = manufacturer?.ManufacturerID ?? Guid.Empty;
                row.BiddingProductDeliveryDate = DateTime.TryParse(row.BiddingProductDeliveryDateStr, CultureInfo.InvariantCulture, DateTimeStyles.None, out var date) ? date : (DateTime?)null;
            }
            if (errors.Count > 0) throw Store.Fault(string.Join("; ", errors));
            var saved = products.Select(row => Save(row, row.BiddingID, IsCreate)).ToList();
            return new GridResult<BiddingProduct<Guid>> { Data = saved, Total = saved.Count };
        }

        private BiddingProduct<Guid> Save(BiddingProduct<Guid> row, Guid BiddingID, bool IsCreate)
        {
            var stored = IsCreate ? null : Store.Get<BiddingProduct<Guid>>(row.BiddingProductID)
                ?? OfBidding(BiddingID).FirstOrDefault(p => p.Product?.ProductID == row.Product.ProductID);
            if (stored == null)
            {
                return Store.Add(new BiddingProduct<Guid>
                {
                    Bidding = new Bidding<Guid> { BiddingID = BiddingID },
                    Product = new Product<Guid> { ProductID = row.Product.ProductID },
                    BiddingProductQuantity = row.BiddingProductQuantity,
                    BiddingProductComment = row.BiddingProductComment,
                    BiddingProductDeliveryDate = row.BiddingProductDeliveryDate,
                    ManufacturerID = row.ManufacturerID,
                    ManufacturerRequired = row.ManufacturerRequired,
                    Identifier = row.Identifier
                });
            }
            stored.BiddingProductQuantity = row.BiddingProductQuantity;
            stored.BiddingProductComment = row.BiddingProductComment;
            stored.BiddingProductDeliveryDate = row.BiddingProductDeliveryDate;
            stored.ManufacturerID = row.ManufacturerID;
            stored.ManufacturerRequired = row.ManufacturerRequired;
            return Store.Update(stored);
        }

        private IEnumerable<BiddingProduct<Guid>> OfBidding(Guid BiddingID)
        {
            return Store.All<BiddingProduct<Guid>>().Where(p => BiddingID == Guid.Empty || p.Bidding?.BiddingID == BiddingID || p.Identifier == BiddingID);
        }

        private BiddingProduct<Guid> Stored(BiddingProduct<Guid> entity)
        {
            return Store.Get<BiddingProduct<Guid>>(entity.BiddingProductID) ?? throw Store.Fault("El producto no existe en la licitación");
        }
    }
}
