/*
 * Adapts the invitation of a supplier to a bidding for MVC forms. Both references are required, so
 * model validation fails if either is null. All accessors forward to the base entity.
 */
#region Usings

using System.ComponentModel.DataAnnotations;
using Galsavel.Milefen.Core.Domain.Bidding;

#endregion

namespace WebSite.Models.Extender
{
    public class BiddingSupplierModel : BiddingSupplier<System.Guid>
    {
        #region Properties

        [Key]
        public override System.Guid BiddingSupplierID 
        { 
            get { return base.BiddingSupplierID; }
            set { base.BiddingSupplierID = value; }
        }
        
        /// <summary>
        /// The {0} in ErrorMessage is replaced with the display name, so a missing supplier yields
        /// "Se requiere el campo Proveedor: ".
        /// </summary>
        [Display(Name = "Proveedor: ")]
        [Required(ErrorMessage = "Se requiere el campo {0}")]
        public override Galsavel.Milefen.Core.Domain.Supplier.Supplier<System.Guid> Supplier 
        { 
            get { return base.Supplier; }
            set { base.Supplier = value; }
        }

        [Display(Name = "Oferta: ")]
        [Required(ErrorMessage = "Se requiere el campo {0}")]
        public override Galsavel.Milefen.Core.Domain.Bidding.Bidding<System.Guid> Bidding 
        { 
            get { return base.Bidding; }
            set { base.Bidding = value; }
        }

        #endregion
    }   
}
