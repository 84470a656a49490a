using System;
using System.Configuration;
using System.Security.Cryptography;
using System.Text;

namespace ZXPToolbox.Properties
{
    /// <summary>
    /// The toolbox's per-user settings (password, keys, card types), kept in user.config.
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        private static Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        /// <summary>
        /// Kept as "salt:hash" (see HashPassword), never as the password itself; "" when none is set.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("")]
        public string ToolboxPassword
        {
            get { return (string)this["ToolboxPassword"]; }
            set { this["ToolboxPassword"] = value; }
        }

        /// <summary>
        /// The two printer keys are sent to the printer again, so they are kept encrypted for the
        /// Windows user (DPAPI) and given back in clear.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("")]
        public string HostAuthKey
        {
            get { return Unprotect((string)this["HostAuthKey"]); }
            set { this["HostAuthKey"] = Protect(value); }
        }

        [UserScopedSetting, DefaultSettingValue("")]
        public string DataEncKey
        {
            get { return Unprotect((string)this["DataEncKey"]); }
            set { this["DataEncKey"] = Protect(value); }
        }

        static string Protect(string key)
        {
            if (string.IsNullOrEmpty(key))
                return "";
            return Convert.ToBase64String(ProtectedData.Protect(Encoding.UTF8.GetBytes(key), null, DataProtectionScope.CurrentUser));
        }

        static string Unprotect(string stored)
        {
            if (stored.Length == 0)
                return "";
            return Encoding.UTF8.GetString(ProtectedData.Unprotect(Convert.FromBase64String(stored), null, DataProtectionScope.CurrentUser));
        }

        /// <summary>
        /// A new random salt and the PBKDF2 hash of the password, as base64 "salt:hash"; "" stays "".
        /// </summary>
        public static string HashPassword(string password)
        {
            if (password.Length == 0)
                return "";
            byte[] salt = new byte[16];
            using (RandomNumberGenerator random = RandomNumberGenerator.Create())
                random.GetBytes(salt);
            return Convert.ToBase64String(salt) + ":" + Convert.ToBase64String(Pbkdf2(password, salt));
        }

        /// <summary>
        /// True when the typed password hashes, with the stored salt, to the stored hash.
        /// </summary>
        public static bool PasswordMatches(string stored, string password)
        {
            int colon = stored.IndexOf(':');
            if (colon < 0)
                return false;
            byte[] salt = Convert.FromBase64String(stored.Substring(0, colon));
            return Convert.ToBase64String(Pbkdf2(password, salt)) == stored.Substring(colon + 1);
        }

        static byte[] Pbkdf2(string password, byte[] salt)
        {
            using (Rfc2898DeriveBytes kdf = new Rfc2898DeriveBytes(password, salt, 10000))
                return kdf.GetBytes(20);
        }

        [UserScopedSetting, DefaultSettingValue("0")]
        public int SLE4428CardType
        {
            get { return (int)this["SLE4428CardType"]; }
            set { this["SLE4428CardType"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("0")]
        public int SignatureCardType
        {
            get { return (int)this["SignatureCardType"]; }
            set { this["SignatureCardType"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("0")]
        public int SLE4442CardType
        {
            get { return (int)this["SLE4442CardType"]; }
            set { this["SLE4442CardType"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("0")]
        public int Polycarbonate
        {
            get { return (int)this["Polycarbonate"]; }
            set { this["Polycarbonate"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("0")]
        public int PETF
        {
            get { return (int)this["PETF"]; }
            set { this["PETF"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("0")]
        public int PETG
        {
            get { return (int)this["PETG"]; }
            set { this["PETG"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("0")]
        public int PET
        {
            get { return (int)this["PET"]; }
            set { this["PET"] = value; }
        }
    }
}
