/*
 * Gives subclasses a Call method that runs one operation of contract T on a fresh channel.
 * Factories are cached statically per T and per endpoint and are built from the ProxyConfig of the
 * agent that first reaches that endpoint. Each factory installs DomainSurrogate so that outgoing
 * web models are sent as their domain base types.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Linq;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.Threading.Tasks;
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.UI.Services.Configuration;

namespace Galsavel.Milefen.UI.Services
{
    /// <summary>
    /// Base of every backend client: one cached channel factory per endpoint, built on a
    /// BasicHttpBinding with the shared proxy settings. Each call opens a channel, awaits the
    /// operation and closes the channel (aborts it on error).
    /// </summary>
    public class ServiceAgent<T> where T : class
    {
        /// <summary>
        /// The field is static per closed generic type, so agents for different T never share
        /// factories. All agents for one T and one endpoint do share a factory, whatever their own
        /// ProxyConfig.
        /// </summary>
        private static readonly ConcurrentDictionary<string, ChannelFactory<T>> Factories = new ConcurrentDictionary<string, ChannelFactory<T>>();
        private readonly string _endpoint;
        private readonly ProxyConfig _proxyConfig;

        public ServiceAgent(string endpoint, ProxyConfig proxyConfig)
        {
            _endpoint = endpoint;
            // A null config becomes a new ProxyConfig, so CreateFactory can read its fields
            // without null checks.
            _proxyConfig = proxyConfig ?? new ProxyConfig();
        }

        protected async Task<TResult> Call<TResult>(Func<T, Task<TResult>> operation)
        {
            // When first calls race, GetOrAdd may run CreateFactory more than once, but only one
            // factory is kept; a new channel is still created for each call.
            var channel = Factories.GetOrAdd(_endpoint, CreateFactory).CreateChannel();
            try
            {
                // Close comes after the await so the channel stays open until the reply arrives;
                // if the operation or Close throws, the catch aborts the channel instead.
                var result = await operation(channel);
                ((IClientChannel)channel).Close();
                return result;
            }
            catch
            {
                ((IClientChannel)channel).Abort();
                throw;
            }
        }

        protected Task Call(Func<T, Task> operation)
        {
            // Wraps a result-less operation so it returns true and gets the same close and abort
            // handling.
            return Call(async channel => { await operation(channel); return true; });
        }

        private ChannelFactory<T> CreateFactory(string endpoint)
        {
            var binding = new BasicHttpBinding(BasicHttpSecurityMode.None);
            // Each limit is applied only when it is positive, and each timeout only when it is
            // longer than zero; otherwise the binding default stays. Example: maxBufferSize 0
            // keeps the default, while 1048576 sets it to 1 MB.
            if (_proxyConfig.maxBufferPoolSize > 0) binding.MaxBufferPoolSize = _proxyConfig.maxBufferPoolSize;
            if (_proxyConfig.maxBufferSize > 0) binding.MaxBufferSize = _proxyConfig.maxBufferSize;
            if (_proxyConfig.maxReceivedMessageSize > 0) binding.MaxReceivedMessageSize = _proxyConfig.maxReceivedMessageSize;
            if (_proxyConfig.openTimeout > TimeSpan.Zero) binding.OpenTimeout = _proxyConfig.openTimeout;
            if (_proxyConfig.closeTimeout > TimeSpan.Zero) binding.CloseTimeout = _proxyConfig.closeTimeout;
            if (_proxyConfig.sendTimeout > TimeSpan.Zero) binding.SendTimeout = _proxyConfig.sendTimeout;
            if (_proxyConfig.receiveTimeout > TimeSpan.Zero) binding.ReceiveTimeout = _proxyConfig.receiveTimeout;
            if (_proxyConfig.maxDepth > 0) binding.ReaderQuotas.MaxDepth = _proxyConfig.maxDepth;
            if (_proxyConfig.maxStringContentLength > 0) binding.ReaderQuotas.MaxStringContentLength = _proxyConfig.maxStringContentLength;
            if (_proxyConfig.maxArrayLength > 0) binding.ReaderQuotas.MaxArrayLength = _proxyConfig.maxArrayLength;
            if (_proxyConfig.maxBytesPerRead > 0) binding.ReaderQuotas.MaxBytesPerRead = _proxyConfig.maxBytesPerRead;
            if (_proxyConfig.maxNameTableCharCount > 0) binding.ReaderQuotas.MaxNameTableCharCount = _proxyConfig.maxNameTableCharCount;

            var factory = new ChannelFactory<T>(binding, new EndpointAddress(endpoint));
            if (!string.IsNullOrEmpty(_proxyConfig.UserName))
            {
                factory.Credentials.UserName.UserName = _proxyConfig.UserName;
                factory.Credentials.UserName.Password = _proxyConfig.Password;
            }
            // The behaviors are changed before the factory is returned, because the factory opens
            // on the first CreateChannel and later changes would not be picked up.
            foreach (var operation in factory.Endpoint.Contract.Operations)
            {
                var serializer = operation.OperationBehaviors.OfType<DataContractSerializerOperationBehavior>().FirstOrDefault();
                if (serializer != null) serializer.SerializationSurrogateProvider = new DomainSurrogate();
            }
            return factory;
        }

        /// <summary>
        /// The web site's models derive from the domain classes and add only annotations. They are
        /// sent as their domain base class, which is the type the backend knows.
        /// </summary>
        private class DomainSurrogate : ISerializationSurrogateProvider
        {
            /// <summary>
            /// Maps a type to the type written on the wire. Types from System.Collections.Generic
            /// get their arguments mapped recursively. Other types are walked up their base chain
            /// to the first type from the AuditLog assembly, or kept as they are if there is none.
            /// Example: List&lt;M&gt;, with M deriving from domain class D, becomes List&lt;D&gt;.
            /// </summary>
            public Type GetSurrogateType(Type type)
            {
                if (type.IsGenericType && type.GetGenericTypeDefinition().Namespace == "System.Collections.Generic")
                {
                    var arguments = type.GetGenericArguments().Select(GetSurrogateType).ToArray();
                    // Interfaces are kept as declared; concrete collections are rebuilt, so
                    // Dictionary<string, M> becomes Dictionary<string, D>.
                    return type.IsInterface ? type : type.GetGenericTypeDefinition().MakeGenericType(arguments);
                }
                var domain = type;
                while (domain.BaseType != null && domain.Assembly != typeof(AuditLog).Assembly) domain = domain.BaseType;
                if (domain.Assembly == typeof(AuditLog).Assembly) return domain;
                return type;
            }

            /// <summary>
            /// Null and exact type matches pass through, and lists are refilled item by item.
            /// Anything else is shallow-copied into a new targetType instance through its public
            /// read-write, non-indexed properties; fields are not copied.
            /// </summary>
            public object GetObjectToSerialize(object obj, Type targetType)
            {
                if (obj == null || obj.GetType() == targetType) return obj;
                if (obj is IEnumerable items && typeof(IList).IsAssignableFrom(targetType))
                {
                    var list = (IList)Activator.CreateInstance(targetType);
                    foreach (var item in items) list.Add(item);
                    return list;
                }
                // targetType needs a public parameterless constructor; each property exists on obj
                // because targetType is one of its base types.
                var copy = Activator.CreateInstance(targetType);
                foreach (var property in targetType.GetProperties().Where(p => p.CanRead && p.CanWrite && p.GetIndexParameters().Length == 0))
                {
                    property.SetValue(copy, property.GetValue(obj));
                }
                return copy;
            }

            /// <summary>
            /// Replies are passed through untouched; only outgoing objects are mapped.
            /// </summary>
            public object GetDeserializedObject(object obj, Type targetType)
            {
                return obj;
            }
        }
    }
}
