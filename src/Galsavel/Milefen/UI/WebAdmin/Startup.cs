/*
 * Sets up the ASP.NET Core admin web application in three steps that the host calls in order: the
 * constructor, then ConfigureServices, then Configure. The constructor picks a client and, from
 * it, the name of the Azure AD configuration section. ConfigureServices wires cookie sign-in with
 * an OpenID Connect challenge, MVC, session, and the Kendo and DevExpress controls. It also reads
 * each settings section through a freshly built service provider, pushes some values into static
 * holders, and registers a long list of transient backend client services that each get an
 * endpoint from BackendConfig and one shared ProxyConfig. Configure then builds the request
 * pipeline, and all three steps read the section name stored in CompanyConfig.
 */
using System;
using System.Globalization;
using System.Text;
using DevExpress.AspNetCore;
using DevExpress.XtraReports.Web.Extensions;
using Galsavel.Milefen.Core.Data;
using Galsavel.Milefen.Core.FileManager;
using Galsavel.Milefen.UI.Services;
using Galsavel.Milefen.UI.Services.Configuration;
using Galsavel.Milefen.UI.Services.Contracts;
using Galsavel.Milefen.UI.WebAdmin.Extensions;
using Galsavel.Milefen.UI.WebAdmin.Infraestructure;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Authentication.Cookies;
using Microsoft.AspNetCore.Authentication.OpenIdConnect;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.FileProviders;
using Microsoft.Extensions.Options;

namespace Galsavel.Milefen.UI.WebAdmin
{
    public class Startup
    {
        /// <summary>
        /// Full claim type URIs for the object identifier, email address and role claims, as they
        /// appear on the signed-in principal.
        /// </summary>
        public const string ObjectIdentifierType = "http://schemas.microsoft.com/identity/claims/objectidentifier";
        public const string EmailType = "http://schemas.xmlsoap.org/ws/2005/05/identity/claims/emailaddress";
        public const string RoleType = "http://schemas.microsoft.com/ws/2008/06/identity/claims/role";
        /// <summary>
        /// Name of the configuration section that holds the Azure AD settings for the selected
        /// client, such as AzureAdRenneNo. It is read by the authentication setup, by the
        /// AzureAdOptions binding and by the Power BI setup in Configure, so it must be set in the
        /// constructor before any of those run.
        /// </summary>
        private string CompanyConfig;
        /// <summary>
        /// Starts true. It is passed to MyBlobStorage and chooses the report storage branch in
        /// Configure. The IsAzureDeploy value read from the TimeZoneConfiguration section goes to
        /// AppSettingsConfigurationStatic and does not change this field.
        /// </summary>
        public bool IsAzureDeploy = true;

        /// <summary>
        /// Runs before ConfigureServices, so CompanyConfig is already set when authentication and
        /// options are bound.
        /// </summary>
        public Startup(IConfiguration configuration)
        {
            // The client is fixed here, and it alone decides which Azure AD section is used; for
            // example, Client.Cynolia would lead to CompanyConfig being AzureAdCynolia.
            var company = Client.GalsavelRenneNo;
            SetClientCOnfiguration(company);
           
            // Kept for ConfigureServices, which binds every settings section from it and also
            // registers it as a singleton.
            Configuration = configuration;
        }

        /// <summary>
        /// Maps a client to the name of its Azure AD configuration section. Section names do not
        /// always follow the enum name, as with Nornenia and BelvotecAdm. A client with no case
        /// leaves CompanyConfig unset.
        /// </summary>
        private void SetClientCOnfiguration(Client client)
        {
            switch (client)
            {
                case Client.GalsavelRenneNo:
                    CompanyConfig = "AzureAdRenneNo";
                    break;
                case Client.Cynolia:
                    CompanyConfig = "AzureAdCynolia";
                    break;
                case Client.Norbevel:
                    CompanyConfig = "AzureAdNorbevel";
                    break;
                case Client.Oncologos:
                    CompanyConfig = "AzureAdOncologos";
                    break;
                case Client.SanFrancisco:
                    CompanyConfig = "AzureAdSanFrancisco";
                    break;
                case Client.BelvotecAdm:
                    CompanyConfig = "AzureAdBELVOTEC";
                    break;
                 case Client.Nornenia:
                    CompanyConfig = "AzureAdSanJose";
                    break;
                default:
                    break;
            }
        }

