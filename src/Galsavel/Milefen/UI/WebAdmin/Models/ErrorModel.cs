/*
 * Holds a title and an error message, both plain settable strings.
 */
namespace Galsavel.Milefen.UI.WebAdmin.Models
{
    public class ErrorModel
    {
        public string Title { get; set; }

        public string Error { get; set; }
    }
}
