// Stand-in for the host's programming and update pages and its controls, written from the
// plug-in's calls.
using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using Saitek.Devices;

namespace Pr0fileEditorForms
{
    /// <summary>
    /// The settings of the command editor.
    /// </summary>
    public class CommandEditor
    {
        public bool EnableAdvancedEditor { get; set; }
    }

    /// <summary>
    /// The programming page: it shows the plug-in's programming section and keeps the current
    /// profile, saved under the profile root.
    /// </summary>
    public class Programming : UserControl
    {
        private const string ProfileFileName = "Profile.pr0";

        private string m_profileRoot;
        private byte[] m_currentProfile;

        public Programming()
        {
            CommandEditor = new CommandEditor();
        }

        public CommandEditor CommandEditor { get; private set; }

        public UIElement DeviceProgrammingSection
        {
            get { return Content as UIElement; }
            set { Content = value; }
        }

        public byte[] DefaultProfile { get; set; }

        public string ProfileLinksFilename { get; set; }

        public TorontoDevice Device { get; set; }

        public void SetTheProfileRootDirectory(string directory)
        {
            m_profileRoot = directory;
        }

        /// <summary>
        /// Loads the profile saved under the profile root, or the default profile.
        /// </summary>
        public void Initialize()
        {
            string path = Path.Combine(m_profileRoot, ProfileFileName);
            m_currentProfile = File.Exists(path) ? File.ReadAllBytes(path) : DefaultProfile;
        }

        public void Uninitialize()
        {
        }

        public void Apply()
        {
            File.WriteAllBytes(Path.Combine(m_profileRoot, ProfileFileName), m_currentProfile);
        }

        public void Reset()
        {
            m_currentProfile = DefaultProfile;
        }
    }

    /// <summary>
    /// Whether a newer package of one type is listed.
    /// </summary>
    public class UpdateInformationEventArgs : EventArgs
    {
        public UpdateInformationEventArgs(PackageUpdate.PackageType packageType, bool updateAvaiable)
        {
            PackageType = packageType;
            UpdateAvaiable = updateAvaiable;
        }

        public PackageUpdate.PackageType PackageType { get; private set; }

        public bool UpdateAvaiable { get; private set; }
    }

    /// <summary>
    /// The update page: it reads the package list and shows the newer packages listed.
    /// </summary>
    public class PackageUpdate : UserControl
    {
        public enum PackageType
        {
            Software,
            Driver
        }

        private readonly TextBlock w_title = new TextBlock();
        private readonly TextBlock w_packages = new TextBlock();

        public event EventHandler<UpdateInformationEventArgs> UpdateInformation;

        public PackageUpdate()
        {
            StackPanel panel = new StackPanel();
            panel.Children.Add(w_title);
            panel.Children.Add(w_packages);
            Content = panel;
        }

        public void Initialize()
        {
            w_packages.Text = string.Empty;
        }

        public void Uninitialize()
        {
        }

        public void ApplyLocalizationStrings()
        {
            w_title.Text = Localize.Update.ToUpper();
        }

        /// <summary>
        /// Reads the package list at url, a line a package: vendor id and product id in hex,
        /// type and version, separated by commas. Raises UpdateInformation with whether a newer
        /// version than current is listed for the ids and type; a list that can't be read lists
        /// none.
        /// </summary>
        public void CheckForUpdatedPackage(string url, uint vendorId, uint productId, Version current, PackageType packageType)
        {
            WebClient client = new WebClient();
            client.DownloadStringCompleted += delegate(object sender, DownloadStringCompletedEventArgs e)
            {
                Version newest = e.Error == null ? NewestListed(e.Result, vendorId, productId, packageType) : null;
                bool available = newest != null && newest > current;
                if (available)
                    w_packages.Text += packageType + " " + newest + Environment.NewLine;

                if (UpdateInformation != null)
                    UpdateInformation(this, new UpdateInformationEventArgs(packageType, available));
                client.Dispose();
            };
            client.DownloadStringAsync(new Uri(url));
        }

        private static Version NewestListed(string list, uint vendorId, uint productId, PackageType packageType)
        {
            Version newest = null;
            foreach (string line in list.Split('\n'))
            {
                string[] fields = line.Split(',');
                uint listedVendorId;
                uint listedProductId;
                PackageType listedType;
                Version version;
                if (fields.Length == 4
                    && uint.TryParse(fields[0].Trim(), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out listedVendorId)
                    && uint.TryParse(fields[1].Trim(), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out listedProductId)
                    && Enum.TryParse(fields[2].Trim(), true, out listedType)
                    && Version.TryParse(fields[3].Trim(), out version)
                    && listedVendorId == vendorId && listedProductId == productId && listedType == packageType
                    && (newest == null || version > newest))
                {
                    newest = version;
                }
            }
            return newest;
        }
    }
}

namespace Saitek.ProfileControl
{
    /// <summary>
    /// The command of one button, typed in.
    /// </summary>
    public class CommandSection : TextBox
    {
        public CommandSection()
        {
            MinWidth = 300;
            IsEnabled = false;
        }

        public void Initialize()
        {
            IsEnabled = true;
        }

        public void Uninitialize()
        {
            IsEnabled = false;
        }
    }
}

namespace Saitek.WPF_ControlLib
{
    /// <summary>
    /// A button that shows an image.
    /// </summary>
    public class ImageButton : Button
    {
    }
}
