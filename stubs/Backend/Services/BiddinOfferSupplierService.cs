// Stand-in for the maker's backend: the IBiddinOfferSupplierService WCF service, over the in-memory store.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Domain.Bidding;
using Galsavel.Milefen.Core.Domain.IFF;
using Galsavel.Milefen.Core.Domain.Product;
using Galsavel.Milefen.Core.Infrastructure;
using Galsavel.Milefen.UI.Services.Contracts;

namespace Galsavel.Milefen.Backend.Services
{
    public class BiddinOfferSupplierService : CrudService<BiddinOfferSupplier<Guid>>, IBiddinOfferSupplierService
    {
        public BiddinOfferSupplierService(Store store) : base(store)
        {
        }

        /// <summary>
        /// The offers made for one product of a bidding, or with "UltimaCompra" its last purchases:
        /// the product's awarded offers in biddings that started before this one. An offer with no
        /// award carries an empty award option (its callers test the option's id).
        /// </summary>
        public Task<GridResult<BiddinOfferSupplier<Guid>>> GetListByOtherValues(AuditLog auditLog, Guid BiddingID, Guid ProductID, string Value = null, GridOptions options = null)
        {
            var rows = Value == "UltimaCompra" ? LastPurchases(BiddingID, ProductID) : Offers(BiddingID, ProductID);
            rows.ForEach(o => o.AwardedOption = o.AwardedOption ?? new AwardedOption<Guid>());
            return Task.FromResult(Store.Grid(rows, options));
        }

        /// <summary>
        /// The offers for one product of a bidding that were not awarded: the suppliers an extra
        /// contract for that product can go to.
        /// </summary>
        public Task<GridResult<BiddinOfferSupplier<Guid>>> GetContractsExtraforCreate(AuditLog auditLog, Guid BiddingID, Guid ProductID, string Value)
        {
            var rows = Offers(BiddingID, ProductID).Where(o => (o.AwardedOption?.AwardedOptionID ?? Guid.Empty) == Guid.Empty);
            return Task.FromResult(Store.Grid(rows, null));
        }

        /// <summary>
        /// The offers for one bidding product in podium order: the awarded options first (by
        /// position), then the lowest price and the largest quantity.
        /// </summary>
        public Task<GridResult<BiddinOfferSupplier<Guid>>> GetPodiumByBiddingProduct(AuditLog auditLog, Guid BiddingProductID)
        {
            return Task.FromResult(Store.Grid(Podium(BiddingProductID), null));
        }

        /// <summary>
        /// The offers for one product of a bidding, each carrying the product as the offer reader
        /// shows it (code, description and its category as classification).
        /// </summary>
        public Task<GridResult<BiddinOfferSupplier<Guid>>> GetOfferSupplierByProductIDAndBiddingID(AuditLog auditLog, Guid ProductID, Guid BiddingID, Guid BiddingProductID)
        {
            var rows = Offers(BiddingID, ProductID).Where(o => BiddingProductID == Guid.Empty || o.BiddingProduct.BiddingProductID == BiddingProductID).ToList();
            foreach (var offer in rows)
            {
                var product = offer.BiddingProduct.Product;
                offer.Product = new Product<Guid>
                {
                    ProductID = product.ProductID,
                    ExtCode = product.ProductSKU,
                    Description = product.ProductName,
                    Classification = new Classification<Guid> { ExtCode = product.Category?.CategoryID.ToString(), Description = product.Category?.CategoryName }
                };
            }
            return Task.FromResult(Store.Grid(rows, null));
        }

        /// <summary>
        /// Adds an offer; a supplier offers a bidding product once.
        /// </summary>
        public override Task<BiddinOfferSupplier<Guid>> Add(AuditLog auditLog, BiddinOfferSupplier<Guid> entity)
        {
            if (Store.All<BiddinOfferSupplier<Guid>>().Any(o => o.BiddingProduct?.BiddingProductID == entity.BiddingProduct?.BiddingProductID && o.BiddingSupplier?.BiddingSupplierID == entity.BiddingSupplier?.BiddingSupplierID))
                throw Store.Fault("El proveedor ya ofertó el producto");
            return base.Add(auditLog, entity);
        }

