namespace Galsavel.Milefen.UI.Services.Configuration
{
    /// <summary>
    /// Azure Functions that store and list the files of a folder.
    /// </summary>
    public class FileManagerConfig
    {
        public string FxFileManager { get; set; }
        public string FxGetUrlFileManager { get; set; }
        public string ContainerName { get; set; }
    }

    /// <summary>
    /// Azure Functions of the activity registry (events and notifications).
    /// </summary>
    public class RegActivityConfig
    {
        public string FxGetUrlRegActivation { get; set; }
        public string FxGetRegActivation { get; set; }
        public string FxGetEvents { get; set; }
    }

    public class TimezoneConfiguration
    {
        public int TimeZoneValue { get; set; }
        public bool IsAzureDeploy { get; set; }
    }
}
