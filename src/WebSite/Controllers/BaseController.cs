/*
 * Serves as the shared base for the site's MVC controllers. It sets one authorization rule and one
 * exception filter for every controller that derives from it. It also flattens the nested filter
 * tree of a Kendo grid request into a flat list of simple field filters. A derived action calls
 * GetAllFilterDescriptors, which fills one shared list through the recursive walk.
 */
using System.Collections.Generic;
using Galsavel.Milefen.UI.WebAdmin;
using Galsavel.Milefen.UI.WebAdmin.Infraestructure;
using Kendo.Mvc;
using Kendo.Mvc.UI;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace WebSite.Controllers
{
    /// <summary>
    /// A user holding any one of these comma-separated roles is authorized.
    /// </summary>
    [Authorize(Roles = "DALTETECAdmin,DALTETECUser,DALTETECAnalyst,DALTETECDirector,DALTETECCoordinator")]
    [TypeFilter(typeof(DALTETECControlExceptionAttribute))]
    public class BaseController : Controller
    {
        public BaseController()
        {
        }

        /// <summary>
        /// The flat result drops the And/Or operators of composite filters. Only the individual
        /// field/operator/value conditions remain.
        /// </summary>
        protected List<FilterDescriptor> GetAllFilterDescriptors(DataSourceRequest request)
        {
            List<FilterDescriptor> allFilterDescriptors = new List<FilterDescriptor>();

            RecurseFilterDescriptors(request.Filters, allFilterDescriptors);

            return allFilterDescriptors;
        }

        /// <summary>
        /// Walks depth-first and appends leaves to the caller's list in request order. For example,
        /// [A, Composite(B, Composite(C))] yields [A, B, C]. Descriptors of any other type are
        /// skipped, and an empty list adds nothing.
        /// </summary>
        protected void RecurseFilterDescriptors(IList<IFilterDescriptor> requestFilters, List<FilterDescriptor> allFilterDescriptors)
        {
            foreach (IFilterDescriptor filter in requestFilters)
            {
                if (filter is FilterDescriptor)
                {
                    allFilterDescriptors.Add((FilterDescriptor)filter);
                }
                else if (filter is CompositeFilterDescriptor)
                {
                    RecurseFilterDescriptors(((CompositeFilterDescriptor)filter).FilterDescriptors, allFilterDescriptors);
                }
            }
        }
    }
}
