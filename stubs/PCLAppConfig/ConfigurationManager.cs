// Stand-in for the PCLAppConfig package, which no registry serves: ConfigurationManager reads the
// <appSettings><add key="..." value="..."/> entries of an app.config stream.
using System;
using System.Collections.Specialized;
using System.IO;
using System.Xml.Linq;

namespace PCLAppConfig
{
    public static class ConfigurationManager
    {
        static bool initialised;

        /// <summary>
        /// The settings read by <see cref="Initialise"/>; a missing key gives null.
        /// </summary>
        public static NameValueCollection AppSettings { get; } = new NameValueCollection();

        /// <summary>
        /// Reads the appSettings of the config. A second call raises TypeInitializationException,
        /// as the callers expect.
        /// </summary>
        public static void Initialise(Stream configStream)
        {
            if (initialised)
            {
                throw new TypeInitializationException(typeof(ConfigurationManager).FullName,
                    new InvalidOperationException("ConfigurationManager is already initialised."));
            }
            foreach (XElement add in XDocument.Load(configStream).Root.Elements("appSettings").Elements("add"))
            {
                AppSettings[(string)add.Attribute("key")] = (string)add.Attribute("value");
            }
            initialised = true;
        }
    }
}
