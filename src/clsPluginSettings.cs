namespace J2_GetWeight_File_PI
{
    public class clsPluginSettings
    {
        private bool _Enabled;
        /// <summary>
        /// These defaults are what a settings object holds when the host returns an empty string,
        /// and they match the DefaultValue attributes so the XML serializer can omit unchanged
        /// values.
        /// </summary>
        public clsPluginSettings()
        {
            Enabled = true;
            SortOrder = 100;
            RequestFileNameFullPath = "";
            ResponseFileNameFullPath = "";
            // A timeout of zero is treated by GetWeight as an effectively unlimited wait of 99999
            // seconds, not as no wait.
            Timeout = 120;
        }
        /// <summary>
        /// Indicates if the Plubin is Enabled!
        /// </summary>
        [System.ComponentModel.DefaultValue(true)]
        public bool Enabled
        {
            get
            {
                return _Enabled;
            }

            set
            {
                _Enabled = value;
            }
        }

        private byte _SortOrder;
        /// <summary>
        /// Returns the Plugin's Sort Order Number. The lower the number, the sooner it will be called!
        /// </summary>
        [System.ComponentModel.DefaultValue((byte)100)]
        public byte SortOrder
        {
            get
            {
                return _SortOrder;
            }

            set
            {
                _SortOrder = value;
            }
        }

        private string _RequestFileNameFullPath;
        [System.ComponentModel.DefaultValue("")]
        public string RequestFileNameFullPath
        {
            get
            {
                return _RequestFileNameFullPath;
            }

            set
            {
                _RequestFileNameFullPath = value;
            }
        }

        private string _ResponseFileNameFullPath;
        [System.ComponentModel.DefaultValue("")]
        public string ResponseFileNameFullPath
        {
            get
            {
                return _ResponseFileNameFullPath;
            }

            set
            {
                _ResponseFileNameFullPath = value;
            }
        }

        private ushort _Timeout;
        [System.ComponentModel.DefaultValue(120), System.ComponentModel.Description("Time in seconds to wait until operation is cancelled.")]
        public ushort Timeout
        {
            get
            {
                return _Timeout;
            }

            set
            {
                _Timeout = value;
            }
        }

        /// <summary>
        /// Converts an XML String to the Settings Object
        /// </summary>
        /// <param name="XMLString"></param>
        /// <returns></returns>
        public static clsPluginSettings DeserializeFromXML(string XMLString)
        {
            // An empty XMLString gives a zero-length stream and therefore a fresh object with
            // defaults rather than a deserialization error; a null XMLString throws.
            clsPluginSettings oSettings;
            var oSerializer = new System.Xml.Serialization.XmlSerializer(typeof(clsPluginSettings));
            using (var xmlStream = new System.IO.MemoryStream())
            {
                // UTF-8, as SerializeToXML reads it, so a path outside ASCII comes back unchanged.
                byte[] xmlBytes = System.Text.Encoding.UTF8.GetBytes(XMLString);
                xmlStream.Write(xmlBytes, 0, xmlBytes.Length);
                // The stream must be rewound after writing, otherwise the serializer would start
                // reading at the end and find no content.
                xmlStream.Seek(0L, System.IO.SeekOrigin.Begin);
                if (xmlStream.Length > 0L)
                    oSettings = (clsPluginSettings)oSerializer.Deserialize(xmlStream);
                else
                    oSettings = new clsPluginSettings();
            }

            return oSettings;
        }

        /// <summary>
        /// Converts the Settings Object to an XML String
        /// </summary>
        /// <returns></returns>
        public string SerializeToXML()
        {
            // On any serialization failure the caller receives an empty string, which
            // DeserializeFromXML later turns back into default settings.
            string strXML = "";
            try
            {
                var oSerializer = new System.Xml.Serialization.XmlSerializer(GetType());
                using (var xmlStream = new System.IO.MemoryStream())
                {
                    oSerializer.Serialize(xmlStream, this);
                    // Rewind before reading, since Serialize leaves the position at the end of the
                    // written XML.
                    xmlStream.Seek(0L, System.IO.SeekOrigin.Begin);
                    strXML = new System.IO.StreamReader(xmlStream, System.Text.Encoding.UTF8).ReadToEnd();
                }
            }
            catch (System.Exception)
            {
                System.Diagnostics.Debugger.Break();
            }

            return strXML;
        }
    }
}
