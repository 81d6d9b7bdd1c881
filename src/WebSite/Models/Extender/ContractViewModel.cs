using Galsavel.Milefen.Core.Domain.Bidding;
using Galsavel.Milefen.Core.Domain.Contract;
using Galsavel.Milefen.Core.Domain.Membership;
using Galsavel.Milefen.Core.Domain.Product;
using Galsavel.Milefen.Core.Infrastructure;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;

namespace WebSite.Models.Extender
{
    /// <summary>
    /// Model related to the Contract Controller and views
    /// </summary>
    public class ContractViewModel
    {
        /// <summary>
        /// Flag bound from the form; this model does not set it.
        /// </summary>
        public bool AutoCode { get; set; }
        public IEnumerable<Contract<Guid>> ListOptions { get; set; }

        public string NameModel { get; set; }
        /// <summary>
        /// Domain of Contract Models
        /// </summary>
        /// <value>Contract Domain</value>
        public ContractModel Domain { get; set; }

        /// <summary>
        /// ID of the currency
        /// </summary>
        /// <value>Currency ID</value>
        public Guid CurrencyID { get; set; }

        /// <summary>
        /// ID of the Payment method related to the Contrac Model
        /// </summary>
        /// <value>Contract Payment Method ID</value>
        public Guid PaymentMethodID { get; set; }

        /// <summary>
        /// ID related to the route. 
        /// </summary>
        /// <value>
        /// ID according to the route
        /// </value>
        public Guid Identifier { get; set; }

        /// <summary>
        /// Posted as a bare ID, while Identifier holds the ID from the route; the two can differ.
        /// </summary>
        public Guid ContractID { get; set; }

        public Guid BiddingID { get; set; }

        public Guid ProductID { get; set; }

        public string CodeNameModel { get; set; }

        public string CommentsModel { get; set; }

        public Guid ContractSupplierStatusID { get; set; }

        public Guid ContractStatusID { get; set; }

        public bool ContractCanceled { get; set; }

        /// <summary>
        /// Separate from ListOptions so one view can show the full list and a list filtered by
        /// status.
        /// </summary>
        public IEnumerable<Contract<Guid>> ContractsByStatus { get; set; }


        public GridResult<DomainObjectRole<Guid>> MemberShip { get; set; }

        /// <summary>
        /// Second role grid, kept apart from MemberShip for the contract level.
        /// </summary>
        public GridResult<DomainObjectRole<Guid>> MemberShipContract { get; set; }

        public List<BiddinOfferSupplier<Guid>> lstsupplier { get; set; }

        public string ProductName { get; set; }

        public bool SubTabVisible { get; set; }

        public bool HasJoined { get; set; }

        public bool CanJoin { get; set; }

        /// <summary>
        /// Despite the name this is a flag, not a company type object.
        /// </summary>
        public bool CompanyType { get; set; }

        public Guid SupplierID { get; set; }

        public List<Contract<Guid>> ListContracts { get; set; }

        public Guid ReasonID { get; set; }

        /// <summary>
        /// Mirrors ContractModel.AutomaticContractAgree so the flag can be posted outside Domain.
        /// </summary>
        public bool AutomaticContractAgree { get; set; }

        public Guid CompanyID { get; set; }
    }


}
