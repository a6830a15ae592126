/*
 * Drives the plug-in through a Host that keeps its setting in memory and plays the scale program
 * in a temporary folder, one Host per test so that files and put counts never mix. The tests fix
 * GetWeight's request text, its null and 0 results and its removal of both files, when settings
 * are put back, their defaults, and how host failures become exceptions.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using J2_GetWeight_File_PI;
using Xunit;

namespace Tests
{
    public class PITests
    {
        [Fact]
        public async Task GetWeight_writes_the_request_and_returns_the_scales_weight()
        {
            using (var host = new Host())
            {
                // The scale task is started first and polls until the request file has text, so
                // GetWeight can wait on the response.
                var scale = host.Scale(1.234m.ToString());
                Assert.Equal(1.234m, host.Plugin.GetWeight("Apples", 1.99m, null, null));
                // The request is the description, a line break, and then the price in the current
                // culture's format.
                Assert.Equal($"Apples{Environment.NewLine}{1.99m}", await scale);
                Assert.False(File.Exists(host.Request));
                Assert.False(File.Exists(host.Response));
            }
        }

        [Fact]
        public void GetWeight_gives_null_for_no_number_and_0_on_time_out_ignoring_an_old_response()
        {
            using (var host = new Host())
            {
                // A response that isn't a number gives null rather than 0.
                host.Scale("abc");
                Assert.Null(host.Plugin.GetWeight("Pears", 2m, null, null));

                // This response exists before any request and no scale answers, so the Host's
                // one-second Timeout runs out, the result is 0, and the request file is gone.
                File.WriteAllText(host.Response, "9");
                var oSW = Stopwatch.StartNew();
                Assert.Equal(0m, host.Plugin.GetWeight("Pears", 2m, null, null));
                Assert.True(oSW.Elapsed.TotalSeconds >= 1);
                Assert.False(File.Exists(host.Request));
            }
        }

        [Fact]
        public void GetWeight_shows_an_error_and_returns_0()
        {
            using (var host = new Host())
            {
                // The request path is the folder itself, so writing the request fails; the task
                // closes whatever form the error opens so that the call can return.
                host.Value = new clsPluginSettings { RequestFileNameFullPath = host.Folder, ResponseFileNameFullPath = host.Response }.SerializeToXML();
                bool shown = false;
                Task.Run(() =>
                {
                    while (Application.OpenForms.Count == 0)
                        Thread.Sleep(50);
                    shown = true;
                    foreach (Form f in Application.OpenForms)
                        f.Invoke((MethodInvoker)(() => f.Close()));
                });
                Assert.Equal(0m, host.Plugin.GetWeight("Apples", 1m, null, null));
                Assert.True(shown);
            }
        }

        [Fact]
        public void EditSettings_puts_the_edited_settings_only_on_OK()
        {
            using (var host = new Host())
            {
                // With no PropertyGridSettings handler the edit counts as cancelled, so nothing is
                // put.
                host.Plugin.EditSettings();
                Assert.Equal(0, host.Puts);

                host.Plugin.PropertyGridSettings += (sender, e) =>
                {
                    ((clsPluginSettings)sender).Timeout = 7;
                    ((clsPluginSettings)sender).RequestFileNameFullPath = "/tmp/wäge/request.txt";
                    // Accepting the edit puts the settings once, and the non-ASCII path checks
                    // that it survives the XML round trip.
                    e.Cancel = false;
                };
                host.Plugin.EditSettings();
                Assert.Equal(1, host.Puts);
                var oSettings = clsPluginSettings.DeserializeFromXML(host.Value);
                Assert.Equal(7, oSettings.Timeout);
                Assert.Equal("/tmp/wäge/request.txt", oSettings.RequestFileNameFullPath);
            }
        }

        [Fact]
        public void Settings_load_with_defaults_and_are_saved_back()
        {
            using (var host = new Host())
            {
                // An empty value stands for no saved settings, and saving before anything has been
                // read puts nothing.
                host.Value = "";
                host.Plugin.SaveSettings();
                Assert.Equal(0, host.Puts);

                // Reading a property loads the defaults: Enabled true, SortOrder 100, and a
                // Timeout of 120 once saved.
                Assert.True(host.Plugin.Enabled);
                Assert.Equal(100, host.Plugin.SortOrder);
                host.Plugin.SaveSettings();
                Assert.Equal(1, host.Puts);
                Assert.StartsWith("<?xml", host.Value);
                Assert.Equal(120, clsPluginSettings.DeserializeFromXML(host.Value).Timeout);
            }
        }

        [Fact]
        public void Settings_errors_from_the_host_throw()
        {
            using (var host = new Host())
            {
                // A plug-in with no settings handler, or a host that answers Get with null, makes
                // reading a setting throw.
                Assert.Throws<Exception>(() => new PI().Enabled);
                string value = host.Value;
                host.Value = null;
                Assert.Throws<Exception>(() => host.Plugin.Enabled);

                host.Value = value;
                Assert.True(host.Plugin.Enabled);
                // The Host marks the put as failed by nulling SettingValue, which SaveSettings
                // turns into an exception.
                host.FailPut = true;
                Assert.Throws<Exception>(() => host.Plugin.SaveSettings());
            }
        }

        [Fact]
        public void Identity_has_its_logo_and_file()
        {
            var oPI = new PI();
            Assert.NotNull(oPI.Logo);
            Assert.True(File.Exists(oPI.DLLFile));
        }
    }
}
