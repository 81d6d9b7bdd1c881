/*
 * Adapts a category for MVC forms: a labelled name limited to 80 characters, a key Guid and an
 * integer weight. Every value forwards to the base entity.
 */
#region Usings

using System.ComponentModel.DataAnnotations;
using Galsavel.Milefen.Core.Domain.IFF;

#endregion

namespace WebSite.Models.Extender
{
    public class CategoryModel : Category<System.Guid>
    {
        #region Properties
        /// <summary>
        /// A name of 81 characters fails model validation but is not truncated.
        /// </summary>
        [StringLength(80)]
        [DataType(DataType.Text)]
        [Display(Name = "Categoría: ")]
        public override string CategoryName 
        { 
            get { return base.CategoryName; }
            set { base.CategoryName = value; }
        }
        
        [Key]
        public override System.Guid CategoryID 
        { 
            get { return base.CategoryID; }
            set { base.CategoryID = value; }
        }

        /// <summary>
        /// The weight is a plain int with no range attribute, so zero or negative weights pass
        /// validation.
        /// </summary>
        [Display(Name = "Peso categoría: ")]
        public override int CategoryWeight 
        { 
            get { return base.CategoryWeight; }
            set { base.CategoryWeight = value; }
        }
        #endregion
    } 
}
