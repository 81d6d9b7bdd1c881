using System;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using WebSite.Models.Extender;

namespace Galsavel.Milefen.UI.WebAdmin.ViewComponents
{
    // The product and supplier grids of a bidding that BiddingSystemController's IndexProducts,
    // GridProducts, GridProductsEdit, GridProductsPrincipal, GridProductsinoferta and GridSupplier
    // return; each view fills its grid from the controller's read actions.

    /// <summary>
    /// The products screen of a bidding: its offered and not offered products.
    /// </summary>
    public class Contracts : ViewComponent
    {
        public IViewComponentResult Invoke(Guid id)
        {
            return View(new BiddingViewModel { BiddingID = id, Identifier = id });
        }
    }

    /// <summary>
    /// The products of the user's bidding draft.
    /// </summary>
    public class ContractProduct : ViewComponent
    {
        public IViewComponentResult Invoke()
        {
            return View(new BiddingViewModel());
        }
    }

    /// <summary>
    /// The products of the bidding being edited (the session's "BiddingID").
    /// </summary>
    public class ContractProductEdit : ViewComponent
    {
        public IViewComponentResult Invoke()
        {
            Guid.TryParse(HttpContext.Session.GetString("BiddingID"), out var id);
            return View(new BiddingViewModel { BiddingID = id, Identifier = id });
        }
    }

    /// <summary>
    /// The offered products of a bidding; selected lets their offers be awarded.
    /// </summary>
    public class ContractProductPrincipal : ViewComponent
    {
        public IViewComponentResult Invoke(Guid id, bool selected)
        {
            return View(new BiddingViewModel { BiddingID = id, Identifier = id, SubTabVisible = selected });
        }
    }

    /// <summary>
    /// The products of a bidding that have no offer; selected lets them be edited.
    /// </summary>
    public class ContractProductsinOferta : ViewComponent
    {
        public IViewComponentResult Invoke(Guid id, bool selected)
        {
            return View(new BiddingViewModel { BiddingID = id, Identifier = id, SubTabVisible = selected });
        }
    }

    /// <summary>
    /// The suppliers invited to a bidding.
    /// </summary>
    public class BidderSingle : ViewComponent
    {
        public IViewComponentResult Invoke(Guid id)
        {
            return View(new BiddingViewModel { BiddingID = id, Identifier = id });
        }
    }
}