        public IHostingEnvironment _hostingEnvironment { get; }
        public IConfiguration Configuration { get; }

        /// <summary>
        /// Called by the host after the constructor and before Configure. Besides registering
        /// services, it initialises several static storage and settings holders as a side effect,
        /// so those are set before the first request.
        /// </summary>
        public void ConfigureServices(IServiceCollection services)
        {
            // Requests are authenticated from the cookie, while a request that must be challenged
            // goes to the OpenID Connect scheme. AddAzureAd binds its options from the section
            // named by CompanyConfig, so a wrong section name leaves those options unbound.
            services.AddAuthentication(sharedOptions =>
                       {
                           sharedOptions.DefaultAuthenticateScheme = CookieAuthenticationDefaults.AuthenticationScheme;
                           sharedOptions.DefaultScheme = CookieAuthenticationDefaults.AuthenticationScheme;
                           sharedOptions.DefaultChallengeScheme = OpenIdConnectDefaults.AuthenticationScheme;
                       }).AddAzureAd(options => Configuration.Bind(CompanyConfig, options)).AddCookie(option =>
                       {
                           // Users refused by authorization are sent to /Home/AccessDenied.
                           // LoginPath applies only when the cookie scheme itself is challenged,
                           // because the default challenge is OpenID Connect.
                           option.AccessDeniedPath = new PathString("/Home/AccessDenied");
                           // The cookie lasts six hours and, with sliding expiration, is reissued
                           // on a request once more than half that time has passed. For example, a
                           // request at hour 4 renews it to run until hour 10, while a request at
                           // hour 2 leaves it unchanged.
                           option.ExpireTimeSpan = TimeSpan.FromHours(6);
                           option.LoginPath = new PathString("/Home");
                           option.SlidingExpiration = true;
                       });

            // Makes legacy code-page encodings such as Windows-1252 available to
            // Encoding.GetEncoding, which .NET Core does not provide without this provider.
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);

            // Endpoint routing is turned off because Configure uses app.UseMvc with a conventional
            // route, which requires this setting. DefaultContractResolver keeps JSON property
            // names exactly as declared, so a property Name is written as Name rather than name.
            services.AddMvc(options => options.EnableEndpointRouting = false)
                .AddNewtonsoftJson(options =>
                            options.SerializerSettings.ContractResolver = new Newtonsoft.Json.Serialization.DefaultContractResolver());

            // The idle timeout resets on each access to the session. At 360 minutes it equals the
            // six-hour cookie lifetime, so a session used at least every six hours stays alive
            // alongside the sign-in.
            services.AddMemoryCache().AddSession(option =>
            {
                option.IdleTimeout = TimeSpan.FromMinutes(360);
            });

            // Registers the antiforgery services that issue and check request verification tokens.
            services.AddAntiforgery();

            // Registers the same configuration instance that the constructor received, so anything
            // resolving IConfiguration reads the same settings.
            services.AddSingleton<IConfiguration>(Configuration);

            // Registers the services behind the Kendo helpers; app.UseKendo in Configure is the
            // matching pipeline call.
            services.AddKendo();

            // Registers the DevExpress control services; UseDevExpressControls in Configure is the
            // matching pipeline call.
            services.AddDevExpressControls();

            // Each settings section is registered with Configure and then read back at once
            // through a provider made by BuildServiceProvider. A provider only sees registrations
            // made before it is built, so each Configure call has to stay ahead of its read.
            // Values read this way are captured by the factory lambdas below as they are at
            // startup.
            services.Configure<BackendConfig>(Configuration.GetSection("BackendConfig"));

            var backendconfig = services.BuildServiceProvider().GetService<IOptions<BackendConfig>>();

            services.Configure<FileManagerConfig>(Configuration.GetSection("FileManagerConfig"));

            var fileManagerConfig = services.BuildServiceProvider().GetService<IOptions<FileManagerConfig>>();

            services.Configure<ProxyConfig>(Configuration.GetSection("ProxyConfig"));

