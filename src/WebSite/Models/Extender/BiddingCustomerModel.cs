/*
 * Adapts the bidding-customer link for MVC forms: the overrides add a key marker and label text
 * and change no behaviour. Reading or writing through this model or through a BiddingCustomer
 * reference reaches the same base value.
 */
#region Usings

using System;
using System.ComponentModel.DataAnnotations;
using Galsavel.Milefen.Core.Domain.Bidding;
using Galsavel.Milefen.Core.Domain.Customer;

#endregion

namespace WebSite.Models.Extender
{
    public class BiddingCustomerModel : BiddingCustomer<System.Guid>
    {
        #region Properties

        [Key]
        public override System.Guid BiddingCustomerID 
        { 
            get { return base.BiddingCustomerID; }
            set { base.BiddingCustomerID = value; }
        }
        
        [Display(Name = "Proveedor: ")]
        public override Galsavel.Milefen.Core.Domain.Customer.Customer<System.Guid> Customer 
        { 
            get { return base.Customer; }
            set { base.Customer = value; }
        }

        [Display(Name = "Oferta: ")]
        public override Galsavel.Milefen.Core.Domain.Bidding.Bidding<System.Guid> Bidding 
        { 
            get { return base.Bidding; }
            set { base.Bidding = value; }
        }

        #endregion
    }   
}
