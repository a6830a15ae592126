// Does the host program's part for the plug-in and no more: creates PI, keeps each setting in a
// file in the current folder, shows the settings grid, and calls GetWeight.
using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using IBSPI;
using J2BasePI;

namespace Example
{
    internal static class Program
    {
        /// <summary>
        /// The settings window is a Windows Forms dialog, which needs the main thread in a
        /// single-threaded apartment.
        /// </summary>
        [STAThread]
        private static int Main(string[] args)
        {
            var oPI = new J2_GetWeight_File_PI.PI();
            iJ2BaseSettingsPI oSettingsPI = oPI;
            // Both handlers are attached before anything reads a setting, because the tests show
            // that reading a setting with no handler attached throws.
            oSettingsPI.SettingsAction += OnSettingsAction;
            oSettingsPI.PropertyGridSettings += OnPropertyGridSettings;
            iJ2BasePI oBasePI = oPI;
            oBasePI.PluginInitialized();
            Console.WriteLine($"{((IIBSPI)oPI).Name}: {oBasePI.AboutFullName} {oBasePI.AboutVersion}");
            Console.WriteLine($"UID {oBasePI.UID}, Enabled {oBasePI.Enabled}, SortOrder {oBasePI.SortOrder}");

            if (args.Length == 1 && args[0] == "settings")
            {
                oSettingsPI.EditSettings();
            }
            else if (args.Length == 3 && args[0] == "weigh")
            {
                if (oBasePI.Enabled)
                {
                    // decimal.Parse uses the current culture and throws on a price it can't read;
                    // no sale and no customer display are passed.
                    decimal? weight = ((iGetWeight)oPI).GetWeight(args[1], decimal.Parse(args[2]), null, null);
                    Console.WriteLine(weight.HasValue ? $"Weight: {weight}" : "The response could not be read as a weight.");
                }
                // Settings are saved even when the plug-in is disabled and nothing was weighed.
                oSettingsPI.SaveSettings();
            }
            else
            {
                Console.WriteLine("Usage: example.exe settings | weigh <description> <price>");
                // Exit code 1 marks a usage error; both handled commands return 0.
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// Each setting is kept in the file named after it; "" while there is none gives the defaults.
        /// </summary>
        private static void OnSettingsAction(object sender, PluginSettingsEventArgs e)
        {
            // For example, a setting named Main lives in Main.xml in the current folder.
            string file = e.SettingName + ".xml";
            // Any action other than Get is taken as a Put and overwrites the file.
            if (e.SettingAction == PluginSettingsEventArgs.enumSettingAction.Get)
                e.SettingValue = File.Exists(file) ? File.ReadAllText(file) : "";
            else
                File.WriteAllText(file, e.SettingValue);
        }

        private static void OnPropertyGridSettings(object sender, CancelEventArgs e)
        {
            using (var oForm = new Form { Text = "Settings", Width = 500, Height = 400 })
            {
                // With right-to-left flow the first button added, Cancel, ends up at the far
                // right, with OK to its left.
                var oButtons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 35, FlowDirection = FlowDirection.RightToLeft };
                var oCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
                var oOK = new Button { Text = "OK", DialogResult = DialogResult.OK };
                oButtons.Controls.AddRange(new Control[] { oCancel, oOK });
                // The sender is the settings object to be edited, and the grid changes it in
                // place.
                oForm.Controls.Add(new PropertyGrid { Dock = DockStyle.Fill, SelectedObject = sender });
                oForm.Controls.Add(oButtons);
                oForm.AcceptButton = oOK;
                oForm.CancelButton = oCancel;
                // Closing the window any way but OK, including Esc or the title-bar button, sets
                // Cancel, and the tests show that a cancelled edit puts nothing back.
                e.Cancel = oForm.ShowDialog() != DialogResult.OK;
            }
        }
    }
}
