using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using NORVORA;
using NORVORA.J2Dialogue;
using J2BasePI;
using IBSPI;
using System.ComponentModel;

namespace J2_GetWeight_File_PI
{
    public class PI : iJ2BasePI, IIBSPI, iJ2BaseSettingsPI, iGetWeight
    {
        public const string K_GetWeight_Tracer = "GetWeight";

        public event CancelEventHandler PropertyGridSettings;
        public event PluginSettingsEventHandler SettingsAction;

        public PI()
        {
            enuSettingsType = App_Library.enumPluginSettingsType.Extended;
            GetSuffixName = "";
            _ContextMenuStrip = null;
            _oSettings = null;
        }

        /// <summary>
        /// Returns 0 when the wait ends with no response file or an exception is caught, and null
        /// only when a response file exists but its text is not a decimal.
        /// </summary>
        public decimal? GetWeight(string ItemDesc, decimal UnitPrice, IBS_DAL.Transaction2 oTransaction, iCustomerDisplay oCDPlugin)
        {
            decimal? decimalReturn = 0m;
            try
            {
                var oFIRequest = new FileInfo(oSettings.RequestFileNameFullPath);
                // Stale request and response files are removed first so an old response cannot be
                // taken as the answer to this request.
                oFIRequest.Directory.MakeSureDirectoryExists();
                if (oFIRequest.Exists)
                    oFIRequest.Delete();

                var oFIResponse = new FileInfo(oSettings.ResponseFileNameFullPath);
                oFIResponse.Directory.MakeSureDirectoryExists();
                if (oFIResponse.Exists)
                    oFIResponse.Delete();

                Trace.WriteLine(string.Format("Requesting weight for {0} @ {1}", ItemDesc, UnitPrice), K_GetWeight_Tracer);
                // The request holds two lines, the description then the price, and the price is
                // formatted with the current culture.
                File.AppendAllText(oFIRequest.FullName, $"{ItemDesc}{Environment.NewLine}{UnitPrice}");
                var oSW = Stopwatch.StartNew();
                // The loop polls every 100 ms and takes the response once its length has held for one
                // poll and no program still has it open for writing, so a response is noticed about
                // 100 to 200 ms after it is written, and the calling thread is blocked for the whole wait.
                long lngResponseLength = -1;
                while (!File.Exists(oFIResponse.FullName) || !ResponseIsWritten(oFIResponse.FullName, ref lngResponseLength))
                {
                    // Both Shift and Ctrl must be held at the moment of a poll for the wait to be
                    // cancelled.
                    if (VirtualKey.get_KeyState(VirtualKey.enumVKey.SHIFT) && VirtualKey.get_KeyState(VirtualKey.enumVKey.CONTROL))
                    {
                        Trace.WriteLine("User cancelled processing!", K_GetWeight_Tracer);
                        break;
                    }
                    // For example, with Timeout 120 the loop ends once 120 seconds have elapsed;
                    // Timeout 0 becomes 99999 seconds.
                    if (oSW.Elapsed.TotalSeconds >= (oSettings.Timeout <= 0 ? 99999 : oSettings.Timeout))
                    {
                        Trace.WriteLine("Timed out!", K_GetWeight_Tracer);
                        break;
                    }
                    Thread.Sleep(100);
                }
                oSW.Stop();
                // The request is removed even on cancel or timeout so the scale program does not
                // answer a request nobody is waiting for.
                if (File.Exists(oFIRequest.FullName))
                    oFIRequest.Delete();

                if (File.Exists(oFIResponse.FullName))
                {
                    string weight = File.ReadAllText(oFIResponse.FullName);
                    // Parsing uses the current culture, so the scale program must write the
                    // decimal separator that this machine expects.
                    decimalReturn = decimal.TryParse(weight, out decimal result) ? (decimal?)result : null;
                    if (!decimalReturn.HasValue)
                        Trace.WriteLine($"Invalid response: '{weight}'. Could not parse into decimal!", K_GetWeight_Tracer);
                    else
                        Trace.WriteLine($"Weight returned: {decimalReturn}", K_GetWeight_Tracer);
                    // The response is deleted after reading so the next call starts clean, whether
                    // or not it parsed.
                    oFIResponse.Delete();
                }
            }
            catch (Exception ex)
            {
                // Errors are shown to the user and traced but not rethrown, so the caller only
                // sees the returned value.
                modDialogues.ErrorMsg(ex.Message);
                Trace.WriteLine($"Error: {ex.GetFullErrorMessage(true)}", K_GetWeight_Tracer);
            }

            return decimalReturn;
        }

