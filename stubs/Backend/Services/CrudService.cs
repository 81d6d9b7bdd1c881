// Stand-in for the maker's backend: the operations its services share, over the in-memory store.
using System;
using System.Linq;
using System.Threading.Tasks;
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Infrastructure;

namespace Galsavel.Milefen.Backend.Services
{
    /// <summary>
    /// The operations most services share, over one table of the store. A service class derives
    /// from it; the contract's operations of these shapes are then served by these methods.
    /// </summary>
    public class CrudService<T> where T : class
    {
        protected readonly Store Store;

        public CrudService(Store store)
        {
            Store = store;
        }

        public Task<T> Get(Guid Id)
        {
            return Task.FromResult(Store.Get<T>(Id));
        }

        public Task<T> Get(AuditLog auditLog, Guid Id)
        {
            return Get(Id);
        }

        public Task<GridResult<T>> GetList()
        {
            return GetList((GridOptions)null);
        }

        public Task<GridResult<T>> GetList(AuditLog auditLog)
        {
            return GetList((GridOptions)null);
        }

        public Task<GridResult<T>> GetList(AuditLog auditLog, GridOptions options)
        {
            return GetList(options);
        }

        public virtual Task<GridResult<T>> GetList(GridOptions options)
        {
            return Task.FromResult(Store.Grid(Store.All<T>(), options));
        }

        /// <summary>
        /// Adds the row; a catalogue row whose name (&lt;TypeName&gt;Name) another row already has
        /// is refused.
        /// </summary>
        public virtual Task<T> Add(AuditLog auditLog, T entity)
        {
            CheckName(entity);
            return Task.FromResult(Store.Add(entity));
        }

        public virtual Task Update(AuditLog auditLog, T entity)
        {
            CheckName(entity);
            Store.Update(entity);
            return Task.CompletedTask;
        }

        public virtual Task Delete(AuditLog auditLog, T entity)
        {
            Store.Delete<T>(Store.Key(entity));
            return Task.CompletedTask;
        }

        private void CheckName(T entity)
        {
            var name = typeof(T).GetProperty(typeof(T).Name.Split('`')[0] + "Name");
            if (name == null || name.PropertyType != typeof(string) || name.GetValue(entity) == null) return;
            var value = (string)name.GetValue(entity);
            if (Store.All<T>().Any(r => Store.Key(r) != Store.Key(entity) && string.Equals((string)name.GetValue(r), value, StringComparison.OrdinalIgnoreCase)))
            {
                throw Store.Fault($"Ya existe un registro con el nombre {value}");
            }
        }
    }
}
