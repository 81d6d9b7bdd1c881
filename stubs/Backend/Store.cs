// Stand-in for the maker's backend data layer: an in-memory store, seeded from seed.json, that
// every backend service of this stand-in works on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.ServiceModel;
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Infrastructure;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Galsavel.Milefen.Backend
{
    /// <summary>
    /// One table per domain type, keyed by the entity's "&lt;TypeName&gt;ID". Reads return copies
    /// whose references to other entities are filled from their tables.
    /// </summary>
    public class Store
    {
        private static readonly JsonSerializerSettings CloneSettings = new JsonSerializerSettings { ReferenceLoopHandling = ReferenceLoopHandling.Ignore };
        private readonly Dictionary<Type, List<object>> _tables = new Dictionary<Type, List<object>>();
        private readonly object _lock = new object();

        public static Store Load(string path)
        {
            var store = new Store();
            var types = typeof(AuditLog).Assembly.GetTypes().Where(t => t.IsClass && t.IsPublic).ToList();
            foreach (var table in JObject.Parse(File.ReadAllText(path)).Properties())
            {
                var type = types.FirstOrDefault(t => t.Name.Split('`')[0] == table.Name)
                    ?? throw new InvalidOperationException($"seed.json: unknown type {table.Name}");
                if (type.IsGenericTypeDefinition) type = type.MakeGenericType(typeof(Guid));
                foreach (var row in table.Value) store.Rows(type).Add(row.ToObject(type));
            }
            return store;
        }

        public List<T> All<T>()
        {
            lock (_lock) return Rows(typeof(T)).Select(r => (T)Resolve(r, 0)).ToList();
        }

        public T Get<T>(Guid id)
        {
            lock (_lock)
            {
                var row = Rows(typeof(T)).FirstOrDefault(r => Key(r) == id);
                return row == null ? default(T) : (T)Resolve(row, 0);
            }
        }

        public T Add<T>(T entity)
        {
            lock (_lock)
            {
                var key = KeyProperty(typeof(T));
                if ((Guid)key.GetValue(entity) == Guid.Empty) key.SetValue(entity, Guid.NewGuid());
                if (Rows(typeof(T)).Any(r => Key(r) == Key(entity))) throw Fault($"{Name(typeof(T))} ya existe");
                Rows(typeof(T)).Add(Clone(entity, typeof(T)));
                return Get<T>(Key(entity));
            }
        }

        /// <summary>
        /// Replaces the stored row; references to other entities (and lists of them) that the
        /// caller left null keep their stored value.
        /// </summary>
        public T Update<T>(T entity)
        {
            lock (_lock)
            {
                var rows = Rows(typeof(T));
                var index = rows.FindIndex(r => Key(r) == Key(entity));
                if (index < 0) throw Fault($"{Name(typeof(T))} no existe");
                var row = Clone(entity, typeof(T));
                foreach (var property in Properties(typeof(T)).Where(p => (IsEntity(p.PropertyType) || typeof(IEnumerable).IsAssignableFrom(p.PropertyType) && p.PropertyType != typeof(string)) && p.GetValue(row) == null))
                {
                    property.SetValue(row, property.GetValue(rows[index]));
                }
                rows[index] = row;
                return Get<T>(Key(entity));
            }
        }

        public void Delete<T>(Guid id)
        {
            lock (_lock)
            {
                if (Rows(typeof(T)).RemoveAll(r => Key(r) == id) == 0) throw Fault($"{Name(typeof(T))} no existe");
            }
        }

        /// <summary>
        /// Applies a grid's filters, sorts and page to the rows. Field names may name a member
        /// of a referenced entity (e.g. CityName on an address).
        /// </summary>
        public static GridResult<T> Grid<T>(IEnumerable<T> rows, GridOptions options)
        {
            var query = rows.ToList().AsEnumerable();
            if (options?.Filters != null)
            {
                foreach (var filter in options.Filters.Where(f => f.FilterDetail != null))
                {
                    query = query.Where(r => Matches(Find(r, filter.FilterDetail.Field, 0), filter)).ToList();
                }
            }
            if (options?.Sorts != null && options.Sorts.Count > 0)
            {
                IOrderedEnumerable<T> sorted = null;
                foreach (var sort in options.Sorts)
                {
                    Func<T, object> field = r => Find(r, sort.Field, 0);
                    var descending = sort.OrderBy == OrderOption.Descending;
                    sorted = sorted == null
                        ? (descending ? query.OrderByDescending(field) : query.OrderBy(field))
                        : (descending ? sorted.ThenByDescending(field) : sorted.ThenBy(field));
                }
                query = sorted;
            }
            var all = query.ToList();
            var page = all.AsEnumerable();
            if (options?.Paging != null && options.Paging.Size > 0)
            {
                page = page.Skip((Math.Max(options.Paging.Page, 1) - 1) * options.Paging.Size).Take(options.Paging.Size);
            }
            return new GridResult<T> { Data = page.ToList(), Total = all.Count };
        }

        public static FaultException<ExceptionDetail> Fault(string message)
        {
            return new FaultException<ExceptionDetail>(new ExceptionDetail(new Exception(message)), new FaultReason(message));
        }

        public static Guid Key(object entity)
        {
            return (Guid)KeyProperty(entity.GetType()).GetValue(entity);
        }

        private static bool Matches(object value, Filter filter)
        {
            var expected = filter.FilterDetail.Value ?? "";
            if (filter.IsBoolean) return value is bool b && b == (expected == "1");
            if (filter.IsDate) return value is DateTime d && d.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture) == expected;
            var text = Convert.ToString(value, CultureInfo.InvariantCulture) ?? "";
            return text.IndexOf(expected, StringComparison.OrdinalIgnoreCase) >= 0;
        }

        /// <summary>
        /// The value of the member with this name on the row, or else (when the row has none or
        /// it is empty) on the entities it references, nearest first.
        /// </summary>
        private static object Find(object row, string field, int depth)
        {
            if (row == null || depth > 3) return null;
            var own = row.GetType().GetProperty(field)?.GetValue(row);
            if (own != null) return own;
            foreach (var nested in Properties(row.GetType()).Where(p => IsEntity(p.PropertyType)))
            {
                var value = Find(nested.GetValue(row), field, depth + 1);
                if (value != null) return value;
            }
            return null;
        }

        private object Resolve(object row, int depth)
        {
            var copy = Clone(row, row.GetType());
            if (depth > 2) return copy;
            foreach (var property in Properties(copy.GetType()))
            {
                var value = property.GetValue(copy);
                if (value == null) continue;
                if (IsEntity(property.PropertyType) && KeyProperty(value.GetType()) != null)
                {
                    var stored = Rows(value.GetType()).FirstOrDefault(r => Key(r) == Key(value));
                    if (stored != null) property.SetValue(copy, Resolve(stored, depth + 1));
                }
            }
            return copy;
        }

        private List<object> Rows(Type type)
        {
            if (!_tables.TryGetValue(type, out var rows)) _tables[type] = rows = new List<object>();
            return rows;
        }

        private static object Clone(object entity, Type type)
        {
            return JsonConvert.DeserializeObject(JsonConvert.SerializeObject(entity, CloneSettings), type);
        }

        private static bool IsEntity(Type type)
        {
            return type.IsClass && type.Assembly == typeof(AuditLog).Assembly;
        }

        private static IEnumerable<PropertyInfo> Properties(Type type)
        {
            return type.GetProperties().Where(p => p.CanRead && p.CanWrite && p.GetIndexParameters().Length == 0);
        }

        private static PropertyInfo KeyProperty(Type type)
        {
            return type.GetProperty(Name(type) + "ID") ?? type.GetProperties().FirstOrDefault(p => p.PropertyType == typeof(Guid) && p.Name.EndsWith("ID"));
        }

        private static string Name(Type type)
        {
            return type.Name.Split('`')[0];
        }
    }
}