        /// <summary>
        /// By the awarded option's name: "999" takes the award off the offer (by its id); "Opcion n"
        /// awards option n to the offer of that invited supplier for that bidding product (and its
        /// product quality when one is given); "666" rehabilitates the offer. Any other saves it.
        /// The change comment and reason go with the offer.
        /// </summary>
        public override Task Update(AuditLog auditLog, BiddinOfferSupplier<Guid> entity)
        {
            var name = entity.AwardedOption?.AwardedOptionName;
            if (name == "999" || name == "666")
            {
                var offer = Store.Get<BiddinOfferSupplier<Guid>>(entity.BiddinOfferSupplierID) ?? throw Store.Fault("La oferta no existe");
                if (name == "999") offer.AwardedOption = null;
                else
                {
                    offer.Rehabilitate = true;
                    offer.RehabilitateDate = DateTime.Now;
                    offer.RehabilitateReason = entity.RehabilitateReason;
                    offer.SendNotificationEmail = entity.SendNotificationEmail;
                    offer.IsActive = true;
                }
                offer.AwardChangeComment = entity.AwardChangeComment ?? offer.AwardChangeComment;
                offer.AwardChangeReason = entity.AwardChangeReason ?? offer.AwardChangeReason;
                Save(offer);
                return Task.CompletedTask;
            }
            if (name != null && name.StartsWith("Opcion "))
            {
                var position = int.Parse(name.Substring(7));
                var offer = Store.All<BiddinOfferSupplier<Guid>>().FirstOrDefault(o => o.BiddingProduct?.BiddingProductID == entity.BiddingProduct?.BiddingProductID && o.BiddingSupplier?.BiddingSupplierID == entity.BiddingSupplier?.BiddingSupplierID)
                    ?? throw Store.Fault("El proveedor no ofertó el producto");
                Award(offer, position);
                var quality = entity.ProductSupplierProduct?.ProductQuality?.ProductQualityID ?? Guid.Empty;
                if (quality != Guid.Empty) SetQuality(offer, quality);
                offer.AwardChangeComment = entity.AwardChangeComment;
                offer.AwardChangeReason = entity.AwardChangeReason;
                Save(offer);
                return Task.CompletedTask;
            }
            return base.Update(auditLog, entity);
        }

