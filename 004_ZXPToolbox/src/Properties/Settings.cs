using System.Configuration;

namespace ZXPToolbox.Properties
{
    /// <summary>
    /// The toolbox's per-user settings (password, keys, card types), kept in user.config.
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized wraps the instance so access from several threads is serialized; all
        /// callers share this one instance.
        /// </summary>
        private static Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        /// <summary>
        /// User-scoped values live in each user's user.config; a change lasts across runs only once
        /// Save is called.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("")]
        public string ToolboxPassword
        {
            get { return (string)this["ToolboxPassword"]; }
            set { this["ToolboxPassword"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("")]
        public string HostAuthKey
        {
            get { return (string)this["HostAuthKey"]; }
            set { this["HostAuthKey"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("")]
        public string DataEncKey
        {
            get { return (string)this["DataEncKey"]; }
            set { this["DataEncKey"] = value; }
        }

        /// <summary>
        /// The default text "0" is converted to int. Each indexer key must equal its property's
        /// name, since the setting is defined by the property.
        /// </summary>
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
