/*
 * Supplies the About window's texts as bindable properties. Each text is read by reflection from
 * an attribute of the executing assembly. When that yields an empty string, the text comes instead
 * from an XPath query against the XmlDataProvider resource keyed aboutProvider. That provider's
 * document is cached in xmlDoc, and a missing provider or node gives an empty string.
 */
namespace Elstep_4_Editor
{
    using System.IO;
    using System.Reflection;
    using System.Windows;
    using System.Windows.Data;
    using System.Xml;

    public partial class ApplicationInfoWindow : Window
    {
        private const string propertyNameTitle = "Title";
        private const string propertyNameDescription = "Description";
        private const string propertyNameProduct = "Product";
        private const string propertyNameCopyright = "Copyright";
        private const string propertyNameCompany = "Company";

        private const string xPathRoot = "ApplicationInfo/";
        private const string xPathTitle = "ApplicationInfo/Title";
        private const string xPathVersion = "ApplicationInfo/Version";
        private const string xPathDescription = "ApplicationInfo/Description";
        private const string xPathProduct = "ApplicationInfo/Product";
        private const string xPathCopyright = "ApplicationInfo/Copyright";
        private const string xPathCompany = "ApplicationInfo/Company";
        private const string xPathLink = "ApplicationInfo/Link";
        private const string xPathLinkUri = "ApplicationInfo/Link/@Uri";

        /// <summary>
        /// Cached document of the aboutProvider resource; it stays null while no such provider is
        /// found, so the lookup is retried on each access.
        /// </summary>
        private XmlDocument xmlDoc;

        public ApplicationInfoWindow()
        {
            this.InitializeComponent();
        }

        public string ProductTitle
        {
            get
            {
                string retList = this.CalculatePropertyValue<AssemblyTitleAttribute>(propertyNameTitle, xPathTitle);

                if (string.IsNullOrEmpty(retList))
                {
                    // Without a title attribute or XML entry, the assembly file name is used; a
                    // CodeBase ending in Editor.exe gives Editor.
                    retList = Path.GetFileNameWithoutExtension(Assembly.GetExecutingAssembly().CodeBase);
                }

                // The resource text must contain a {0} placeholder for the name; FindResource
                // throws if the key is not found.
                return string.Format((string)this.FindResource("Text_AboutDlg_Title"), retList);
            }
        }
        public string Version
        {
            get
            {
                string _value = string.Empty;
                System.Version version = Assembly.GetExecutingAssembly().GetName().Version;

                // The XML Version entry is consulted only when the assembly name reports no
                // version.
                if(version != null) {
                    _value = version.ToString();
                } else {
                    _value = GetLogicalResourceString(xPathVersion);
                }

                return _value;
            }
        }
        public string Description
        {
            get
            {
                return this.CalculatePropertyValue<AssemblyDescriptionAttribute>(propertyNameDescription, xPathDescription);
            }
        }
        public string Product
        {
            get
            {
                return this.CalculatePropertyValue<AssemblyProductAttribute>(propertyNameProduct, xPathProduct);
            }
        }
        public string Copyright
        {
            get
            {
                return this.CalculatePropertyValue<AssemblyCopyrightAttribute>(propertyNameCopyright, xPathCopyright);
            }
        }
        public string Company
        {
            get
            {
                return this.CalculatePropertyValue<AssemblyCompanyAttribute>(propertyNameCompany, xPathCompany);
            }
        }
        public string LinkText
        {
            get
            {
                return GetLogicalResourceString(xPathLink);
            }
        }
        public string LinkUri
        {
            get
            {
                // The query ends in @Uri, so it selects an attribute node and
                // GetLogicalResourceString returns that attribute's value.
                return GetLogicalResourceString(xPathLinkUri);
            }
        }

        private void Button_OK_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private string CalculatePropertyValue<T>(string propertyName, string xpathQuery)
        {
            string propertyValue = string.Empty;
            // The false argument limits the search to attributes declared on the assembly itself;
            // only the first match is read.
            object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(T), false);

            // If we have found corresponding properties in our assembly manifest
            // use the first attribute.

            if (attributes.Length > 0)
            {
                T lastAttribute = (T)attributes[0];
                // The named public property is read by reflection, so propertyName must match a
                // property of the attribute type, such as Title on AssemblyTitleAttribute.
                PropertyInfo product = lastAttribute.GetType().GetProperty(propertyName, BindingFlags.Instance | BindingFlags.Public);
                if (product != null)
                {
                    propertyValue = product.GetValue(attributes[0], null) as string;
                }
            }

            // If we could not find a value for the given assembly attribute
            // check to see if an XmlDataProvider with the key of "aboutProvider"
            // is available as a resource of the window.

            if (propertyValue == string.Empty)
            {
                // Only an exact empty string leads to this XML fallback.
                propertyValue = this.GetLogicalResourceString(xpathQuery);
            }

            return propertyValue;
        }

        /// <summary>
        /// Get a pointer to the XmlDocument of the XmlDataProvider with the key "aboutProvider" in the resources of the window.
        /// </summary>
        protected virtual XmlDocument ResourceXmlDocument
        {
            get
            {
                if (this.xmlDoc == null)
                {
                    XmlDataProvider provider = this.TryFindResource("aboutProvider") as XmlDataProvider;
                    if (provider != null)
                    {
                        this.xmlDoc = provider.Document;
                    }
                }
                return this.xmlDoc;
            }
        }

        protected virtual string GetLogicalResourceString(string xpathQuery)
        {
            string value = string.Empty;
            XmlDocument doc = this.ResourceXmlDocument;
            if (doc != null)
            {
                XmlNode node = doc.SelectSingleNode(xpathQuery);
                if (node != null)
                {
                    // An attribute yields its value; an element yields InnerText, which joins the
                    // text of all its descendant nodes.
                    if (node is XmlAttribute)
                    {
                        value = node.Value;
                    }
                    else
                    {
                        value = node.InnerText;
                    }
                }
            }

            return value;

        }
    }
}
