// Stand-in for the maker's backend: the IProductService WCF service, over the in-memory store.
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
using Newtonsoft.Json;

namespace Galsavel.Milefen.Backend.Services
{
    public class ProductService : CrudService<Product<Guid>>, IProductService
    {
        private static readonly object[] CreateHeader = { "SKU", "NOMBRE", "BUSQUEDA", "TIPO_PRODUCTO", "UNIDAD_EMPAQUE", "TIPO_IMPUESTO", "CONTROL_PRECIO", "FABRICANTE", "ESTADO", "CATEGORIA", "ULTIMO_PRECIO", "ULTIMA_CANTIDAD", "ULTIMO_PROVEEDOR" };
        private static readonly object[] UpdateHeader = { "SKU", "NOMBRE", "BUSQUEDA", "TIPO_PRODUCTO", "UNIDAD_EMPAQUE", "TIPO_IMPUESTO", "CONTROL_PRECIO", "FABRICANTE", "CATEGORIA", "ESTADO" };

        public ProductService(Store store) : base(store)
        {
        }

        /// <summary>
        /// The product; an empty id gives a new, empty product (the form of a new one).
        /// </summary>
        public new Task<Product<Guid>> Get(AuditLog auditLog, Guid Id)
        {
            return Task.FromResult(Id == Guid.Empty ? new Product<Guid>() : Store.Get<Product<Guid>>(Id));
        }

        /// <summary>
        /// A SKU names one product of the catalogue.
        /// </summary>
        public override Task<Product<Guid>> Add(AuditLog auditLog, Product<Guid> entity)
        {
            CheckSku(entity);
            return base.Add(auditLog, entity);
        }

        public override Task Update(AuditLog auditLog, Product<Guid> entity)
        {
            CheckSku(entity);
            return base.Update(auditLog, entity);
        }

        /// <summary>
        /// The catalogue's products of the categories the bidding is linked to.
        /// </summary>
        public Task<GridResult<Product<Guid>>> GetListParentOption(AuditLog auditLog, Guid BiddingID, string Value, GridOptions options = null)
        {
            var categories = Store.All<BiddingCategory<Guid>>().Where(c => c.Bidding?.BiddingID == BiddingID).Select(c => c.Category?.CategoryID).ToList();
            return Task.FromResult(Store.Grid(OfCategories(categories), options));
        }

        /// <summary>
        /// "Category": the catalogue's products of the categories the user (UserID) has drafted.
        /// </summary>
        public Task<GridResult<Product<Guid>>> GetListByOtherValues(AuditLog auditLog, Guid UserID, Guid Id, string Value, GridOptions options = null)
        {
            var categories = Store.All<BiddingWorkData<Guid>>().Where(w => w.BiddingWorkDataUserID == UserID && w.BiddingWorkDataEntity == "BiddingCategory")
                .SelectMany(w => JsonConvert.DeserializeObject<List<BiddingCategory<Guid>>>(w.BiddingWorkDataValue) ?? new List<BiddingCategory<Guid>>())
                .Select(c => c.Category?.CategoryID).ToList();
            return Task.FromResult(Store.Grid(OfCategories(categories), options));
        }

        /// <summary>
        /// The load template, sent to the user: empty with the 13 load columns, or (IsUpdate) the
        /// catalogue's products in the 10 update columns. The file is left in the export folder as
        /// PlantillaProductos_&lt;email&gt;.xlsx or ActualizarProductos_&lt;email&gt;.xlsx.
        /// </summary>
        public Task CreateTemplate(AuditLog auditLog, string email, bool IsUpdate)
        {
            if (!IsUpdate)
            {
                ExcelFiles.Write(ExcelFiles.Export("PlantillaProductos_", email), CreateHeader, new object[0][]);
                return Task.CompletedTask;
            }
            ExcelFiles.Write(ExcelFiles.Export("ActualizarProductos_", email), UpdateHeader, Store.All<Product<Guid>>().OrderBy(p => p.ProductSKU).Select(p => new object[]
            {
                p.ProductSKU, p.ProductName, p.ProductLookUp, p.ProductType?.ProductTypeName, p.PackageUnit?.PackageUnitName, p.TypeSaleTax?.TypeSaleTaxName,
                p.ProductPriceControl ? "Activo" : "Inactivo", p.Manufacturer?.ManufacturerName, p.Category?.CategoryName, p.ProductState ? "Activo" : "Inactivo"
            }));
            return Task.CompletedTask;
        }

