/*
 * Adapts the bidding-to-category link for MVC views. Each override exists only to attach
 * data-annotation metadata. Every getter and setter forwards to the base entity, so the value
 * lives in the inherited property and the object can still be used wherever a BiddingCategory is
 * expected.
 */
#region Usings

using System.ComponentModel.DataAnnotations;
using Galsavel.Milefen.Core.Domain.Bidding;
using Galsavel.Milefen.Core.Domain.IFF;

#endregion

namespace WebSite.Models.Extender
{
    public class BiddingCategoryModel : BiddingCategory<System.Guid>
    {
        #region Properties

        /// <summary>
        /// Key marks this override as the identifier in annotation metadata, while the Guid itself
        /// is still stored by the base property.
        /// </summary>
        [Key]
        public override System.Guid BiddingCategoryID 
        { 
            get { return base.BiddingCategoryID; }
            set { base.BiddingCategoryID = value; }
        }
        
        [Display(Name = "Proveedor: ")]
        public override Galsavel.Milefen.Core.Domain.Bidding.Bidding<System.Guid> Bidding 
        { 
            get { return base.Bidding; }
            set { base.Bidding = value; }
        }

        [Display(Name = "Categoría: ")]
        public override Galsavel.Milefen.Core.Domain.IFF.Category<System.Guid> Category 
        { 
            get { return base.Category; }
            set { base.Category = value; }
        }

        #endregion
    }   
}