            var proxyConf = services.BuildServiceProvider().GetService<IOptions<ProxyConfig>>();

            // Copies the proxy settings field by field into one ProxyConfig instance. Every
            // factory below captures this same instance, so all backend services share it.
            var proxyConfig = new ProxyConfig
            {
                UserName = proxyConf.Value.UserName,
                Password = proxyConf.Value.Password,
                maxBufferPoolSize = proxyConf.Value.maxBufferPoolSize,
                maxBufferSize = proxyConf.Value.maxBufferSize,
                maxReceivedMessageSize = proxyConf.Value.maxReceivedMessageSize,
                openTimeout = proxyConf.Value.openTimeout,
                closeTimeout = proxyConf.Value.closeTimeout,
                sendTimeout = proxyConf.Value.sendTimeout,
                receiveTimeout = proxyConf.Value.receiveTimeout,
                maxDepth = proxyConf.Value.maxDepth,
                maxStringContentLength = proxyConf.Value.maxStringContentLength,
                maxArrayLength = proxyConf.Value.maxArrayLength,
                maxBytesPerRead = proxyConf.Value.maxBytesPerRead,
                maxNameTableCharCount = proxyConf.Value.maxNameTableCharCount
            };

            // Read the same way as the other sections; only its three function URL fields are
            // copied into the RegActivityService config further down.
            services.Configure<RegActivityConfig>(Configuration.GetSection("RegActivityConfig"));
            var regActivityConfig = services.BuildServiceProvider().GetService<IOptions<RegActivityConfig>>();

            services.Configure<TimezoneConfiguration>(Configuration.GetSection("TimeZoneConfiguration"));
            var timezoneconfig = services.BuildServiceProvider().GetService<IOptions<TimezoneConfiguration>>();
            // These statics are set once, during service setup, from the TimeZoneConfiguration
            // section. Code that reads AppSettingsConfigurationStatic gets the values from here
            // rather than through dependency injection.
            AppSettingsConfigurationStatic.TimeZoneValue = timezoneconfig.Value.TimeZoneValue;
            AppSettingsConfigurationStatic.IsAzureDeploy = timezoneconfig.Value.IsAzureDeploy;


            services.Configure<ReportingAzureTable>(Configuration.GetSection("ReportingAzureTable"));
            var azureTable = services.BuildServiceProvider().GetService<IOptions<ReportingAzureTable>>();
            // The reporting table settings go to a static initialiser once during service setup,
            // not through the container.
            MyCloudStorage.InitializeMyCloudStorage(azureTable.Value.MyAccountName, azureTable.Value.MyAccountKey, azureTable.Value.TableName, azureTable.Value.Connection);
            
            services.Configure<ReportingAzureBlobStorage>(Configuration.GetSection("ReportingAzureBlobStorage"));
            var reportingBlobStorage = services.BuildServiceProvider().GetService<IOptions<ReportingAzureBlobStorage>>();
            // Report blob storage is initialised with this class's IsAzureDeploy field, not with
            // the TimeZoneConfiguration value read above.
            MyBlobStorage.InitalizeMyBlobStorage(reportingBlobStorage.Value.Connection, reportingBlobStorage.Value.Container, IsAzureDeploy);

            // The Azure AD section chosen by CompanyConfig is bound a second time, as
            // AzureAdOptions, and read back so its value can be passed to InfoUserAD.
            services.Configure<AzureAdOptions>(Configuration.GetSection(CompanyConfig));
            var azureAdInfo = services.BuildServiceProvider().GetService<IOptions<AzureAdOptions>>();       

