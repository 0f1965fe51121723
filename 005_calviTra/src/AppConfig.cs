using System;
using System.Configuration;
using System.Reflection;

namespace _calviTra
{
    /// <summary>
    /// Makes the given file the application configuration file until the returned object is
    /// disposed, so WCF clients created in between read their bindings and endpoints from it.
    /// </summary>
    public abstract class AppConfig : IDisposable
    {
        public static AppConfig Change(string path)
        {
            return new ChangeAppConfig(path);
        }

        public abstract void Dispose();

        private class ChangeAppConfig : AppConfig
        {
            private readonly string oldConfig = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile;

            private bool disposed;

            public ChangeAppConfig(string path)
            {
                SetConfigurationFile(path);
            }

            public override void Dispose()
            {
                if (!disposed)
                {
                    SetConfigurationFile(oldConfig);
                    disposed = true;
                }
                GC.SuppressFinalize(this);
            }

            private static void SetConfigurationFile(string path)
            {
                AppDomain.CurrentDomain.SetData("APP_CONFIG_FILE", path);
                // Mono reads the file name from the domain's own setup instead of APP_CONFIG_FILE.
                var setup = typeof(AppDomain).GetMethod("getSetup", BindingFlags.NonPublic | BindingFlags.Instance)?.Invoke(AppDomain.CurrentDomain, null) as AppDomainSetup;
                if (setup != null)
                {
                    setup.ConfigurationFile = path;
                }
                ResetConfigMechanism();
            }

            /// <summary>
            /// Drops the configuration that ConfigurationManager has loaded, so the next read loads
            /// the current file.
            /// </summary>
            private static void ResetConfigMechanism()
            {
                var manager = typeof(ConfigurationManager);
                var initState = manager.GetField("s_initState", BindingFlags.NonPublic | BindingFlags.Static);
                if (initState != null)
                {
                    // .NET Framework
                    initState.SetValue(null, 0);
                    manager.GetField("s_configSystem", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
                    manager.Assembly.GetType("System.Configuration.ClientConfigPaths").GetField("s_current", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
                }
                else
                {
                    // Mono keeps the loaded configuration in the client configuration system.
                    var configSystem = manager.GetField("configSystem", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
                    configSystem.GetType().GetField("cfg", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(configSystem, null);
                }
            }
        }
    }
}
