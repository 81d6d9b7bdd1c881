/*
 * Holds the data for a view component: option lists of T, one filtered by status, a model name, an
 * id, a city, and selected and enabled flags.
 */
using System;
using System.Collections.Generic;
using Galsavel.Milefen.UI.WebAdmin.Models;

namespace WebSite.ViewComponents
{
    public class ViewModelComponent<T>
    {
        public IEnumerable<T> ListOptions { get; set; }
        public IEnumerable<T> OptionsByStatus { get; set; }
        public string NameModel { get; set; }
        public Guid Id { get; set; }
        public Galsavel.Milefen.Core.Domain.IFF.City<Guid> CityGet { get; set; }
        public bool Selected { get; set; } 
        public bool Enable { get; set; }
    }
}