            services.Configure<DocsAzureBlobStorage>(Configuration.GetSection("DocsAzureBlobStorage"));
            var docsBlobStorage = services.BuildServiceProvider().GetService<IOptions<DocsAzureBlobStorage>>();                        
            // InfoUserAD receives the bound AzureAdOptions value during service setup.
            InfoUserAD.GetInfoUserAD(azureAdInfo.Value);
            // The file manager gets a new FileManagerConfig holding only the three copied fields,
            // plus the audit entity endpoint and the shared ProxyConfig.
            services.AddTransient<IFileManager>(x => new FileManagerService(new FileManagerConfig { FxFileManager = fileManagerConfig.Value.FxFileManager, FxGetUrlFileManager = fileManagerConfig.Value.FxGetUrlFileManager, ContainerName = fileManagerConfig.Value.ContainerName }, backendconfig.Value.AuditEntityEndPoint, proxyConfig));
            // Unlike the services that follow, the activity service receives no endpoint and no
            // ProxyConfig, only the three copied function URLs.
            services.AddTransient<IRegActivityService>(x => new RegActivityService(new RegActivityConfig { FxGetUrlRegActivation = regActivityConfig.Value.FxGetUrlRegActivation, FxGetRegActivation = regActivityConfig.Value.FxGetRegActivation, FxGetEvents = regActivityConfig.Value.FxGetEvents }));

