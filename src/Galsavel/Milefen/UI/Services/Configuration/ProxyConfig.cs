/*
 * A plain settings holder that each client constructor shown here passes on to the ServiceAgent
 * base. It has no validation and no defaults, so an unset size stays 0 and an unset timeout stays
 * TimeSpan.Zero.
 */
using System;

namespace Galsavel.Milefen.UI.Services.Configuration
{
    /// <summary>
    /// Credentials, message sizes and timeouts shared by every backend client.
    /// </summary>
    public class ProxyConfig
    {
        public string UserName { get; set; }
        public string Password { get; set; }
        public long maxBufferPoolSize { get; set; }
        public int maxBufferSize { get; set; }
        public long maxReceivedMessageSize { get; set; }
        /// <summary>
        /// All four timeouts are TimeSpan values.
        /// </summary>
        public TimeSpan openTimeout { get; set; }
        public TimeSpan closeTimeout { get; set; }
        public TimeSpan sendTimeout { get; set; }
        public TimeSpan receiveTimeout { get; set; }
        public int maxDepth { get; set; }
        public int maxStringContentLength { get; set; }
        public int maxArrayLength { get; set; }
        public int maxBytesPerRead { get; set; }
        public int maxNameTableCharCount { get; set; }
    }
}
