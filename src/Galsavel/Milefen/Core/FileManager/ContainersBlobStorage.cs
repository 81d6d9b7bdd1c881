namespace Galsavel.Milefen.Core.FileManager
{
    /// <summary>
    /// Blob storage containers; the member name is the container name.
    /// </summary>
    public enum ContainersBlobStorage
    {
        spanelstaff = 0
    }
}
