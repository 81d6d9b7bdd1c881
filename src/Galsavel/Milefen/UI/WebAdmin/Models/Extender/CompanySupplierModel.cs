/*
 * Exposes the supplier domain type under a web model name, adding nothing to it.
 */
using Galsavel.Milefen.Core.Domain.Company;
using System;

namespace Galsavel.Milefen.UI.WebAdmin.Models.Extender
{
    public class CompanySupplierModel : CompanySupplier<Guid>
    { }
}