        /// <summary>
        /// The catalogue report, sent to the user (left in the export folder as ReporteProductos_&lt;email&gt;.xlsx).
        /// </summary>
        public Task GenerateReport(AuditLog auditLog, string email)
        {
            ExcelFiles.Write(ExcelFiles.Export("ReporteProductos_", email), CreateHeader, Store.All<Product<Guid>>().OrderBy(p => p.ProductSKU).Select(p => new object[]
            {
                p.ProductSKU, p.ProductName, p.ProductLookUp, p.ProductType?.ProductTypeName, p.PackageUnit?.PackageUnitName, p.TypeSaleTax?.TypeSaleTaxName,
                p.ProductPriceControl ? "Activo" : "Inactivo", p.Manufacturer?.ManufacturerName, p.ProductState ? "Activo" : "Inactivo", p.Category?.CategoryName,
                p.LastPrice, p.LastQuantity, p.LastSupplier
            }));
            return Task.CompletedTask;
        }

        /// <summary>
        /// Loads the uploaded file (FileID): new products from the 13 load columns, or (IsUpdate)
        /// the name and state of the products of the 10 update columns, by SKU. Catalogue values
        /// are given by name. Every row is checked first; rows in error are refused with their
        /// row number and nothing is saved.
        /// </summary>
        public Task InsertOrUpdateProducts(AuditLog auditLog, string email, Guid FileID, bool IsUpdate)
        {
            var rows = ExcelFiles.ReadUpload(FileID);
            var width = IsUpdate ? UpdateHeader.Length : CreateHeader.Length;
            if (rows.Count == 0 || rows[0].Length != width) throw Store.Fault("El archivo no contiene las columnas adecuadas");
            var catalogue = Store.All<Product<Guid>>();
            var errors = new List<string>();
            var products = new List<Product<Guid>>();
            for (var i = 1; i < rows.Count; i++)
            {
                var row = rows[i];
                var line = "Fila " + (i + 1) + ": ";
                var stored = catalogue.FirstOrDefault(p => p.ProductSKU == row[0]);
                if (IsUpdate)
                {
                    if (stored == null) { errors.Add(line + "el producto " + row[0] + " no existe"); continue; }
                    stored.ProductName = row[1];
                    stored.ProductState = row[9] == "Activo";
                    products.Add(stored);
                    continue;
                }
                if (stored != null || products.Any(p => p.ProductSKU == row[0])) errors.Add(line + "ya existe un producto con el SKU " + row[0]);
                var product = new Product<Guid>
                {
                    ProductSKU = row[0], ProductName = row[1], ProductLookUp = row[2],
                    ProductType = Named<ProductType<Guid>>(row[3], t => t.ProductTypeName, line + "tipo de producto", errors),
                    PackageUnit = Named<PackageUnit<Guid>>(row[4], t => t.PackageUnitName, line + "unidad de empaque", errors),
                    TypeSaleTax = Named<TypeSaleTax<Guid>>(row[5], t => t.TypeSaleTaxName, line + "tipo de impuesto", errors),
                    ProductPriceControl = row[6] == "Activo",
                    Manufacturer = Named<Manufacturer<Guid>>(row[7], t => t.ManufacturerName, line + "fabricante", errors),
                    ProductState = row[8] == "Activo",
                    Category = Named<Category<Guid>>(row[9], t => t.CategoryName, line + "categoría", errors),
                    LastPrice = decimal.TryParse(row[10], NumberStyles.Any, CultureInfo.InvariantCulture, out var price) ? price : 0,
                    LastQuantity = int.TryParse(row[11], out var quantity) ? quantity : 0,
                    LastSupplier = row[12]
                };
                products.Add(product);
            }
            if (errors.Count > 0) throw Store.Fault(string.Join("; ", errors));
            foreach (var product in products)
            {
                if (IsUpdate) Store.Update(product); else Store.Add(product);
            }
            return Task.CompletedTask;
        }

        private T Named<T>(string name, Func<T, string> nameOf, string what, List<string> errors) where T : class
        {
            var found = Store.All<T>().FirstOrDefault(t => string.Equals(nameOf(t), name, StringComparison.OrdinalIgnoreCase));
            if (found == null) errors.Add(what + " " + name + " no existe");
            return found;
        }

        private IEnumerable<Product<Guid>> OfCategories(List<Guid?> categories)
        {
            return Store.All<Product<Guid>>().Where(p => p.Category != null && categories.Contains(p.Category.CategoryID));
        }

        private void CheckSku(Product<Guid> entity)
        {
            if (Store.All<Product<Guid>>().Any(p => p.ProductSKU == entity.ProductSKU && p.ProductID != entity.ProductID))
                throw Store.Fault("Ya existe un producto con el SKU " + entity.ProductSKU);
        }
    }
}
