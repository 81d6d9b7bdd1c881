/*
 * Carries the token, address and report identifier a view needs to embed a report.
 */
using System;

namespace WebSite.Models.Extender
{
    public class PowerBIViewModel
    {
        public string EmbedToken { get; set; }
        public string EmbedURL { get; set; }
        public Guid ReportID { get; set; }
    }
}
