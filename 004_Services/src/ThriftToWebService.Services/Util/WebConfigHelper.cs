/*
 * Reads appSettings values, and resolves folder settings against the application base directory.
 */
using System;
using System.Configuration;
using System.IO;

namespace ThriftToWebService.Services.Util
{
    public static class WebConfigHelper
    {
        public static string GetSetting(string key)
        {
            return ConfigurationManager.AppSettings[key];
        }

        public static string GetFolderSetting(string key)
        {
            // Absolute values pass through Path.Combine unchanged; a missing key makes it throw.
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, GetSetting(key));
        }
    }
}
