using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using J2BasePI;
using J2_GetWeight_File_PI;

namespace Tests
{
    /// <summary>
    /// Plays the host (keeps the plug-in's setting in memory) and the scale program, in a
    /// temporary folder of its own.
    /// </summary>
    public sealed class Host : IDisposable
    {
        public readonly string Folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
        public readonly PI Plugin = new PI();
        public string Value;
        public int Puts;
        public bool FailPut;

        public Host()
        {
            Value = new clsPluginSettings { RequestFileNameFullPath = Request, ResponseFileNameFullPath = Response, Timeout = 1 }.SerializeToXML();
            Plugin.SettingsAction += (sender, e) =>
            {
                if (e.SettingAction == PluginSettingsEventArgs.enumSettingAction.Get)
                {
                    e.SettingValue = Value;
                    return;
                }
                Value = e.SettingValue;
                Puts++;
                if (FailPut)
                    e.SettingValue = null;
            };
        }

        public string Request => Path.Combine(Folder, "request.txt");
        public string Response => Path.Combine(Folder, "response.txt");

        /// <summary>
        /// Waits for the request, answers it, and gives the request's text.
        /// </summary>
        public Task<string> Scale(string answer)
        {
            return Task.Run(() =>
            {
                string request;
                while (!File.Exists(Request) || (request = File.ReadAllText(Request)) == "")
                    Thread.Sleep(20);
                // Written a character at a time, as a scale program still writing its response.
                using (var oSW = new StreamWriter(new FileStream(Response, FileMode.Create, FileAccess.Write, FileShare.Read)))
                    foreach (char c in answer)
                    {
                        oSW.Write(c);
                        oSW.Flush();
                        Thread.Sleep(40);
                    }
                return request;
            });
        }

        public void Dispose()
        {
            Directory.Delete(Folder, true);
        }
    }
}
