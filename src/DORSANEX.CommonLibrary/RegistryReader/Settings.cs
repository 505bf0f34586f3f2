using System;

namespace DORSANEX.CommonLibrary.RegistryReader
{
    /// <summary>
    /// The product read its settings from the registry; here the one setting, the connection string, comes from the environment.
    /// </summary>
    public static class Settings
    {
        public const string ConnectionSetting = "DORSANEX_CONNECTION";

        public static string ConnectionString
        {
            get
            {
                string Value = Environment.GetEnvironmentVariable(ConnectionSetting);
                if (string.IsNullOrEmpty(Value))
                    throw new InvalidOperationException("The setting " + ConnectionSetting + " (the connection string) is not set.");
                return Value;
            }
        }
    }
}
