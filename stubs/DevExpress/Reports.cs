// Stand-in for DevExpress XtraReports: a report as data (name, data source and member), its layout
// storage extension and the object data source. It renders nothing.
using System.Collections.Generic;
using System.Reflection;
using System.Xml.Linq;
using Microsoft.WindowsAzure.Storage.Table;

namespace DevExpress.XtraReports.UI
{
    public class XtraReport
    {
        public string Name { get; set; }
        public object DataSource { get; set; }
        public string DataMember { get; set; }

        /// <summary>Writes the report's definition (name, data member, data source type) as XML.</summary>
        public void SaveLayoutToXml(string fileName) => Layout().Save(fileName);

        /// <summary>Writes the same definition to a stream.</summary>
        public void SaveLayoutToXml(System.IO.Stream stream) => Layout().Save(stream);

        private XDocument Layout()
        {
            return new XDocument(new XElement("XtraReport",
                new XAttribute("Name", Name ?? ""),
                new XAttribute("DataMember", DataMember ?? ""),
                new XAttribute("DataSource", DataSource?.GetType().FullName ?? "")));
        }
    }
}

namespace DevExpress.XtraReports.Web.Extensions
{
    /// <summary>Where report layouts are read and written; the site registers one for the whole process.</summary>
    public abstract class ReportStorageWebExtension
    {
        private static ReportStorageWebExtension global;

        public static void RegisterExtensionGlobal(ReportStorageWebExtension extension) => global = extension;

        public abstract bool CanSetData(string url);
        public abstract bool IsValidUrl(string url);
        public abstract byte[] GetData(string url);
        public abstract Dictionary<string, string> GetUrls();
        public abstract void SetData(XtraReports.UI.XtraReport report, string url);
        public abstract string SetNewData(XtraReports.UI.XtraReport report, string defaultUrl);
    }
}

namespace DevExpress.XtraReports.Web.Azure.WebDocumentViewer
{
    /// <summary>The Azure tables a document viewer keeps its documents and reports in.</summary>
    public interface IAzureServiceTableProvider
    {
        CloudTable GetDocumentTable();
        CloudTable GetReportTable();
    }
}

namespace DevExpress.DataAccess.ObjectBinding
{
    /// <summary>Reads the data a report binds to: DataMember (a property or a parameterless method) of DataSource.</summary>
    public class ObjectDataSource
    {
        public object DataSource { get; set; }
        public string Name { get; set; }
        public string DataMember { get; set; }
        /// <summary>What the last Fill read.</summary>
        public object Data { get; private set; }

        public void Fill()
        {
            if (DataSource == null || string.IsNullOrEmpty(DataMember)) { Data = DataSource; return; }
            const BindingFlags flags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static;
            System.Type type = DataSource as System.Type ?? DataSource.GetType();
            object target = DataSource is System.Type ? null : DataSource;
            PropertyInfo property = type.GetProperty(DataMember, flags);
            MethodInfo method = property == null ? type.GetMethod(DataMember, flags, null, System.Type.EmptyTypes, null) : null;
            if (property == null && method == null)
                throw new System.ArgumentException($"'{type.Name}' has no property or parameterless method '{DataMember}'.");
            Data = property != null ? property.GetValue(target) : method.Invoke(target, null);
        }
    }
}