        /// <summary>
        /// True when the file's length is the one seen at the last poll and no program holds it open
        /// for writing, so a response that the scale program is still writing is not read part-way.
        /// </summary>
        private static bool ResponseIsWritten(string FileName, ref long Length)
        {
            try
            {
                using (var oFS = new FileStream(FileName, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    long lngLastLength = Length;
                    Length = oFS.Length;
                    return Length == lngLastLength;
                }
            }
            catch (IOException)
            {
                return false;
            }
        }

        /// <summary>
        /// The Plugin Configuration Settings
        /// </summary>
        private App_Library.enumPluginSettingsType _enuSettingsType;
        public App_Library.enumPluginSettingsType enuSettingsType
        {
            get
            {
                return _enuSettingsType;
            }

            set
            {
                _enuSettingsType = value;
            }
        }

        /// <summary>
        /// Returns the IBS Plugin Name
        /// </summary>
        string IIBSPI.Name
        {
            get
            {
                return "Get Weight File";
            }
        }

        /// <summary>
        /// Called by the host after the Plugin is Initilized.
        /// </summary>
        void iJ2BasePI.PluginInitialized()
        {
        }

        private string _GetSuffixName;
        /// <summary>
        /// Returns the Plugin's Short Name, Which will be used to display in Settings Edit: Extended!
        /// </summary>
        public string GetSuffixName
        {
            get
            {
                return _GetSuffixName;
            }

            set
            {
                _GetSuffixName = value;
            }
        }

        /// <summary>
        /// Returns the Plugin's Sort Order Number. The lower the number, the sooner it will be called!
        /// </summary>
        public byte SortOrder
        {
            get
            {
                return oSettings.SortOrder;
            }
        }

        /// <summary>
        /// Indicates if the Plubin is Enabled!
        /// </summary>
        public bool Enabled
        {
            get
            {
                return oSettings.Enabled;
            }
        }

        /// <summary>
        /// Returns the Plugin's Author Details
        /// </summary>
        public string AboutAuthor
        {
            get
            {
                return "NORVORA Limited Development Team";
            }
        }

        /// <summary>
        /// Returns the Plugin's Copyright Details
        /// </summary>
        public string AboutCopyright
        {
            get
            {
                return "© NORVORA Limited";
            }
        }

        /// <summary>
        /// Returns the Plugin's Description
        /// </summary>
        public string AboutDescription
        {
            get
            {
                return "NORVORA Software Get Weight File";
            }
        }

        /// <summary>
        /// Returns the Plugin's Full Name
        /// </summary>
        public string AboutFullName
        {
            get
            {
                return "NORVORA Software Get Weight File";
            }
        }

        /// <summary>
        /// Returns the Plugin's Release Date
        /// </summary>
        public DateTime AboutDate
        {
            get
            {
                return Assembly.GetExecutingAssembly().LastWriteTime();
            }
        }

        /// <summary>
        /// Returns the Plugin's Version Number
        /// </summary>
        public Version AboutVersion
        {
            get
            {
                return Assembly.GetExecutingAssembly().AssemblyVersion();
            }
        }

        /// <summary>
        /// Returns the Plugin's File Name
        /// </summary>
        public string DLLFile
        {
            get
            {
                return new FileInfo(Assembly.GetExecutingAssembly().Location).FullName;
            }
        }

        private ContextMenuStrip _ContextMenuStrip;
        public ContextMenuStrip ContextMenuStrip
        {
            get
            {
                return _ContextMenuStrip;
            }
        }

        /// <summary>
        /// Returns the Plugin's Tool Tip Info
        /// </summary>
        public string ToolTipText
        {
            get
            {
                return AboutDescription;
            }
        }

        /// <summary>
        /// Returns the Plugin's Unique GUID, Used for Identification!
        /// </summary>
        public Guid UID
        {
            get
            {
                return Guid.Parse("c360ab3a-0f63-4bd7-a4aa-c8da6a111303");
            }
        }

        /// <summary>
        /// Returns the Plugin's Logo
        /// </summary>
        public Image Logo
        {
            get
            {
                return My.Resources.Resources.Get_Weight_J2_File;
            }
        }

        private clsPluginSettings _oSettings;
        internal clsPluginSettings oSettings
        {
            get
            {
                // Settings are fetched from the host lazily on first access and cached until
                // EditSettings clears them.
                if (_oSettings == null)
                    GetSettings();
                return _oSettings;
            }
        }

        /// <summary>
        /// The host must subscribe to SettingsAction before settings are read or saved; otherwise
        /// every settings access throws.
        /// </summary>
        internal void RaiseSettingAction(PluginSettingsEventArgs e)
        {
            if (SettingsAction is object)
            {
                SettingsAction(this, e);
            }
            else
            {
                throw new Exception("Event 'SettingsAction' is not handled!");
            }
        }

        /// <summary>
        /// Called by Host to Edit the Plugin Settings, Optional
        /// </summary>
        public void EditSettings()
        {
            // This local deliberately shadows the cached property so edits do not touch the cached
            // settings until they are saved.
            clsPluginSettings oSettings = null;
            var oParam = new PluginSettingsEventArgs();
            oParam.SettingAction = PluginSettingsEventArgs.enumSettingAction.Get;
            oParam.Plugin = this;
            oParam.SettingName = "General";
            RaiseSettingAction(oParam);
            if (oParam.SettingValue is object)
            {
                oSettings = clsPluginSettings.DeserializeFromXML(oParam.SettingValue);
                // Cancel starts as true, so with no PropertyGridSettings handler nothing is saved.
                var oArgs = new CancelEventArgs() { Cancel = true };
                PropertyGridSettings?.Invoke(oSettings, oArgs);
                if (oArgs.Cancel == false)
                {
                    oParam.SettingValue = oSettings.SerializeToXML();
                    oParam.SettingAction = PluginSettingsEventArgs.enumSettingAction.Put;
                    RaiseSettingAction(oParam);
                    // Clearing the cache forces the next access to reload the saved values from
                    // the host.
                    _oSettings = null;
                }
            }
        }

        /// <summary>
        /// Gets the Setting Text from the host, and Deserializes into the Settings Object!
        /// </summary>
        private void GetSettings()
        {
            if (_oSettings == null)
            {
                var oParam = new PluginSettingsEventArgs();
                oParam.SettingAction = PluginSettingsEventArgs.enumSettingAction.Get;
                oParam.Plugin = this;
                oParam.SettingName = "General";
                RaiseSettingAction(oParam);
                if (oParam.SettingValue is object)
                {
                    _oSettings = clsPluginSettings.DeserializeFromXML(oParam.SettingValue);
                }
                else
                {
                    // A null value from the host is an error here, whereas an empty string yields
                    // default settings.
                    throw new Exception("Could not get Settigns for this Plugin!");
                }
            }
        }

        /// <summary>
        /// Serializes the Settings Object to String and passes it to the host to be saved
        /// </summary>
        public void SaveSettings()
        {
            // Nothing is saved when settings were never loaded.
            if (_oSettings is object)
            {
                var oParam = new PluginSettingsEventArgs();
                oParam.SettingAction = PluginSettingsEventArgs.enumSettingAction.Put;
                oParam.Plugin = this;
                oParam.SettingName = "General";
                oParam.SettingValue = _oSettings.SerializeToXML();
                RaiseSettingAction(oParam);
                // The host signals a failed save by setting SettingValue to null.
                if (oParam.SettingValue is null)
                {
                    throw new Exception("Could not save Settigns for this Plugin!");
                }
            }
        }
    }
}
