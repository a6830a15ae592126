// Stand-in for the host program's plug-in contract (J2BasePI), which can't be had: only the
// members that src/PI.cs and example/ use. The host itself is not rebuilt.
using System;
using System.ComponentModel;

namespace J2BasePI
{
    public interface iJ2BasePI
    {
        void PluginInitialized();
        string AboutFullName { get; }
        Version AboutVersion { get; }
        Guid UID { get; }
        bool Enabled { get; }
        byte SortOrder { get; }
    }

    public interface iJ2BaseSettingsPI
    {
        event PluginSettingsEventHandler SettingsAction;
        event CancelEventHandler PropertyGridSettings;
        void EditSettings();
        void SaveSettings();
    }

    public delegate void PluginSettingsEventHandler(object sender, PluginSettingsEventArgs e);

    /// <summary>
    /// The host answers a Get by filling SettingValue, and marks a failed Put by setting it to null.
    /// </summary>
    public class PluginSettingsEventArgs : EventArgs
    {
        public enum enumSettingAction
        {
            Get,
            Put
        }

        public enumSettingAction SettingAction { get; set; }
        public iJ2BasePI Plugin { get; set; }
        public string SettingName { get; set; }
        public string SettingValue { get; set; }
    }

    public static class App_Library
    {
        public enum enumPluginSettingsType
        {
            Extended
        }
    }
}
