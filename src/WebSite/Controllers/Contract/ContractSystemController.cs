/*
 * Gives the contract screens their dependencies. The constructor stores the injected contract,
 * bidding, company and configuration services in read-only fields and creates a grid helper. It
 * also prepares an audit log entry stamped with the company identifier from the Azure AD options,
 * so later actions can record what they do. No data is loaded and no service is called during
 * construction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using ExcelDataReader;
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Domain.Contract;
using Galsavel.Milefen.UI.Services.Contracts;
using Galsavel.Milefen.UI.WebAdmin.Infraestructure;
using Kendo.Mvc.Extensions;
using Kendo.Mvc.UI;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Options;
using WebSite.Models;
using WebSite.Models.Extender;

namespace WebSite.Controllers.Contract
{
    public partial class ContractSystemController : BaseController
    {
        /// <summary>
        /// The service fields are readonly and assigned only in the constructor, so every request
        /// served by this controller instance uses the same injected implementations.
        /// </summary>
        private readonly IContractService _service;
        private readonly IContractCategoryService _servicecategory;
        private readonly IContractCustomerService _servicecustomer;
        private readonly IContractProductService _serviceproduct;
        private readonly IBiddingService _serviceBidding;
        private readonly IContractStatusService _ContractStatusService;
        private readonly IBiddinOfferSupplierService _BiddingOfferSupplier;
        private readonly IAwardedOptionService _AwardedOptionService;
        private readonly IFeatureConfigurationCompanyService _ConfigurationTableService;

        private readonly IDomainObjectRoleService _serviceMemberShip;
        private readonly IDocumentTypeService _ServiceDocumentType;

        private readonly IJoinContractService _ServiceJoinContract;
        private readonly ICompanyServices _CompanyService;
        private readonly IContractBlockService _ContractBlockService;

        /// <summary>
        /// Not injected: the constructor creates a new grid helper for each controller instance.
        /// </summary>
        private readonly GridInfraestructure _GridInfraestructure;
        private readonly IConcurrenceService _ConcurrenceService;

        /// <summary>
        /// Assigned only in the constructor, with CompanyID and App already filled in, so any entry
        /// built from it starts out tagged with this company and the back-office application.
        /// </summary>
        private AuditLog auditLog;
        /// <summary>
        /// Keeps the options value read once at construction, so later reads in this instance see
        /// the same settings object.
        /// </summary>
        private AzureAdOptions azureAdOptions;

        /// <summary>
        /// The container resolves every parameter. The order of the parameters does not match the
        /// order of the assignments below, for example serviceConcurrence comes before
        /// serviceDocumentType, but each one is matched to its field by name, so that order has no
        /// effect.
        /// </summary>
        public ContractSystemController(IContractService service,
                                        IContractCategoryService categoryservice,
                                        IContractCustomerService customerservice,
                                        IContractProductService productservice,
                                        IBiddingService biddingservice,
                                        IContractStatusService contractstatusService,
                                        IBiddinOfferSupplierService BiddingOfferSupplier,
                                        IAwardedOptionService AwardedOptionService,
                                        IFeatureConfigurationCompanyService ConfigurationTableService,
                                        IDomainObjectRoleService serviceMemberShip,
                                        IConcurrenceService serviceConcurrence,
                                        IDocumentTypeService serviceDocumentType,
                                        IJoinContractService ServiceJoinContract,
                                        ICompanyServices ServiceCompany,
                                        IContractBlockService ContractBlockService,
                                        IOptions<AzureAdOptions> _AzureAdOptions)
        {
            _service = service;
            _servicecategory = categoryservice;
            _servicecustomer = customerservice;
            _serviceproduct = productservice;
            _serviceBidding = biddingservice;
            _ContractStatusService = contractstatusService;
            _BiddingOfferSupplier = BiddingOfferSupplier;
            _AwardedOptionService = AwardedOptionService;
            _ConfigurationTableService = ConfigurationTableService;
            _serviceMemberShip = serviceMemberShip;
            _ServiceDocumentType = serviceDocumentType;
            _ConcurrenceService = serviceConcurrence;
            _ServiceJoinContract = ServiceJoinContract;
            _CompanyService = ServiceCompany;
            _ContractBlockService = ContractBlockService;
            _GridInfraestructure = new GridInfraestructure();

            // Guid.Parse throws if CompanyID is null or not a valid GUID, so a bad setting makes
            // the controller fail to build before any action runs.
            azureAdOptions = _AzureAdOptions.Value;
            auditLog = new AuditLog
            {
                CompanyID = Guid.Parse(azureAdOptions.CompanyID),
                App = App.WebBack
            };
        }
    }
}