        /// <summary>
        /// Awards options 1 to 3 of a bidding product to the first three offers of its podium.
        /// </summary>
        public Task AwardAutomaticProcess(AuditLog auditLog, Guid BiddingID, Guid BiddingProductID)
        {
            var podium = Podium(BiddingProductID).Where(o => o.BiddingProduct?.Bidding?.BiddingID == BiddingID || BiddingID == Guid.Empty).ToList();
            if (podium.Count == 0) throw Store.Fault("El producto no tiene ofertas");
            var ranked = podium.OrderBy(o => o.ProductSupplierProduct?.Price ?? decimal.MaxValue).ThenByDescending(o => o.Quantity ?? 0).ToList();
            for (var i = 0; i < ranked.Count; i++)
            {
                if (i < 3) Award(ranked[i], i + 1); else ranked[i].AwardedOption = null;
                Save(ranked[i]);
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// Award file (see GenerateExcelAwardMassive): the option (1 to 3, empty for none) set in
        /// column 6 for each product SKU (column 1) and supplier (column 3).
        /// </summary>
        public Task UpdateMassiveAwardProduct(AuditLog auditLog, BlobStorageFileHandler fileHandler, Guid BiddingID)
        {
            foreach (var (row, offer) in FileOffers(fileHandler, BiddingID, 3))
            {
                if (row[5] == "") offer.AwardedOption = null;
                else if (int.TryParse(row[5], out var position) && position >= 1 && position <= 3) Award(offer, position);
                else throw Store.Fault("Opción no válida para " + row[0] + ": " + row[5]);
                Save(offer);
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// Quantity file: the quantity (column 2) each product SKU (column 1) of the bidding asks for.
        /// </summary>
        public Task UpdateMassiveChangeQuantity(AuditLog auditLog, BlobStorageFileHandler fileHandler, Guid BiddingID)
        {
            var products = Store.All<BiddingProduct<Guid>>().Where(p => p.Bidding?.BiddingID == BiddingID).ToList();
            foreach (var row in ExcelFiles.ReadUpload(fileHandler.FileToken).Skip(1))
            {
                var product = products.FirstOrDefault(p => p.Product?.ProductSKU == row[0]) ?? throw Store.Fault("El producto " + row[0] + " no está en la licitación");
                if (!int.TryParse(row.ElementAtOrDefault(1), out var quantity) || quantity <= 0) throw Store.Fault("Cantidad no válida para " + row[0]);
                product.BiddingProductQuantity = quantity;
                Store.Update(product);
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// Quality file (see GenerateProductQualityMassive): the quality named in column 6 for each
        /// product SKU (column 1) and supplier (column 4).
        /// </summary>
        public Task UpdateMassiveProductQuality(AuditLog auditLog, BlobStorageFileHandler fileHandler, Guid BiddingID)
        {
            var qualities = Store.All<ProductQuality<Guid>>();
            foreach (var (row, offer) in FileOffers(fileHandler, BiddingID, 4))
            {
                var quality = qualities.FirstOrDefault(q => string.Equals(q.ProductQualityName, row[5], StringComparison.OrdinalIgnoreCase)) ?? throw Store.Fault("Calidad no válida para " + row[0] + ": " + row[5]);
                SetQuality(offer, quality.ProductQualityID);
                Save(offer);
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// Rehabilitation file (columns SKU and SALARIO_EFECTIVO by their headers): the effective
        /// wages of each product; a simulation only checks the file.
        /// </summary>
        public Task RehabilitateMassiveAwardProduct(AuditLog auditLog, BlobStorageFileHandler fileHandler, Guid BiddingID, bool IsSimulated)
        {
            var rows = ExcelFiles.ReadUpload(fileHandler.FileToken);
            var header = rows.FirstOrDefault() ?? throw Store.Fault("El archivo no contiene filas");
            int sku = Array.IndexOf(header, "SKU"), wages = Array.IndexOf(header, "SALARIO_EFECTIVO");
            if (sku < 0 || wages < 0) throw Store.Fault("La plantilla no corresponde con la de rehabilitación del producto");
            var products = Store.All<BiddingProduct<Guid>>().Where(p => p.Bidding?.BiddingID == BiddingID).ToList();
            foreach (var row in rows.Skip(1))
            {
                var product = products.FirstOrDefault(p => p.Product?.ProductSKU == row[sku]) ?? throw Store.Fault("El producto " + row[sku] + " no está en la licitación");
                if (!double.TryParse(row[wages], NumberStyles.Any, CultureInfo.InvariantCulture, out var value)) throw Store.Fault("Salario no válido para " + row[sku]);
                product.BiddingProductEffectiveWages = value;
                if (!IsSimulated) Store.Update(product);
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// The quality export (Calidad_&lt;Id&gt;.xlsx): one row per offer; row 1 holds the headers with
        /// the first product's manufacturer in column 7, and column 9 the purchase request (the
        /// bidding's code).
        /// </summary>
        public Task GenerateProductQualityMassive(AuditLog auditLog, Guid BiddingID, string email)
        {
            var bidding = Bidding(BiddingID);
            var offers = OffersOf(BiddingID);
            var manufacturer = Manufacturer(offers.Select(o => o.BiddingProduct).FirstOrDefault()) ?? "FABRICANTE";
            ExcelFiles.Write(ExcelFiles.Export("Calidad_", BiddingID), new object[] { "SKU", "PRODUCTO", "CANTIDAD", "PROVEEDOR", "PRECIO", "CALIDAD", manufacturer, "LICITACION", "SOLICITUD" },
                offers.Select(o => new object[] { o.BiddingProduct.Product?.ProductSKU, o.BiddingProduct.Product?.ProductName, o.Quantity, o.BiddingSupplier?.Supplier?.SupplierName, o.ProductSupplierProduct?.Price, o.ProductSupplierProduct?.ProductQuality?.ProductQualityName, Manufacturer(o.BiddingProduct), BiddingID.ToString(), bidding.BiddingCode }));
            return Task.CompletedTask;
        }

        /// <summary>
        /// The award file (Adjudicacion_&lt;Id&gt;.xlsx): one row per offer with its awarded option
        /// position (column 6), to be filled in and loaded back.
        /// </summary>
        public Task GenerateExcelAwardMassive(AuditLog auditLog, Guid BiddingID, string email)
        {
            var bidding = Bidding(BiddingID);
            ExcelFiles.Write(ExcelFiles.Export("Adjudicacion_", BiddingID), new object[] { "SKU", "PRODUCTO", "PROVEEDOR", "CANTIDAD", "PRECIO", "OPCION", "LICITACION", "FABRICANTE", "SOLICITUD" },
                OffersOf(BiddingID).Select(o => new object[] { o.BiddingProduct.Product?.ProductSKU, o.BiddingProduct.Product?.ProductName, o.BiddingSupplier?.Supplier?.SupplierName, o.Quantity, o.ProductSupplierProduct?.Price, o.AwardedOption?.AwardedOptionPosition, BiddingID.ToString(), Manufacturer(o.BiddingProduct), bidding.BiddingCode }));
            return Task.CompletedTask;
        }

        /// <summary>
        /// The rehabilitation export (Rehabilitacion_&lt;Id&gt;.xlsx) or, simulated, Simulacion_&lt;Id&gt;.xlsx
        /// with four columns more, the manufacturer in the header of column 13; column 9 holds the
        /// purchase request (the bidding's code).
        /// </summary>
        public Task GenerateRehabilitateMassive(AuditLog auditLog, Guid BiddingID, string email, bool IsSimulated)
        {
            var bidding = Bidding(BiddingID);
            var products = Store.All<BiddingProduct<Guid>>().Where(p => p.Bidding?.BiddingID == BiddingID).ToList();
            var header = new List<object> { "SKU", "NOMBRE_PRODUCTO", "SALARIO_EFECTIVO", "CANTIDAD", "CALIDAD", "FABRICANTE", "LICITACION", "FECHA_ENTREGA", "SOLICITUD" };
            if (IsSimulated) header.AddRange(new object[] { "OFERTAS", "ADJUDICADAS", "REHABILITADAS", Manufacturer(products.FirstOrDefault()) ?? "FABRICANTE" });
            var offers = Store.All<BiddinOfferSupplier<Guid>>();
            ExcelFiles.Write(ExcelFiles.Export(IsSimulated ? "Simulacion_" : "Rehabilitacion_", BiddingID), header.ToArray(), products.Select(p =>
            {
                var row = new List<object> { p.Product?.ProductSKU, p.Product?.ProductName, p.BiddingProductEffectiveWages, p.BiddingProductQuantity, p.BiddingProductQualityAssurance, Manufacturer(p), BiddingID.ToString(), p.BiddingProductDeliveryDate?.ToString("yyyy-MM-dd"), bidding.BiddingCode };
                var own = offers.Where(o => o.BiddingProduct?.BiddingProductID == p.BiddingProductID).ToList();
                if (IsSimulated) row.AddRange(new object[] { own.Count, own.Count(o => o.AwardedOption != null), own.Count(o => o.Rehabilitate), Manufacturer(p) });
                return row.ToArray();
            }));
            return Task.CompletedTask;
        }

        private List<BiddinOfferSupplier<Guid>> Podium(Guid BiddingProductID)
        {
            return Store.All<BiddinOfferSupplier<Guid>>().Where(o => o.BiddingProduct?.BiddingProductID == BiddingProductID)
                .OrderBy(o => o.AwardedOption?.AwardedOptionPosition ?? int.MaxValue)
                .ThenBy(o => o.ProductSupplierProduct?.Price ?? decimal.MaxValue)
                .ThenByDescending(o => o.Quantity ?? 0).ToList();
        }

        /// <summary>
        /// The quality of the supplier's product the offer names (kept in its own table).
        /// </summary>
        private void SetQuality(BiddinOfferSupplier<Guid> offer, Guid quality)
        {
            var product = offer.ProductSupplierProduct == null ? null : Store.Get<ProductSupplierProduct<Guid>>(offer.ProductSupplierProduct.ProductSupplierProductID);
            if (product == null)
            {
                product = Store.Add(new ProductSupplierProduct<Guid> { Price = offer.ProductSupplierProduct?.Price ?? 0 });
                offer.ProductSupplierProduct = new ProductSupplierProduct<Guid> { ProductSupplierProductID = product.ProductSupplierProductID };
            }
            product.ProductQuality = new ProductQuality<Guid> { ProductQualityID = quality };
            Store.Update(product);
        }

        private void Award(BiddinOfferSupplier<Guid> offer, int position)
        {
            var option = Store.All<AwardedOption<Guid>>().FirstOrDefault(a => a.AwardedOptionPosition == position) ?? throw Store.Fault("No existe la opción " + position);
            var product = offer.BiddingProduct?.BiddingProductID;
            foreach (var other in Store.All<BiddinOfferSupplier<Guid>>().Where(o => o.BiddingProduct?.BiddingProductID == product && o.BiddinOfferSupplierID != offer.BiddinOfferSupplierID && o.AwardedOption?.AwardedOptionID == option.AwardedOptionID))
            {
                other.AwardedOption = null;
                Save(other);
            }
            offer.AwardedOption = new AwardedOption<Guid> { AwardedOptionID = option.AwardedOptionID };
        }

        /// <summary>
        /// Stores the offer with its references as ids; replaced whole, so a cleared award stays cleared.
        /// </summary>
        private void Save(BiddinOfferSupplier<Guid> offer)
        {
            offer.BiddingProduct = offer.BiddingProduct == null ? null : new BiddingProduct<Guid> { BiddingProductID = offer.BiddingProduct.BiddingProductID };
            offer.BiddingSupplier = offer.BiddingSupplier == null ? null : new BiddingSupplier<Guid> { BiddingSupplierID = offer.BiddingSupplier.BiddingSupplierID };
            offer.Product = null;
            Store.Delete<BiddinOfferSupplier<Guid>>(offer.BiddinOfferSupplierID);
            Store.Add(offer);
        }

        private IEnumerable<(string[] row, BiddinOfferSupplier<Guid> offer)> FileOffers(BlobStorageFileHandler fileHandler, Guid BiddingID, int supplierColumn)
        {
            var offers = OffersOf(BiddingID);
            foreach (var row in ExcelFiles.ReadUpload(fileHandler.FileToken).Skip(1))
            {
                var offer = offers.FirstOrDefault(o => o.BiddingProduct.Product?.ProductSKU == row[0] && o.BiddingSupplier?.Supplier?.SupplierName == row.ElementAtOrDefault(supplierColumn - 1))
                    ?? throw Store.Fault("No hay oferta de " + row.ElementAtOrDefault(supplierColumn - 1) + " para " + row[0]);
                yield return (row.Concat(Enumerable.Repeat("", 9)).ToArray(), offer);
            }
        }

        private List<BiddinOfferSupplier<Guid>> OffersOf(Guid BiddingID)
        {
            return Store.All<BiddinOfferSupplier<Guid>>().Where(o => o.BiddingProduct?.Bidding?.BiddingID == BiddingID)
                .OrderBy(o => o.BiddingProduct.Product?.ProductSKU).ThenBy(o => o.BiddingSupplier?.Supplier?.SupplierName).ToList();
        }

        private Bidding<Guid> Bidding(Guid BiddingID)
        {
            return Store.Get<Bidding<Guid>>(BiddingID) ?? throw Store.Fault("La licitación no existe");
        }

        private string Manufacturer(BiddingProduct<Guid> product)
        {
            return product == null ? null : Store.Get<Manufacturer<Guid>>(product.ManufacturerID)?.ManufacturerName ?? product.Product?.Manufacturer?.ManufacturerName;
        }

        private List<BiddinOfferSupplier<Guid>> LastPurchases(Guid BiddingID, Guid ProductID)
        {
            var start = Bidding(BiddingID).BiddingStartDate;
            return Store.All<BiddinOfferSupplier<Guid>>()
                .Where(o => o.BiddingProduct?.Product?.ProductID == ProductID && o.AwardedOption != null && o.BiddingProduct.Bidding?.BiddingStartDate < start)
                .ToList();
        }

        private List<BiddinOfferSupplier<Guid>> Offers(Guid BiddingID, Guid ProductID)
        {
            return Store.All<BiddinOfferSupplier<Guid>>()
                .Where(o => o.BiddingProduct?.Bidding?.BiddingID == BiddingID && o.BiddingProduct?.Product?.ProductID == ProductID)
                .ToList();
        }
    }
}
