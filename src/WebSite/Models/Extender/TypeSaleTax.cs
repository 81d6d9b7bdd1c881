/*
 * Prepares sales-tax-type data for views. TypeSaleTaxViewModel carries the record being edited, a
 * list of option entities and a grid result of membership roles. TypeSaleTaxModel forwards every
 * property to the domain base class and only adds validation and display metadata.
 */
using Galsavel.Milefen.Core.Domain.IFF;
using Galsavel.Milefen.Core.Domain.Membership;
using Galsavel.Milefen.Core.Infrastructure;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace WebSite.Models.Extender
{
    /// <summary>
    /// None of the three properties is initialized, so each stays null until the controller assigns
    /// it.
    /// </summary>
    public class TypeSaleTaxViewModel
    {
        public TypeSaleTaxModel Domain { get; set; }
        public IEnumerable<TypeSaleTax<Guid>> ListOptions { get; set; }
        public GridResult<DomainObjectRole<Guid>> MemberShip { get; set; }
    }

    public class TypeSaleTaxModel : TypeSaleTax<Guid>
    {

        /// <summary>
        /// StringLength(80) makes model validation reject names longer than 80 characters.
        /// DataType.Text only hints how the field is rendered.
        /// </summary>
        [StringLength(80), DataType(DataType.Text), Display(Name = "Tipo de impuesto: ")]
        public override string TypeSaleTaxName
        {
            get => base.TypeSaleTaxName;
            set => base.TypeSaleTaxName = value;
        }

        [Key]
        public override Guid TypeSaleTaxID
        {
            get => base.TypeSaleTaxID;
            set => base.TypeSaleTaxID = value;
        }
        
        /// <summary>
        /// The value is nullable and has no Required or Range attribute, so an empty value passes
        /// validation and its scale is not checked here.
        /// </summary>
        [Display(Name = "Porcentaje: ")]

        public override decimal? TypeSaleTaxPercent
        {
            get => base.TypeSaleTaxPercent;
            set => base.TypeSaleTaxPercent = value;
        }

        [Display(Name = "Estado: ")]
        public override bool TypeSaleTaxState
        {
            get => base.TypeSaleTaxState;
            set => base.TypeSaleTaxState = value;
        }
        
    }
}
