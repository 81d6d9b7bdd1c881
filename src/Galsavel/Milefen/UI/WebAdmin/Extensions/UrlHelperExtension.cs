/*
 * Appends a cache-busting parameter to static content URLs, built from the last write time of the
 * file under the web root. HostingEnvironment must be assigned before the first call.
 */
using Microsoft.AspNetCore.Hosting;
using System;
using System.IO;
using System.Text;

namespace Galsavel.Milefen.UI.WebAdmin.Extensions
{
    public static class UrlHelperExtension
    {
        public static IHostingEnvironment HostingEnvironment { get; set; }

        public static string VersionedContent(this Microsoft.AspNetCore.Mvc.IUrlHelper urlHelper, string contentPath)
        {
            var sb = new StringBuilder(contentPath);
            // Uses & when the path already has a query and ? otherwise, e.g. "~/css/site.css"
            // becomes "~/css/site.css?m=<timestamp>".
            sb.AppendFormat("{0}m={1}", (contentPath.IndexOf('?') >= 0 ? '&' : '?'), getModifiedDate(contentPath));
            return urlHelper.Content(sb.ToString());
        }

        private static string getModifiedDate(string contentPath)
        {
            var date = File.GetLastWriteTime(HostingEnvironment.WebRootPath + PreparePath(contentPath)).ToString("yyyyMMddhhmmssfff");
            return date;
        }

        private static string PreparePath(string contentPath)
        {
            return contentPath.TrimStart('~');
        }
    }
}
