using System;

namespace Galsavel.Milefen.Core.FileManager
{
    /// <summary>
    /// A file of the file store: its folder, its name ("folder/file" when listed), its content and its
    /// container.
    /// </summary>
    public class FileDescriptor
    {
        public Guid IdFolder { get; set; }
        public string Name { get; set; }
        public byte[] FileData { get; set; }
        public string ContainerName { get; set; }
    }
}
