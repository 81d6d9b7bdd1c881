/*
 * Collects everything the bidding pages show: dashboard counts, the edited BiddingModel,
 * SelectLists for dropdowns, selected Guids, product and supplier lists, and one role grid per
 * tab. It also carries podium-criteria inputs and the status panel. Controllers fill these fields
 * and read back what the form posts. The class has no logic, so each field is only as consistent
 * as the controller code that sets it.
 */
#region Usings

using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Galsavel.Milefen.Core.Domain.Bidding;
using Galsavel.Milefen.Core.Infrastructure;
using Galsavel.Milefen.Core.Domain.Membership;
using Galsavel.Milefen.Core.Domain.IFF;
using Microsoft.AspNetCore.Mvc.Rendering;

#endregion

namespace WebSite.Models.Extender
{
    public class BiddingViewModel
    {
        /// <summary>
        /// Counters held as plain ints; nothing here computes them.
        /// </summary>
        public int BiddingOpen { get; set; }
        public int ContractClosed { get; set; }
        public int PurchaseOrderPending { get; set; }
        /// <summary>
        /// lstbiddingstatus keeps status entities, while BiddingStatusList below holds a
        /// SelectList; the two are filled separately.
        /// </summary>
        public List<BiddingStatus<System.Guid>> lstbiddingstatus { get; set; }
        public bool BiddingFinished { get; set; }
        /// <summary>
        /// The date range is kept as strings, and nothing here parses them.
        /// </summary>
        public string startdate { get; set; }
        public string enddate { get; set; }
        public bool StatusBidding { get; set; }

        public bool CompanyType { get; set; }
        public IEnumerable<Bidding<System.Guid>> ListOptions { get; set; }
        public IEnumerable<Galsavel.Milefen.Core.Domain.Supplier.Supplier<System.Guid>> ListSupplierByGroup { get; set; }
        public string NameModel { get; set; }
        public IEnumerable<Galsavel.Milefen.Core.Domain.Supplier.Supplier<System.Guid>> SupplierList { get; set; }
        public BiddingModel Domain { get; set; }
        /// <summary>
        /// Each SelectList only supplies dropdown items; the matching selected value is a separate
        /// Guid field below, and nothing here links the two.
        /// </summary>
        public SelectList BiddingStatusList { get; set; }
        public SelectList CurrencyList { get; set; }
        public SelectList PaymentMethodList { get; set; }
        public SelectList BiddingTypeList { get; set; }
        public System.Guid BiddingStatusID { get; set; }
        public System.Guid CurrencyID { get; set; }
        public System.Guid PaymentMethodID { get; set; }
        public System.Guid BiddingTypeID { get; set; }
        public System.Guid CategoryID { get; set; }
        public System.Guid CustomerID { get; set; }
        public System.Guid CategoryIDParent { get; set; }
        public System.Guid Identifier { get; set; }
        /// <summary>
        /// A single bidding product, held apart from ListBiddingProducts; setting one does not
        /// update the other.
        /// </summary>
        public BiddingProduct<System.Guid> biddingproducts2 { get; set; }
        public  List<BiddingProduct<System.Guid>> ListBiddingProducts { get; set; }
        public System.Guid SupplierID { get; set; }
        public System.Guid BiddingID { get; set; }
        public Galsavel.Milefen.Core.Domain.Supplier.Supplier<System.Guid> Supplier { get; set; }
        public System.Guid PurchaseMethodID { get; set; }
        public bool Error { get; set; }
        public System.Guid ProductID { get; set; }
        public bool auto_code { get; set; }
        public bool HasLockProducts { get; set; }
        public string BiddingCode { get; set; }
        /// <summary>
        /// Separate role grids are kept for the main view, the add action and each sub-tab, so each
        /// tab can be filled on its own.
        /// </summary>
        public GridResult<DomainObjectRole<System.Guid>> MemberShip { get; set; }
        public GridResult<DomainObjectRole<System.Guid>> MemberShipAddBidding { get; set; }
        public GridResult<DomainObjectRole<System.Guid>> MemberShipBCBidding { get; set; }
        public GridResult<DomainObjectRole<System.Guid>> MemberShipBCCustomer { get; set; }
        public GridResult<DomainObjectRole<System.Guid>> MemberShipBCCategory { get; set; }
        public GridResult<DomainObjectRole<System.Guid>> MemberShipBCPodiumCriteria { get; set; }
        public GridResult<DomainObjectRole<System.Guid>> MemberShipBCProducts { get; set; }
        public GridResult<DomainObjectRole<System.Guid>> MemberShipBCSupplier { get; set; }
        public GridResult<DomainObjectRole<System.Guid>> MemberShipAux { get; set; }
        public bool SubTabVisible { get; set; }
        public bool HasContracts { get; set; }

        #region Extra fields

        [Display(Name = "Plantilla : ")]
        public PodiumCriteriaTemplate<System.Guid> PodiumCriteriaTemplate { get; set; }
        [Display(Name = "Criterio : ")]
        public PodiumCriteria<System.Guid> PodiumCriteria { get; set; }

        #endregion
        
        /// <summary>
        /// These podium inputs live on the view model and are separate from the weight and flags in
        /// BiddingPodiumCriteriaModel.
        /// </summary>
        [Display(Name = "Peso : ")]
        public decimal BiddingPodiumCriteriaTemplateWeight { get; set; }
        [Display(Name = "1° Factor Desempate")]
        public bool BiddingPodiumCriteriaFirstUnequal { get; set; }
        [Display(Name = "2° Factor Desempate")]
        public bool BiddingPodiumCriteriaSecondUnequal { get; set; }

        /// <summary>
        /// Status panel of a bidding: its company, invited suppliers and products, and whether the
        /// status can be changed.
        /// </summary>
        public Galsavel.Milefen.Core.Domain.Company.Company<System.Guid> Company { get; set; }
        public IEnumerable<BiddingSupplier<System.Guid>> BiddingSupplier { get; set; }
        public IEnumerable<BiddingProduct<System.Guid>> BiddingProductBiddings { get; set; }
        /// <summary>
        /// This bool named BiddingStatus does not clash with the generic type
        /// BiddingStatus&lt;System.Guid&gt; used above, because the type is always written with its
        /// type argument.
        /// </summary>
        public bool BiddingStatus { get; set; }
    }
}
