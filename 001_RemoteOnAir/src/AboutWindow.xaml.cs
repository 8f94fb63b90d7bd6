using System;
using System.IO;
using System.Reflection;
using System.Windows;

namespace RemoteOnAir
{
    /// <summary>
    /// AboutWindow.xaml 的互動邏輯
    /// </summary>
    public partial class AboutWindow : Window
    {
        /// <summary>
        /// InitializeComponent must run first, because the text blocks it creates are filled right
        /// after; the caption is the localized About word, a space, then AssemblyTitle.
        /// </summary>
        public AboutWindow()
        {
            InitializeComponent();
            this.Title = String.Format(StringResources.About + " {0}", AssemblyTitle);
            this.versionTextBlock.Text = String.Format("{0} {1} {2}", AssemblyTitle,StringResources.Version, AssemblyVersion);
            this.copyrightTextBlock.Text = String.Format("Copyright © {0} 2010", StringResources.Company);
        }

        /// <summary>
        /// Setting DialogResult to true is what makes ShowDialog return true to the caller.
        /// </summary>
        private void okButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            Close();
        }

        #region Assembly Attribute Accessors

        /// <summary>
        /// Takes the first AssemblyTitleAttribute of the executing assembly; if there is none or
        /// its title is empty, it uses the CodeBase file name without extension, so a CodeBase
        /// ending in RemoteOnAir.exe yields RemoteOnAir.
        /// </summary>
        public string AssemblyTitle
        {
            get
            {
                object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyTitleAttribute), false);
                if (attributes.Length > 0)
                {
                    AssemblyTitleAttribute titleAttribute = (AssemblyTitleAttribute)attributes[0];
                    if (titleAttribute.Title != "")
                    {
                        return titleAttribute.Title;
                    }
                }
                return Path.GetFileNameWithoutExtension(System.Reflection.Assembly.GetExecutingAssembly().CodeBase);
            }
        }

        /// <summary>
        /// Full four-part version from the assembly name, for example 1.0.0.0.
        /// </summary>
        public string AssemblyVersion
        {
            get { return Assembly.GetExecutingAssembly().GetName().Version.ToString(); }
        }

        /// <summary>
        /// This accessor and the ones after it each return an empty string when the assembly
        /// carries no such attribute, otherwise the value of the first one found.
        /// </summary>
        public string AssemblyDescription
        {
            get
            {
                object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyDescriptionAttribute), false);
                if (attributes.Length == 0)
                {
                    return "";
                }
                return ((AssemblyDescriptionAttribute)attributes[0]).Description;
            }
        }

        public string AssemblyProduct
        {
            get
            {
                object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyProductAttribute), false);
                if (attributes.Length == 0)
                {
                    return "";
                }
                return ((AssemblyProductAttribute)attributes[0]).Product;
            }
        }

        public string AssemblyCopyright
        {
            get
            {
                object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false);
                if (attributes.Length == 0)
                {
                    return "";
                }
                return ((AssemblyCopyrightAttribute)attributes[0]).Copyright;
            }
        }

        public string AssemblyCompany
        {
            get
            {
                object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyCompanyAttribute), false);
                if (attributes.Length == 0)
                {
                    return "";
                }
                return ((AssemblyCompanyAttribute)attributes[0]).Company;
            }
        }
        #endregion
    }
}
