/*
 * Carries everything a purchase order screen binds to. The view model wraps the order being edited
 * as Domain with the existing orders, contract lists, product lines, two grids of role entries and
 * many plain identifiers and flags. These let the form post choices, such as supplier, status,
 * reason, company or address, as Guids or bools instead of entities. The model subclass attaches
 * the key mark, labels and length limits to some of the order's members and forwards all
 * overridden members to the base entity. It also adds two members of its own.
 */
using Galsavel.Milefen.Core.Domain.Membership;
using Galsavel.Milefen.Core.Domain.PurchaseOrder;
using Galsavel.Milefen.Core.Infrastructure;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Galsavel.Milefen.Core.Domain.IFF;
using Galsavel.Milefen.Core.Domain.Product;
using Galsavel.Milefen.Core.Domain.Contract;

namespace WebSite.Models.Extender
{
    public class PurchaseOrderViewModel
    {
        #region Properties
        public IEnumerable<PurchaseOrder<Guid>> ListOptions { get; set; }
        public PurchaseOrderModel Domain { get; set; }
        public Guid Identifier { get; set; }
        /// <summary>
        /// ContractStatus is held as an entity, unlike the surrounding selections, which are Guids.
        /// </summary>
        public ContractStatus<Guid> ContractStatus { get; set; }
        public Guid ContractID { get; set; }
        public Guid SupplierID { get; set; }
        public Guid PurchaseOrderStatusID { get; set; }
        public Guid SendedID { get; set; }
        public bool EditProducts { get; set; }
        /// <summary>
        /// List rather than IEnumerable, so code can add lines or reach them by index.
        /// </summary>
        public List<PurchaseOrderProduct<Guid>> ListPurchaseOrderProduct { get; set; }
        public List<Contract<Guid>> ListContract { get; set; }
        public bool PurchaseOrderCanceled { get; set; }
        public bool ExcelMode { get; set; }
        public bool ExcelError { get; set; }
        public Guid LogisticCompanyID { get; set; }
        public bool Excel { get; set; }
        public bool auto_code { get; set; }
        /// <summary>
        /// Two separate grids of role entries, so one screen can show two role sets side by side.
        /// </summary>
        public GridResult<DomainObjectRole<Guid>> MemberShip { get; set; }
        public GridResult<DomainObjectRole<Guid>> MemberShipAux { get; set; }

        public Guid BiddingID { get; set; }
        public bool LogisticOperator { get; set; }
        public Guid CustomerID { get; set; }
        public Guid AddressID { get; set; }
        public bool HasJoined { get; set; }
        public IEnumerable<JoinContract<Guid>> ContractsJoined { get; set; }

        public bool IsAward { get; set; }
        public Guid PurchaseOrderReasonID { get; set; }
        public string PurchaseOrderReasonComment { get; set; }
        public string URI { get; set; }
        public Guid UserReceivedID { get; set; }

        public Guid CompanyID { get; set; }
        /// <summary>
        /// The order being edited, as loaded with its details.
        /// </summary>
        public PurchaseOrder<Guid> PurchaseOrderGridDetails { get; set; }

        #endregion
    }

    public class PurchaseOrderModel : PurchaseOrder<Guid>
    {
        #region Properties
        [Key()]
        public override Guid PurchaseOrderID
        {
            get
            {
                return base.PurchaseOrderID;
            }
            set
            {
                base.PurchaseOrderID = value;
            }
        }

        /// <summary>
        /// The description allows up to 250 characters, five times the 50 allowed for the code
        /// below. Null passes both checks.
        /// </summary>
        [Display(Name = "Descripción: ")]
        [StringLength(250), DataType(DataType.Text)]
        public override string PurchaseOrderName
        {
            get
            {
                return base.PurchaseOrderName;
            }
            set
            {
                base.PurchaseOrderName = value;
            }
        }

        [Display(Name = "Código: ")]
        [StringLength(50), DataType(DataType.Text)]
        public override string PurchaseOrderCode
        {
            get
            {
                return base.PurchaseOrderCode;
            }
            set
            {
                base.PurchaseOrderCode = value;
            }
        }
        /// <summary>
        /// The overrides without attributes forward to the base entity and add no validation of
        /// their own.
        /// </summary>
        public override PurchaseOrderStatus<Guid> PurchaseOrderStatus { get => base.PurchaseOrderStatus; set => base.PurchaseOrderStatus = value; }
        public override Contract<Guid> Contract { get => base.Contract; set => base.Contract = value; }
        /// <summary>
        /// ListContract and PurchaseOrderProduct are declared here rather than overridden. They
        /// live only on this subclass and are absent from a plain PurchaseOrder instance. The view
        /// model also has its own ListContract, so the two lists are independent.
        /// </summary>
        public List<Contract<Guid>> ListContract { get; set; }
        public PurchaseOrderProduct<Guid> PurchaseOrderProduct { get; set; }
        /// <summary>
        /// The creation date is a non-nullable DateTime, so a missing form value binds as
        /// DateTime.MinValue.
        /// </summary>
        [Display(Name = "Fecha de Creación: ")]
        public override DateTime PurchaseOrderDate { get => base.PurchaseOrderDate; set => base.PurchaseOrderDate = value; }
        public override Galsavel.Milefen.Core.Domain.Customer.CustomerAddress<Guid> CustomerAddress { get => base.CustomerAddress; set => base.CustomerAddress = value; }
        public override Galsavel.Milefen.Core.Domain.Supplier.Supplier<Guid> Supplier { get => base.Supplier; set => base.Supplier = value; }
        public override string URI { get => base.URI; set => base.URI = value; }
        public override bool isexcel { get => base.isexcel; set => base.isexcel = value; }
        [Display(Name = "Razón de estado: ")]
        public override string PurchaseOrderStatusReason { get => base.PurchaseOrderStatusReason; set => base.PurchaseOrderStatusReason = value; }
        public override bool IsAward { get => base.IsAward; set => base.IsAward = value; }
        public override PurchaseOrderReason<Guid> PurchaseOrderReason { get => base.PurchaseOrderReason; set => base.PurchaseOrderReason = value; }
        public override string PurchaseOrderReasonComment { get => base.PurchaseOrderReasonComment; set => base.PurchaseOrderReasonComment = value; }

        #endregion

        #region Constructors

        #endregion
    }
}
