/*
 * Holds one catalogue product as a data record with no logic. It keeps references to lookup
 * records of the IFF namespace for type, package unit, sales tax, manufacturer and category, along
 * with last-purchase figures and the product's variables.
 */
using System;
using System.Collections.Generic;

namespace Galsavel.Milefen.Core.Domain.Product
{
    /// <summary>
    /// Product of the catalogue, with its last purchase data and its variables.
    /// </summary>
    public class Product<T>
    {
        public virtual T ProductID { get; set; }
        public virtual string ProductName { get; set; }
        public virtual string ProductSKU { get; set; }
        public virtual string ProductLookUp { get; set; }
        public virtual IFF.ProductType<T> ProductType { get; set; }
        public virtual IFF.PackageUnit<T> PackageUnit { get; set; }
        public virtual IFF.TypeSaleTax<T> TypeSaleTax { get; set; }
        public virtual bool ProductPriceControl { get; set; }
        public virtual IFF.Manufacturer<T> Manufacturer { get; set; }
        public virtual bool ProductState { get; set; }
        public virtual IFF.Category<T> Category { get; set; }
        /// <summary>
        /// LastPrice, LastQuantity and LastSupplier are stored as plain values rather than as links
        /// to a supplier or a purchase order.
        /// </summary>
        public virtual decimal LastPrice { get; set; }
        public virtual int LastQuantity { get; set; }
        public virtual string LastSupplier { get; set; }
        /// <summary>
        /// ArrayOfVariables below is a separate string member, and nothing here keeps it in step
        /// with this list.
        /// </summary>
        public virtual List<ProductVariable<T>> VariablesOfProduct { get; set; }
        public virtual string ArrayOfVariables { get; set; }
        public virtual Guid Identifier { get; set; }
        public virtual string ExtCode { get; set; }
        public virtual string Description { get; set; }
        /// <summary>
        /// Classification carries its own ExtCode and Description, which are separate from the
        /// product's members of the same names.
        /// </summary>
        public virtual Classification<T> Classification { get; set; }
    }
}
