/*
 * Bundles a product-supplier link for editing with the list of existing links and a grid of role
 * entries.
 */
using Galsavel.Milefen.Core.Domain.Membership;
using Galsavel.Milefen.Core.Domain.Product;
using Galsavel.Milefen.Core.Infrastructure;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace WebSite.Models.Extender
{
    public class ProductSupplierProductViewModel
    {
        #region Properties
        public IEnumerable<ProductSupplierProduct<Guid>> ListOptions { get; set; }
        public ProductSupplierProductModel Domain { get; set; }
        public GridResult<DomainObjectRole<Guid>> MemberShip { get; set; }
        #endregion
    }
    /// <summary>
    /// Adds no members, so it binds and validates exactly like its base entity.
    /// </summary>
    public class ProductSupplierProductModel : ProductSupplierProduct<Guid>
    {
    }
}
