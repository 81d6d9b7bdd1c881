// Stand-in for the maker's backend: the ISupplierService WCF service, over the in-memory store.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Galsavel.Milefen.Core.Domain.Company;
using Galsavel.Milefen.Core.Domain.Feature;
using Galsavel.Milefen.Core.Domain.Supplier;
using Galsavel.Milefen.UI.Services.Contracts;

namespace Galsavel.Milefen.Backend.Services
{
    public class SupplierService : CrudService<Supplier<Guid>>, ISupplierService
    {
        /// <summary>
        /// The company setting that holds the evaluation formula.
        /// </summary>
        public const string FormulaKey = "FormulaEvaluacionProveedor";

        public SupplierService(Store store) : base(store)
        {
        }

        public Task<SupplierFormula> GetFormula()
        {
            return Task.FromResult(new SupplierFormula { Formulation = FormulaSetting().FeatureConfigurationCompanyValue });
        }

        /// <summary>
        /// Keeps the formula once it computes for a supplier with every variable at zero.
        /// </summary>
        public Task SaveFormula(string formula)
        {
            Compute(formula, Variables(null));
            var setting = FormulaSetting();
            setting.FeatureConfigurationCompanyValue = formula;
            Store.Update(setting);
            return Task.CompletedTask;
        }

        /// <summary>
        /// The supplier's score by the evaluation formula; Id is the company-supplier link or the
        /// supplier itself.
        /// </summary>
        public Task<decimal> GetEvauation(Guid Id)
        {
            var supplier = Store.Get<CompanySupplier<Guid>>(Id)?.Supplier ?? Store.Get<Supplier<Guid>>(Id)
                ?? throw Store.Fault("Proveedor no existe");
            return Task.FromResult(Compute(FormulaSetting().FeatureConfigurationCompanyValue, Variables(supplier)));
        }

        private FeatureConfigurationCompany<Guid> FormulaSetting()
        {
            return Store.All<FeatureConfigurationCompany<Guid>>().FirstOrDefault(f => f.Key == FormulaKey)
                ?? throw Store.Fault("No hay formula de evaluación");
        }

        /// <summary>
        /// The names a formula may use: the supplier's yes/no answers (1 or 0), its employees,
        /// and the summed weights of its categories and of its certifications still valid.
        /// </summary>
        private Dictionary<string, decimal> Variables(Supplier<Guid> supplier)
        {
            var id = supplier?.SupplierID ?? Guid.Empty;
            return new Dictionary<string, decimal>(StringComparer.OrdinalIgnoreCase)
            {
                ["SupplierNegotiableRates"] = supplier?.SupplierNegotiableRates == true ? 1 : 0,
                ["SupplierDeadlinesFlexibility"] = supplier?.SupplierDeadlinesFlexibility == true ? 1 : 0,
                ["SupplierChangeQuantityFlexibility"] = supplier?.SupplierChangeQuantityFlexibility == true ? 1 : 0,
                ["SupplierEmployeesNumber"] = supplier?.SupplierEmployeesNumber ?? 0,
                ["CategoryWeight"] = Store.All<SupplierCategory<Guid>>().Where(c => c.Supplier?.SupplierID == id).Sum(c => c.Category?.CategoryWeight ?? 0),
                ["CertificationWeight"] = Store.All<SupplierCertification<Guid>>()
                    .Where(c => c.Supplier?.SupplierID == id && (c.SupplierCertificationValidity == null || c.SupplierCertificationValidity >= DateTime.Today))
                    .Sum(c => c.Certification?.CertificationWeight ?? 0)
            };
        }

        private static decimal Compute(string formula, Dictionary<string, decimal> variables)
        {
            if (string.IsNullOrWhiteSpace(formula)) throw Store.Fault("Sin formula");
            var unknown = new List<string>();
            var expression = Regex.Replace(formula, @"[A-Za-z_]\w*", m =>
            {
                if (variables.TryGetValue(m.Value, out var value)) return value.ToString(CultureInfo.InvariantCulture);
                unknown.Add(m.Value);
                return "0";
            });
            if (unknown.Count > 0) throw Store.Fault("Variable desconocida en la formula: " + string.Join(", ", unknown));
            try
            {
                return Math.Round(Convert.ToDecimal(new DataTable().Compute(expression, null), CultureInfo.InvariantCulture), 2);
            }
            catch (Exception e) when (e is EvaluateException || e is SyntaxErrorException || e is FormatException || e is InvalidCastException || e is OverflowException || e is DivideByZeroException)
            {
                throw Store.Fault("Formula invalida: " + formula);
            }
        }
    }
}
