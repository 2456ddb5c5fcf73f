/*
 * Holds the application-wide options (language, logging level, settings version and the
 * start-with-Windows flag) and moves them to and from a Data store under keys built as path plus
 * field name. ReadValues falls back to the property default for any value it cannot read or parse,
 * so a partial or empty store still gives a usable object. StoreValues writes the same four keys
 * back, and Copy and Equals duplicate and compare all four fields.
 */
using taldario.DataStorage;
using taldario.HotFolder.Settings;
using System.Globalization;

namespace taldario.HotFolder.Settings
{
    /// <summary>
    /// Values rise with severity from Trace at 0 to Off at 6; StoreValues writes the level by name,
    /// not by number.
    /// </summary>
    public enum LoggingLevel
    {
        Off = 6,
        Fatal = 5,
        Error = 4,
        Warn = 3,
        Info = 2,
        Debug = 1,
        Trace = 0,
    }
}

namespace HotFolder.Settings
{
    public class GeneralSettings
    {
        public bool StartWithWindows { get; set; }

        public void ReadValues(Data data, string path = "")
        {

            // language
            try
            {
                // Any exception from reading or unescaping resets Language to English, which
                // matches the property default.
                Language = Data.UnescapeString(data.GetValue(path + "Language"));
            }
            catch
            {
                Language = "English";
            }

            // loggingLevel
            LoggingLevel parsedLoggingLevel;
            // Enum.TryParse accepts the name that StoreValues writes, for example "Warn"; anything
            // it rejects gives Info.
            LoggingLevel = (System.Enum.TryParse(data.GetValue(path + "LoggingLevel"),
            out parsedLoggingLevel)) ? parsedLoggingLevel : LoggingLevel.Info;

            // settingsVersion
            int resultSettingsVersion;
            // Parsed with the invariant culture to match how StoreValues writes the number; text
            // that does not parse gives 1.
            SettingsVersion = int.TryParse(data.GetValue(path + "SettingsVersion"), NumberStyles.Any, CultureInfo.InvariantCulture, out resultSettingsVersion) ? resultSettingsVersion : 1;

            // startWithWindows
            bool resultStartWithWindows;
            StartWithWindows = bool.TryParse(data.GetValue(path + "StartWithWindows"), out resultStartWithWindows) ? resultStartWithWindows : false;

        }

        public void StoreValues(Data data, string path)
        {
            data.SetValue(path + "Language", Data.EscapeString(Language));
            data.SetValue(path + "LoggingLevel", LoggingLevel.ToString());
            data.SetValue(path + "SettingsVersion", SettingsVersion.ToString(CultureInfo.InvariantCulture));
            data.SetValue(path + "StartWithWindows", StartWithWindows.ToString());
        }

        public GeneralSettings Copy()
        {
            return new GeneralSettings()
            {
                Language = Language,
                LoggingLevel = LoggingLevel,
                SettingsVersion = SettingsVersion,
                StartWithWindows = StartWithWindows
            };
        }

        public override bool Equals(object o)
        {
            if (o is GeneralSettings == false) return false;
            GeneralSettings s = o as GeneralSettings;

            if (Language.Equals(s.Language) == false) return false;
            if (LoggingLevel.Equals(s.LoggingLevel) == false) return false;
            if (SettingsVersion.Equals(s.SettingsVersion) == false) return false;
            if (StartWithWindows.Equals(s.StartWithWindows) == false) return false;


            return true;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public string Language { get; set; } = "English";

        public LoggingLevel LoggingLevel { get; set; } = LoggingLevel.Info;

        public int SettingsVersion { get; set; } = 1;

    }

}