            // Each backend client below is transient: every resolution runs its lambda and creates
            // a new instance with an endpoint URL read from BackendConfig at startup and the
            // shared ProxyConfig. Adding a service means adding an endpoint property to
            // BackendConfig, a value for it in the BackendConfig section, and a line here; a
            // missing value binds as the property's default.
            services.AddTransient<IAddressPurposeService>(x => new AddressPurposeService(backendconfig.Value.AdressPurposeEndPoint, proxyConfig));
            services.AddTransient<IBiddingProductService>(x => new BiddingProductService(backendconfig.Value.BiddingProductEndPoint, proxyConfig));
            services.AddTransient<IBiddingService>(x => new BiddingService(backendconfig.Value.BiddingEndPoint, proxyConfig));
            services.AddTransient<IBiddingStatusService>(x => new BiddingStatusService(backendconfig.Value.BiddingStatusEndPoint, proxyConfig));
            services.AddTransient<IBiddingSupplierService>(x => new BiddingSupplierService(backendconfig.Value.BiddingSupplierEndPoint, proxyConfig));
            services.AddTransient<IBiddinOfferSupplierService>(x => new BiddinOfferSupplierService(backendconfig.Value.BiddingOfferSupplierEndPoint, proxyConfig));
            services.AddTransient<IBiddingWorkDataService>(x => new BiddingWorkDataService(backendconfig.Value.BiddingWorkDataEndPoint, proxyConfig));
            services.AddTransient<IBiddingCustomerService>(x => new BiddingCustomerService(backendconfig.Value.BiddingCustomerEndPoint, proxyConfig));
            services.AddTransient<IContractStatusService>(x => new ContractStatusService(backendconfig.Value.ContractStatusEndPoint, proxyConfig));
            services.AddTransient<IContractProductService>(x => new ContractProductService(backendconfig.Value.ContractProductEndPoint, proxyConfig));
            services.AddTransient<IContractService>(x => new ContractService(backendconfig.Value.ContractEndPoint, proxyConfig));
            services.AddTransient<IContractCustomerService>(x => new ContractCustomerService(backendconfig.Value.ContractCustomerEndPoint, proxyConfig));
            services.AddTransient<IContractCategoryService>(x => new ContractCategoryService(backendconfig.Value.ContractCategoryEndPoint, proxyConfig));
            services.AddTransient<IPurchaseOrderStatusService>(x => new PurchaseOrderStatusService(backendconfig.Value.PurchaseOrderStatusEndPoint, proxyConfig));
            // IPurchaseOrderProductService is registered again further down with the same
            // endpoint. Resolving a single instance gets the later registration, while resolving
            // an enumerable of the interface yields both.
            services.AddTransient<IPurchaseOrderProductService>(x => new PurchaseOrderProductService(backendconfig.Value.PurchaseOrderProductEndPoint, proxyConfig));
            services.AddTransient<IDashboardService>(x => new DashboardService(backendconfig.Value.DashboardEndPoint, proxyConfig));
            services.AddTransient<ICertificationService>(x => new CertificationService(backendconfig.Value.CertificationEndPoint, proxyConfig));
            services.AddTransient<IAcknowledgmentService>(x => new AcknowledgmentService(backendconfig.Value.AcknowledgmentEndPoint, proxyConfig));            
            services.AddTransient<ISalesExperienceService>(x => new SalesExperienceService(backendconfig.Value.SalesExperienceEndPoint, proxyConfig));
            services.AddTransient<IAwardedOptionService>(x => new AwardedOptionService(backendconfig.Value.AwardedOptionEndPoint, proxyConfig));
            services.AddTransient<ICityService>(x => new CityService(backendconfig.Value.CityEndPoint, proxyConfig));
            services.AddTransient<ICompanyAddressService>(x => new CompanyAddressService(backendconfig.Value.CompanyAddressEndPoint, proxyConfig));
            services.AddTransient<ICompanyContactService>(x => new CompanyContactService(backendconfig.Value.CompanyContactEndPoint, proxyConfig));
            services.AddTransient<ICompanyServices>(x => new CompanyService(backendconfig.Value.CompanyEndPoint, proxyConfig));
            services.AddTransient<ICompanyTypeLicenseService>(x => new CompanyTypeLicenseService(backendconfig.Value.CompanyTypeLicenseEndPoint, proxyConfig));
            services.AddTransient<ICompanyTypeServices>(x => new CompanyTypeService(backendconfig.Value.CompanyTypeEndPoint, proxyConfig));
            services.AddTransient<IContactTypeService>(x => new ContactTypeService(backendconfig.Value.ContactTypeEndPoint, proxyConfig));
            services.AddTransient<ICorporateSectorService>(x => new CorporateSectorService(backendconfig.Value.CorporateSectorProxyEndPoint, proxyConfig));
            services.AddTransient<ICountryService>(x => new CountryService(backendconfig.Value.CountryEndPoint, proxyConfig));
            services.AddTransient<ICurrencyService>(x => new CurrencyService(backendconfig.Value.CurrencyEndPoint, proxyConfig));
            services.AddTransient<ICustomerService>(x => new CustomerService(backendconfig.Value.CustomerEndPoint, proxyConfig));
            services.AddTransient<ICustomerContactService>(x => new CustomerContactService(backendconfig.Value.CustomerContactEndPoint, proxyConfig));
            services.AddTransient<ICustomerAddressService>(x => new CustomerAddressService(backendconfig.Value.CustomerAddressEndPoint, proxyConfig));
            services.AddTransient<IDocumentService>(x => new DocumentService(backendconfig.Value.DocumentEndPoint, proxyConfig));
            services.AddTransient<IConfigurationTableService>(x => new ConfigurationTableService(backendconfig.Value.ConfigurationTableEndPoint, proxyConfig));
            services.AddTransient<IDeliveryAgreementService>(x => new DeliveryAgreementService(backendconfig.Value.DeliveryAgreementEndPoint, proxyConfig));
            services.AddTransient<IGeographicalStateService>(x => new GeographicalStateService(backendconfig.Value.GeographicalStateEndPoint, proxyConfig));
            services.AddTransient<IIntegrationModeService>(x => new IntegrationModeService(backendconfig.Value.IntegrationModeEndPoint, proxyConfig));
            services.AddTransient<ILogisticCompanyService>(x => new LogisticCompanyService(backendconfig.Value.LogisticCompanyEndPoint, proxyConfig));
            services.AddTransient<IManufacturerService>(x => new ManufacturerService(backendconfig.Value.ManufacturerEndPoint, proxyConfig));
            services.AddTransient<IPackageUnitService>(x => new PackageUnitService(backendconfig.Value.PackageUnitEndPoint, proxyConfig));
            services.AddTransient<IPaymentConditionService>(x => new PaymentConditionService(backendconfig.Value.PaymentConditionEndPoint, proxyConfig));
            services.AddTransient<IPaymentMethodService>(x => new PaymentMethodService(backendconfig.Value.PaymentMethodEndPoint, proxyConfig));
            services.AddTransient<IProductService>(x => new ProductService(backendconfig.Value.ProductEndPoint, proxyConfig));
            services.AddTransient<IProductTypeService>(x => new ProductTypeService(backendconfig.Value.ProductTypeEndPoint, proxyConfig));
            services.AddTransient<IProductQualityService>(x => new ProductQualityService(backendconfig.Value.ProductQualityEndPoint, proxyConfig));
            services.AddTransient<IRehabilitateReasonService>(x => new RehabilitateReasonService(backendconfig.Value.RehabilitateReasonEndPoint, proxyConfig));
            services.AddTransient<IContractProductLockReasonService>(x => new ContractProductLockReasonService(backendconfig.Value.ContractProductLockReasonEndPoint, proxyConfig));
            services.AddTransient<IPurchaseOrderProductService>(x => new PurchaseOrderProductService(backendconfig.Value.PurchaseOrderProductEndPoint, proxyConfig));
            services.AddTransient<IPurchaseOrderService>(x => new PurchaseOrderService(backendconfig.Value.PurchaseOrderEndPoint, proxyConfig));
            services.AddTransient<IPurchaseOrderReasonService>(x => new PurchaseOrderReasonService(backendconfig.Value.PurchaseOrderReasonEndPoint, proxyConfig));
            services.AddTransient<IPurchaseOrderTypeService>(x => new PurchaseOrderTypeService(backendconfig.Value.PurchaseOrderTypeEndPoint, proxyConfig));
            services.AddTransient<IRiskLevelService>(x => new RiskLevelService(backendconfig.Value.RiskLevelEndPoint, proxyConfig));
            services.AddTransient<IPurchaseMethodService>(x => new PurchaseMethodService(backendconfig.Value.PurchaseMethodEndPoint, proxyConfig));
            services.AddTransient<ISupplierAddressService>(x => new SupplierAddressService(backendconfig.Value.SupplierAddressEndPoint, proxyConfig));
            services.AddTransient<ISupplierContactService>(x => new SupplierContactService(backendconfig.Value.SupplierContactEndPoint, proxyConfig));
            services.AddTransient<ICategoryService>(x => new CategoryService(backendconfig.Value.CategoryEndPoint, proxyConfig));
            services.AddTransient<ISupplierService>(x => new SupplierService(backendconfig.Value.SupplierEndPoint, proxyConfig));
            services.AddTransient<ITeamFunctionService>(x => new TeamFunctionService(backendconfig.Value.TeamFunctionEndPoint, proxyConfig));
            services.AddTransient<ITeamMemberService>(x => new TeamMemberService(backendconfig.Value.TeamMemberEndPoint, proxyConfig));
            services.AddTransient<ITeamService>(x => new TeamService(backendconfig.Value.TeamEndPoint, proxyConfig));
            services.AddTransient<ITypeSaleTaxService>(x => new TypeSaleTaxService(backendconfig.Value.TypeSaleTaxEndPoint, proxyConfig));
            services.AddTransient<IBiddingCategoryService>(x => new BiddingCategoryService(backendconfig.Value.BiddingCategoryEndPoint, proxyConfig));
            services.AddTransient<ISupplierCategoryService>(x => new SupplierCategoryService(backendconfig.Value.SupplierCategoryEndPoint, proxyConfig));
            services.AddTransient<ISupplierCertificationService>(x => new SupplierCertificationService(backendconfig.Value.SupplierCertificationEndPoint, proxyConfig));
            services.AddTransient<IPurchasePlanningService>(x => new PurchasePlanningService(backendconfig.Value.PurchasePlanningEndPoint, proxyConfig));
            services.AddTransient<IPurchasePlanningProductService>(x => new PurchasePlanningProductService(backendconfig.Value.PurchasePlanningProductEndPoint, proxyConfig));
            services.AddTransient<IDomainObjectService>(x => new DomainObjectService(backendconfig.Value.DomainObjectEndPoint, proxyConfig));
            services.AddTransient<IDomainEntityService>(x => new DomainEntityService(backendconfig.Value.DomainEntityEndPoint, proxyConfig));
            services.AddTransient<IRoleService>(x => new RoleService(backendconfig.Value.RoleEndPoint, proxyConfig));
            services.AddTransient<IDomainObjectRoleService>(x => new DomainObjectRoleService(backendconfig.Value.DomainObjectRoleEndPoint, proxyConfig));
            services.AddTransient<IMenuService>(x => new MenuService(backendconfig.Value.MenuEndPoint, proxyConfig));
            services.AddTransient<IMenuRoleService>(x => new MenuRoleService(backendconfig.Value.MenuRoleEndPoint, proxyConfig));
            services.AddTransient<IHistoricalConsumptionService>(x => new HistoricalConsumptionService(backendconfig.Value.HistoricalConsumptionEndPoint, proxyConfig));
            services.AddTransient<IHistoricalConsumptionNoSQLService>(x => new HistoricalConsumptionNoSQLService(backendconfig.Value.HistoricalConsumptionNoSQLEndPoint, proxyConfig));
            services.AddTransient<IConcurrenceService>(x => new ConcurrenceService(backendconfig.Value.ConcurrenceEndPoint, proxyConfig));
            services.AddTransient<IDocumentTypeService>(x => new DocumentTypeService(backendconfig.Value.DocumentTypeEndPoint,proxyConfig));
            services.AddTransient<ICommonFunctionsService>(x => new CommonFunctionsService(backendconfig.Value.CommonFunctionsEndPoint, proxyConfig));
            services.AddTransient<IJoinContractService>(x => new JoinContractService(backendconfig.Value.JoinContractEndPoint, proxyConfig));
            services.AddTransient<IContractBlockService>(x => new ContractBlockService(backendconfig.Value.ContractBlockEndPoint, proxyConfig));
            services.AddTransient<IGenerateContractReasonService>(x => new GenerateContractReasonService(backendconfig.Value.GenerateContractReasonEndPoint, proxyConfig));
            services.AddTransient<IPodiumCriteriaService>(x => new PodiumCriteriaService(backendconfig.Value.PodiumCriteriaEndPoint, proxyConfig));
            services.AddTransient<IPodiumCriteriaTemplateService>(x => new PodiumCriteriaTemplateService(backendconfig.Value.PodiumCriteriaTemplateEndPoint, proxyConfig));
            services.AddTransient<IBiddingPodiumCriteriaService>(x => new BiddingPodiumCriteriaService(backendconfig.Value.BiddingPodiumCriteriaEndPoint, proxyConfig));
            services.AddTransient<ITemplatePodiumCriteriaTemplateService>(x => new TemplatePodiumCriteriaTemplateService(backendconfig.Value.TemplatePodiumCriteriaTemplateEndPoint, proxyConfig));
            services.AddTransient<IAwardChangeReasonService>(x => new AwardChangeReasonService(backendconfig.Value.AwardChangeReasonEndPoint, proxyConfig));
            services.AddTransient<IPurchaseOrderProductDetailService>(x => new PurchaseOrderProductDetailService(backendconfig.Value.PurchaseOrderProductDetailEndPoint, proxyConfig));
            // The reporting service here and GeneralService further down take no endpoint or proxy
            // settings.
            services.AddTransient<IDevExpressReportingService>(x => new DevExpressReportingService());
            services.AddTransient<IAuditEntityService>(x => new AuditEntityService(backendconfig.Value.AuditEntityEndPoint,proxyConfig));
            services.AddTransient<ICountryCategoryVariableService>(x => new CountryCategoryVariableService(backendconfig.Value.CountryCategoryVariableEndPoint, proxyConfig));
            services.AddTransient<IVariableService>(x => new VariableService(backendconfig.Value.VariableEndPoint, proxyConfig));
            services.AddTransient<IProductSupplierProductService>(x => new ProductSupplierProductService(backendconfig.Value.ProductSupplierProductEndPoint, proxyConfig));
            services.AddTransient<IProductVariableService>(x => new ProductVariableService(backendconfig.Value.ProductVariableEndPoint, proxyConfig));
            services.AddTransient<ISupplierProductService>(x => new SupplierProductService(backendconfig.Value.SupplierProductEndPoint, proxyConfig));
            services.AddTransient<ISupplierProductVariableService>(x => new SupplierProductVariableService(backendconfig.Value.SupplierProducVariableEndPoint, proxyConfig));
            services.AddTransient<IGeneralService>(x      => new GeneralService());
            services.AddTransient<IAuditEntityCompanyService>(x => new AuditEntityCompanyService(backendconfig.Value.AuditEntityCompanyEndPoint, proxyConfig));
            services.AddTransient<IFeatureConfigurationService>(x => new FeatureConfigurationService(backendconfig.Value.FeatureConfigurationEndPoint, proxyConfig));
            services.AddTransient<IFeatureConfigurationCompanyService>(x => new FeatureConfigurationCompanyService(backendconfig.Value.FeatureConfigurationCompanyEndPoint, proxyConfig));
            services.AddTransient<ICompanySupplierService>(x => new CompanySupplierService(backendconfig.Value.CompanySupplierEndPoint, proxyConfig));



        }

