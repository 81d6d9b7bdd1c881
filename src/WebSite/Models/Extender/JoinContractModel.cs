/*
 * Models the link between a principal contract and a contract joined to it, plus the view model
 * used to join them. JoinContractModel marks its ID as key and forwards both contract references
 * to JoinContract<Guid> with no further annotations.
 */
using System;
using System.Collections.Generic;
using Galsavel.Milefen.Core.Domain.Membership;
using Galsavel.Milefen.Core.Infrastructure;
using Galsavel.Milefen.Core.Domain.IFF;
using Galsavel.Milefen.Core.Domain.Customer;
using Galsavel.Milefen.Core.Domain.Contract;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace WebSite.Models.Extender
{
    public class JoinContractViewModel
    {
        public Models.Extender.JoinContractModel Domain { get; set; }
        public IEnumerable<JoinContract<System.Guid>> ListOptions { get; set; }
        public Guid Identifier { get; set; }
        public Guid ContractID { get; set; }
        public Guid BiddingID { get; set; }
        public bool IsJoin { get; set; }
        /// <summary>
        /// ListContracts is a List of Contract records, kept apart from ListOptions, which holds
        /// the existing JoinContract links.
        /// </summary>
        public List<Contract<System.Guid>> ListContracts { get; set; }
        public GridResult<DomainObjectRole<Guid>> MemberShip { get; set; }

    }

    public class JoinContractModel : JoinContract<Guid>
    {
        [Key]
        public override Guid JoinContractID { get => base.JoinContractID; set => base.JoinContractID = value; }
        /// <summary>
        /// The principal side and the joined side are both full Contract objects, not IDs.
        /// </summary>
        public override Contract<Guid> Contract_Principal { get => base.Contract_Principal; set => base.Contract_Principal = value; }
        public override Contract<Guid> Contract_Join { get => base.Contract_Join; set => base.Contract_Join = value; }
    }
}
