/*
 * Holds one process-wide PowerBIInfraestructure instance, which InitPowerBISingleton must set
 * before AuntenticarPowerBI is called. Authentication fetches token credentials and, only if that
 * succeeds, loads the report list into the instance, blocking on Task.Run for both.
 */
using System;
using System.Threading.Tasks;
using Galsavel.Milefen.UI.WebAdmin.Infraestructure;
using Microsoft.Extensions.Configuration;
using Microsoft.AspNetCore.Hosting;
using Microsoft.PowerBI.Api.V2.Models;
using Galsavel.Milefen.Core;

namespace Galsavel.Milefen.UI.WebAdmin.Infraestructure
{
    public static class PowerBISingleton
    {
        public static PowerBIInfraestructure _powerBIInfraestructure;
        public static void InitPowerBISingleton(PowerBIInfraestructure powerBIInfraestructure)
        {
            _powerBIInfraestructure = powerBIInfraestructure;
        }

        public static void AuntenticarPowerBI()
        {
            // Rejects a call made before initialization or with the settings missing.
            if(_powerBIInfraestructure == null || object.Equals(_powerBIInfraestructure.powerBISettings, null))
            {
                throw new Exception("No se ha inicializado el constructor de PowerBI");
            }

            _powerBIInfraestructure.getCredentialsResult = Task.Run(() => _powerBIInfraestructure.GetTokenCredentials()).Result;
            if (_powerBIInfraestructure.getCredentialsResult)
                _powerBIInfraestructure._ODataResponseListReport = Task.Run(() => _powerBIInfraestructure.GetReports()).Result;
        }

    }
}
