/*
 * Holds the form model for documents and the view model that lists them and carries a file name.
 * DocumentModel's overrides forward to Document<Guid> and add 250-character limits, Spanish labels
 * and the Key marker.
 */
using System;
using System.Collections.Generic;
using Galsavel.Milefen.Core.Domain.Membership;
using Galsavel.Milefen.Core.Infrastructure;
using Galsavel.Milefen.Core.Domain.IFF;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace WebSite.Models.Extender
{
    public class DocumentViewModel
    {
        public IEnumerable<Document<System.Guid>> ListOptions { get; set; }
        public DocumentModel Domain { get; set; }
        /// <summary>
        /// This is separate from Domain.FileName, so the page can carry a file name even when
        /// Domain is not set.
        /// </summary>
        public string FileName { get; set; }
        public GridResult<DomainObjectRole<Guid>> MemberShip { get; set; }
    }
    
    public class DocumentModel : Document<Guid>
    {
        [StringLength(250)]
        [DataType(DataType.Text)]
        [Display(Name = "Nombre: ")]
        public override string DocumentName { get => base.DocumentName; set => base.DocumentName = value; }

        [Key]
        public override Guid DocumentID { get => base.DocumentID; set => base.DocumentID = value; }

        [StringLength(250)]
        [DataType(DataType.Text)]
        [Display(Name = "Ruta: ")]
        public override string TemplatePath { get => base.TemplatePath; set => base.TemplatePath = value; }

        [Display(Name = "¿Tiene Plantilla?: ")]
        public override bool HasTemplate { get => base.HasTemplate; set => base.HasTemplate = value; }

        /// <summary>
        /// Declared without attributes, so it gets no length limit or label of its own.
        /// </summary>
        public override string FileName { get => base.FileName; set => base.FileName = value; }
    }

}
