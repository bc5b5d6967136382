/*
 * Lazily loads the IAP configuration from a ScriptableIAPConfigurationObject asset under Resources
 * and caches it after the first read.
 */
using System;
using UnityEngine;

namespace Core.IAP.Configuration.Providers
{
    public class ScriptableGameObjectIAPConfigurationProvider : IIAPConfigurationProvider
    {
        private const string IAP_CONFIGURATION_FILE_PATH = "IAP/IAPConfiguration";
        private IAPConfiguration _configuration;

        public IAPConfiguration Configuration => _configuration ?? (_configuration = ReadFileConfiguration());

        private IAPConfiguration ReadFileConfiguration()
        {
            var configurationFile = (ScriptableIAPConfigurationObject)Resources.Load(IAP_CONFIGURATION_FILE_PATH);
            // A missing asset makes Resources.Load return null, which fails this check; an asset
            // of another type already throws at the cast above.
            if(!configurationFile)
                throw new SystemException("Unable to open iap configuaration file, check if exists any one on resources folder");
            return configurationFile.Configuration;
        }
    }
}