        /// <summary>
        /// Builds the request pipeline. Middleware runs in the order it is added, so each Use call
        /// below only sees requests that the earlier ones passed on.
        /// </summary>
        public void Configure(IApplicationBuilder app, IHostingEnvironment env)
        {
            // Session is added first, so everything after it, including MVC, can read
            // HttpContext.Session.
            app.UseSession();
            // Development shows full exception details; other environments re-execute the failed
            // request at /Home/Error.
            if (env.IsDevelopment())
            {
                app.UseDeveloperExceptionPage();
            }
            else
            {
                app.UseExceptionHandler("/Home/Error");
            }

            // Stores the environment in a static for UrlHelperExtension before any request reaches
            // MVC.
            UrlHelperExtension.HostingEnvironment = env;

            // Serves files from the web root. Because this comes before UseAuthentication, static
            // files are answered without the cookie being read.
            app.UseStaticFiles();

            // Also serves the content-root node_modules folder under /node_modules; for example, a
            // request for /node_modules/a/b.js reads ContentRootPath/node_modules/a/b.js.
            app.UseStaticFiles(new StaticFileOptions
            {
                FileProvider = new PhysicalFileProvider(System.IO.Path.Combine(env.ContentRootPath, "node_modules")),
                RequestPath = "/node_modules"
            });


            // Both branches register the same storage extension on the DevExpressReports folder
            // under WebRootPath, so the value of IsAzureDeploy does not change the path passed
            // here.
            if (IsAzureDeploy)
            {
                // Report layouts are stored in blob storage through the connection string
                // initialised in ConfigureServices; the extension still takes the local folder.
                DevExpress.XtraReports.Web.Extensions.ReportStorageWebExtension.RegisterExtensionGlobal(new Extensions.ReportStorageWebExtension(System.IO.Path.Combine(env.WebRootPath, "DevExpressReports")));
            }
            else
            {
                // Local deploys keep report layouts as files in this folder.
                string reportDirectory = System.IO.Path.Combine(env.WebRootPath, "DevExpressReports");
                DevExpress.XtraReports.Web.Extensions.ReportStorageWebExtension.RegisterExtensionGlobal(new Extensions.ReportStorageWebExtension(reportDirectory));
            }

            app.UseSession();

            // Authentication comes after session and static files and before MVC, so controllers
            // see HttpContext.User restored from the cookie.
            app.UseAuthentication();

            // The Power BI infrastructure is built from the same CompanyConfig section name as
            // Azure AD and kept in a process-wide singleton.
            PowerBISingleton.InitPowerBISingleton(new PowerBIInfraestructure(CompanyConfig));

            // es-CO is both the default and the only supported culture, so every request uses it
            // for formatting and model binding, whatever culture the browser asks for. It is added
            // before UseMvc so that controllers run under it.
            var cultures = new[] { new CultureInfo("es-CO") };
            app.UseRequestLocalization(new RequestLocalizationOptions
            {
                DefaultRequestCulture = new Microsoft.AspNetCore.Localization.RequestCulture("es-CO"),
                SupportedCultures = cultures,
                SupportedUICultures = cultures
            });

            // Conventional routing: / goes to Home's Index action, /Bidding/Edit/5 goes to the
            // Bidding controller's Edit action with id 5, and /Bidding alone uses the Index
            // action.
            app.UseMvc(routes => routes.MapRoute("default", "{controller=Home}/{action=Index}/{id?}"));

            // The Kendo and DevExpress pipeline calls come last, pairing with AddKendo and
            // AddDevExpressControls in ConfigureServices.
            app.UseKendo(env);

            app.UseDevExpressControls();
        }
    }
}
