using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Data;
using Galsavel.Milefen.Core.Domain.Bidding;
using Galsavel.Milefen.Core.Domain.Contract;
using Galsavel.Milefen.Core.Domain.Membership;
using Galsavel.Milefen.Core.Domain.PurchaseOrder;
using Galsavel.Milefen.Core.Infrastructure;
using Galsavel.Milefen.UI.Services.Contracts;

namespace Galsavel.Milefen.Backend.Services
{
    public class BiddingService : IBiddingService
    {
        private readonly Store _store;

        public BiddingService(Store store)
        {
            _store = store;
        }

        /// <summary>
        /// Biddings in a status and with a category; an empty id leaves that condition out.
        /// </summary>
        public Task<GridResult<Bidding<Guid>>> GetListByOtherValues(AuditLog auditLog, Guid BiddingStatusID, Guid CategoryID, string Value, GridOptions options = null)
        {
            var categories = _store.All<BiddingCategory<Guid>>();
            var rows = _store.All<Bidding<Guid>>()
                .Where(b => BiddingStatusID == Guid.Empty || b.BiddingStatus?.BiddingStatusID == BiddingStatusID)
                .Where(b => CategoryID == Guid.Empty || categories.Any(c => c.Bidding?.BiddingID == b.BiddingID && c.Category?.CategoryID == CategoryID));
            return Task.FromResult(Store.Grid(rows, options));
        }
    }

    public class ContractService : IContractService
    {
        private readonly Store _store;

        public ContractService(Store store)
        {
            _store = store;
        }

        /// <summary>
        /// Contracts in a status; an empty status gives every contract.
        /// </summary>
        public Task<GridResult<Contract<Guid>>> GetListParent(AuditLog auditLog, Guid ContractStatusID, GridOptions options = null)
        {
            var rows = _store.All<Contract<Guid>>().Where(c => ContractStatusID == Guid.Empty || c.ContractStatus?.ContractStatusID == ContractStatusID);
            return Task.FromResult(Store.Grid(rows, options));
        }

        public Task<Contract<Guid>> Get(AuditLog auditLog, Guid Id)
        {
            return Task.FromResult(_store.Get<Contract<Guid>>(Id));
        }
    }

    public class PurchaseOrderService : IPurchaseOrderService
    {
        private readonly Store _store;

        public PurchaseOrderService(Store store)
        {
            _store = store;
        }

        /// <summary>
        /// Purchase orders in a status; an empty status gives every order.
        /// </summary>
        public Task<GridResult<PurchaseOrder<Guid>>> GetListParent(AuditLog auditLog, Guid PurchaseOrderStatusID, GridOptions options = null)
        {
            var rows = _store.All<PurchaseOrder<Guid>>().Where(p => PurchaseOrderStatusID == Guid.Empty || p.PurchaseOrderStatus?.PurchaseOrderStatusID == PurchaseOrderStatusID);
            return Task.FromResult(Store.Grid(rows, options));
        }

        public Task<PurchaseOrder<Guid>> Get(AuditLog auditLog, Guid Id)
        {
            return Task.FromResult(_store.Get<PurchaseOrder<Guid>>(Id));
        }
    }

    public class RoleService : IRoleService
    {
        private readonly Store _store;

        public RoleService(Store store)
        {
            _store = store;
        }

        public Task<GridResult<Role<Guid>>> GetList(AuditLog auditLog)
        {
            return Task.FromResult(Store.Grid(_store.All<Role<Guid>>(), null));
        }
    }

    public class MenuRoleService : IMenuRoleService
    {
        private readonly Store _store;

        public MenuRoleService(Store store)
        {
            _store = store;
        }

        /// <summary>
        /// The visible menu entries of a role.
        /// </summary>
        public Task<List<MenuRole<Guid>>> GetMenuRoleRbyRole(AuditLog auditLog, Guid RoleID)
        {
            return Task.FromResult(_store.All<MenuRole<Guid>>().Where(m => m.Role?.RoleID == RoleID && m.MenuRoleVisible).ToList());
        }
    }

    public class DomainObjectRoleService : IDomainObjectRoleService
    {
        private readonly Store _store;

        public DomainObjectRoleService(Store store)
        {
            _store = store;
        }

        /// <summary>
        /// The permission rows of a role on the objects of one screen, the domain entity named
        /// after the view.
        /// </summary>
        public Task<GridResult<DomainObjectRole<Guid>>> GetInformation(AuditLog auditLog, string Role, Modulos Modulo, Vistas Vista, GridOptions options = null)
        {
            var rows = _store.All<DomainObjectRole<Guid>>()
                .Where(p => p.Role?.RoleName == Role && p.DomainObject?.DomainEntity?.DomainEntityName == Vista.ToString());
            return Task.FromResult(Store.Grid(rows, options));
        }
    }
}
