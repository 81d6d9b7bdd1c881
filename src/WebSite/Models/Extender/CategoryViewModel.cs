/*
 * Carries the data for a category page: the category being edited, the categories to list, an
 * identifier Guid and a role grid.
 */
#region Usings

using System.Collections.Generic;
using Galsavel.Milefen.Core.Domain.IFF;
using Galsavel.Milefen.Core.Infrastructure;
using Galsavel.Milefen.Core.Domain.Membership;

#endregion

namespace WebSite.Models.Extender
{
    public class CategoryViewModel
    {
        public CategoryModel Domain { get; set; }
        public IEnumerable<Category<System.Guid>> ListOptions { get; set; }
        public System.Guid Identifier { get; set; }
        public GridResult<DomainObjectRole<System.Guid>> MemberShip { get; set; }
    }
}
