/*
 * Adapts the bidding entity for MVC forms. Most properties override the base only to add labels,
 * length limits and format hints, and they forward to the base so the domain object holds the
 * data. Supplier, Category, Customer and the two podium criteria fields are declared here as
 * auto-properties rather than overrides, so their values are kept on this model alone. The three
 * strings at the end carry text for the view and are not entity data.
 */
#region Usings

using System;
using System.ComponentModel.DataAnnotations;
using Galsavel.Milefen.Core.Domain.Bidding;
using Galsavel.Milefen.Core.Domain.IFF;
using Galsavel.Milefen.Core.Domain.Supplier;
using Galsavel.Milefen.Core.Domain.Customer;

#endregion

namespace WebSite.Models.Extender
{
    public class BiddingModel : Bidding<Guid>
    {
        #region Properties

        /// <summary>
        /// StringLength(50) is checked during model validation: a 51-character code leaves
        /// ModelState invalid but is not truncated, and the bound value still reaches the base
        /// setter.
        /// </summary>
        [Display(Name = "Código: ")]
        [StringLength(50)]
        public override string BiddingCode
        {
            get
            {
                return base.BiddingCode;
            }

            set
            {
                base.BiddingCode = value;
            }
        }
        
        [Key]
        public override Guid BiddingID
        {
            get
            {
                return base.BiddingID;
            }

            set
            {
                base.BiddingID = value;
            }
        }

        /// <summary>
        /// Up to 100 characters pass validation; DataType.Text only selects an editor template hint
        /// and performs no check of its own.
        /// </summary>
        [Display(Name = "Nombre: ")]
        [StringLength(100)]
        [DataType(DataType.Text)]
        public override string BiddingName
        {
            get
            {
                return base.BiddingName;
            }

            set
            {
                base.BiddingName = value;
            }
        }

        /// <summary>
        /// ApplyFormatInEditMode is set without a DataFormatString, so no custom format is actually
        /// applied to this boolean in display or edit mode.
        /// </summary>
        [Display(Name = "Es privada: ")]
        [DisplayFormat(ApplyFormatInEditMode = true)]
        public override bool BiddingIsPrivate
        {
            get
            {
                return base.BiddingIsPrivate;
            }

            set
            {
                base.BiddingIsPrivate = value;
            }
        }

        [Display(Name = "Tiene precio final: ")]
        [DisplayFormat(ApplyFormatInEditMode = true)]
        public override bool BiddingHasEndPrice
        {
            get
            {
                return base.BiddingHasEndPrice;
            }

            set
            {
                base.BiddingHasEndPrice = value;
            }
        }

        [Display(Name = "Comentario: ")]
        [DataType(DataType.Text)]
        public override string BiddingComment
        {
            get
            {
                return base.BiddingComment;
            }

            set
            {
                base.BiddingComment = value;
            }
        }

        /// <summary>
        /// Nullable, so the quantity can be left as null when no value is entered instead of
        /// forcing a number.
        /// </summary>
        [Display(Name = "Cantidad de elementos: ")]
        public override Nullable<int> BiddingItemsQuantity
        {
            get
            {
                return base.BiddingItemsQuantity;
            }

            set
            {
                base.BiddingItemsQuantity = value;
            }
        }

        /// <summary>
        /// The format shows day, month and four-digit year separated by slashes and hides the time
        /// of day. ApplyFormatInEditMode applies it inside edit inputs too, although the property
        /// still holds a full DateTime.
        /// </summary>
        [Display(Name = "Fecha inicial de la oferta: ")]
        [DataType(DataType.DateTime)]
        [DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public override DateTime? BiddingStartDate
        {
            get
            {
                return base.BiddingStartDate;
            }

            set
            {
                base.BiddingStartDate = value;
            }
        }

        /// <summary>
        /// Unlike the start date, this property has no DisplayFormat, so views render it with the
        /// current culture's default DateTime format, time included.
        /// </summary>
        [Display(Name = "Fecha final de la oferta: ")]
        [DataType(DataType.DateTime)]
        public override DateTime? BiddingEndDate
        {
            get
            {
                return base.BiddingEndDate;
            }

            set
            {
                base.BiddingEndDate = value;
            }
        }

        /// <summary>
        /// The status, currency, payment method and purchase method overrides take whole entity
        /// references, so a form that posts only an ID needs that ID resolved to an object before
        /// it is assigned here.
        /// </summary>
        [Display(Name = "Estado: ")]
        public override BiddingStatus<Guid> BiddingStatus
        {
            get
            {
                return base.BiddingStatus;
            }

            set
            {
                base.BiddingStatus = value;
            }
        }

        [Display(Name = "Moneda: ")]
        public override Currency<Guid> Currency
        {
            get
            {
                return base.Currency;
            }

            set
            {
                base.Currency = value;
            }
        }

        [Display(Name = "Método de pago: ")]
        public override PaymentMethod<Guid> PaymentMethod
        {
            get
            {
                return base.PaymentMethod;
            }

            set
            {
                base.PaymentMethod = value;
            }
        }

        [Display(Name = "Modalidad de compra: ")]
        public override PurchaseMethod<Guid> PurchaseMethod
        {
            get
            {
                return base.PurchaseMethod;
            }

            set
            {
                base.PurchaseMethod = value;
            }
        }

        /// <summary>
        /// These are auto-properties, not overrides. Values set here stay in this model's own
        /// backing fields and are not passed to the base entity.
        /// </summary>
        [Display(Name = "Proveedor: ")]
        public Supplier<Guid> Supplier { get; set; }

        [Display(Name = "Categoría: ")]
        public Category<Guid> Category { get; set; }

        [Display(Name = "Cliente: ")]
        public Customer<Guid> Customer { get; set; }


        #region Podium Criteria

        /// <summary>
        /// Podium criteria and template travel with the bidding so one form can pick them. Like
        /// Supplier above, they are stored only on this model.
        /// </summary>
        [Display(Name = "Criterio: ")]
        public PodiumCriteria<Guid> PodiumCriteria { get; set; }

        [Display(Name = "Plantilla: ")]
        public PodiumCriteriaTemplate<Guid> PodiumCriteriaTemplate { get; set; }

        #endregion

        /// <summary>
        /// The display name is a whole sentence, so a label helper for Privada renders that
        /// message. The string value of the property is separate and can stay empty.
        /// </summary>
        [Display(Name = "Esta oferta es Privada, no se puede invitar proveedores")]
        public string Privada { get; set; }
        /// <summary>
        /// Plain strings: nothing in this class parses or validates them as dates.
        /// </summary>
        public string fecha_inicio { get; set; }
        public string fecha_actual { get; set; }
        #endregion
    }   
}
