using System;
using System.Configuration;
using System.Data.SqlClient;
using System.Security.Cryptography;
using System.Security;
using System.Text;
using System.Runtime.InteropServices;

namespace PeltaLin
{
    internal class ApplicationSettings : System.Configuration.ApplicationSettingsBase
    {
        public ApplicationSettings() { }

        static byte[] entropy = Encoding.Unicode.GetBytes("SaltString");

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("true")]
        public bool CheckForUpdates
        {
            get
            {
                return ((bool)(this["CheckForUpdates"]));
            }
            set
            {
                this["CheckForUpdates"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("true")]
        public bool ShowErrorReportDialogOnError
        {
            get
            {
                return ((bool)(this["ShowErrorReportDialogOnError"]));
            }
            set
            {
                this["ShowErrorReportDialogOnError"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("true")]
        public bool UseDefaultProxySettings
        {
            get
            {
                return ((bool)(this["UseDefaultProxySettings"]));
            }
            set
            {
                this["UseDefaultProxySettings"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string ProxyServer
        {
            get
            {
                return ((string)(this["ProxyServer"]));
            }
            set
            {
                this["ProxyServer"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string ProxyServerUserName
        {
            get
            {
                return ((string)(this["ProxyServerUserName"]));
            }
            set
            {
                this["ProxyServerUserName"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string ProxyServerPassword
        {
            get
            {
                return ((string)(this["ProxyServerPassword"]));
            }
            set
            {
                this["ProxyServerPassword"] = value;
            }
        }

        internal static string EncryptString(SecureString input)
        {
            byte[] encryptedData = ProtectedData.Protect(
                Encoding.Unicode.GetBytes(ToInsecureString(input)), entropy, DataProtectionScope.CurrentUser);
            return Convert.ToBase64String(encryptedData);
        }

        internal static SecureString DecryptString(string encryptedData)
        {
            try
            {
                byte[] decryptedData = ProtectedData.Unprotect(
                    Convert.FromBase64String(encryptedData),
                    entropy,
                    DataProtectionScope.CurrentUser);
                return ToSecureString(Encoding.Unicode.GetString(decryptedData));
            }
            catch
            {
                return new SecureString();
            }
        }

        internal static SecureString ToSecureString(string input)
        {
            SecureString secure = new SecureString();
            foreach (char c in input)
            {
                secure.AppendChar(c);
            }
            secure.MakeReadOnly();
            return secure;
        }

        internal static string ToInsecureString(SecureString input)
        {
            string returnValue = string.Empty;
            IntPtr ptr = Marshal.SecureStringToBSTR(input);
            try
            {
                returnValue = Marshal.PtrToStringBSTR(ptr);
            }
            finally
            {
                Marshal.ZeroFreeBSTR(ptr);
            }
            return returnValue;
        }
    }
}
