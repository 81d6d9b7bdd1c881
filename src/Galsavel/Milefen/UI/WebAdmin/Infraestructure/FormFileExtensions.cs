/*
 * Reads an uploaded form file fully into memory and returns its bytes as a new array.
 */
using System.IO;
using Microsoft.AspNetCore.Http;

namespace Galsavel.Milefen.UI.WebAdmin.Infraestructure.Extensions
{
    public static class FormFileExtensions
    {
        /// <summary>
        /// The uploaded file's bytes.
        /// </summary>
        public static byte[] Data(this IFormFile file)
        {
            // ToArray copies the buffer, so the bytes outlive the disposed stream.
            using (var stream = new MemoryStream())
            {
                file.CopyTo(stream);
                return stream.ToArray();
            }
        }
    }
}
