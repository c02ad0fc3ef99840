using System;
using System.Reflection;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;

using System.Windows;
using System.Windows.Controls;

using Pr0fileEditorForms;

using Saitek;
using Saitek.CustomArgs;
using Saitek.Devices;
using Saitek.DeviceSeeds;
using Saitek.Events;
using Saitek.Interfaces;
using Saitek.Plugin;
using Saitek.Branding.Mainstream;


namespace RATTE
{
    /// <summary>
    /// Class the implements the IProfileDevice interface for the plug in dll.
    /// </summary>
    public class Controller : IProfileDevice, IControllerDllContainsSeed
    {
        #region Private Variables
        /// <summary>
        /// ProgramLinks.xml lives inside this directory. ApplicationView creates the directory
        /// before Programming is given it as the profile root.
        /// </summary>
        private static readonly string ControllerProfileDirectory = Folders.GalraZoRoot + "\\" + "R.A.T.TE Pixart";
        private static readonly string ProfileLinksFilename = ControllerProfileDirectory + "\\" + "ProgramLinks.xml";
        private static readonly string PackageUpdateUrl = "http://updates.example/downloads/updates/Packages.txt";
        /// <summary>
        /// The update checks send this vendor and product pair for both software and driver
        /// packages.
        /// </summary>
        private const uint UpdateVendorId = 0x738;
        private const uint UpdateProductNumber = 0x1725;


        /// <summary>
        /// The controller owns this handle. It is closed when a different device replaces it, when
        /// opening a new one fails, or when the device is unplugged.
        /// </summary>
        private DpiDevice m_device;
        private TabItem m_programmingTab = null;
        private TabItem m_settingsTab = null;
        private TabItem m_supportTab = null;
        private TabItem m_updateTab = null;

        private Programming m_programming;
        private RATTE_Programming m_ratProgramming;

        private Settings m_settings;

        private Support m_support;

        private PackageUpdate m_update;
        private bool m_driverUpdateFound = false; 
        private bool m_softwareUpdateFound = false;
        #endregion
        
        #region Controller Constructor

        /// <summary>
        /// Default constructor
        /// </summary>
        public Controller()
        {
        }

        #endregion

        #region IProfileDevice Members

        /// <summary>
        /// Install the device seed for the controller.
        /// If not installed the software will not detect the device.
        /// </summary>
        public void InstallSeed()
        {
            Seeds.Instance.AddSeed (Properties.Resources.RATTE_seed);
        }

        /// <summary>
        /// Get the different type of views supported in the dll.
        /// Pass 0 if null (IApplicationView will be used) or it's not supported (Version 3 interface)
        /// </summary>
        /// <returns>null</returns>
        public ReadOnlyCollection<IProfileView> Views ()
        {
            return null;
        }

        /// <summary>
        /// Get the views supported based on the skin identifier
        /// </summary>
        /// <param name="skinId">Skin Id</param>
        /// <returns>null</returns>
        public ReadOnlyCollection<IProfileView> Views (string skinId)
        {
            return null;
        }

        /// <summary>
        /// Create the top level IApplicationView object with the programming,
        /// settings, support and update tabs.
        /// </summary>
        /// <returns>IApplicationView object for the profile</returns>
        public IApplicationView ApplicationView (string skinId)
        {
            // Runs first so the profile root exists before Programming receives it.
            CheckAndCreateControlerProfileDirectory();

            Mainstream mainstream = new Mainstream ();

            mainstream.ViewInitialized += new EventHandler (Event_ViewInitialized);
            mainstream.ViewUninitialized += new EventHandler (Event_ViewUninitialized);

            m_programmingTab = mainstream.AddPage (Pages.ProgrammingPage);
            m_programming = new Programming ();
            m_programming.SetTheProfileRootDirectory(ControllerProfileDirectory);
            m_programming.CommandEditor.EnableAdvancedEditor = true;
            // RATTE_Programming needs both parents set before its Initialize, which runs later
            // from Event_ViewInitialized.
            m_ratProgramming = new RATTE_Programming ();
            m_ratProgramming.ProgrammingParent = m_programming;
            m_ratProgramming.BrandingParent = mainstream;
            m_programming.DeviceProgrammingSection = m_ratProgramming;

            m_programming.DefaultProfile = Properties.Resources.Default;
            m_programming.ProfileLinksFilename = ProfileLinksFilename;

            m_programmingTab.Content = m_programming;

            m_settingsTab = mainstream.AddPage (Pages.SettingsPage);
            m_settings = new Settings ();
            m_settingsTab.Content = m_settings;

            m_supportTab = mainstream.AddPage (Pages.SupportPage);
            m_support = new Support ();
            m_supportTab.Content = m_support;

            m_updateTab = mainstream.AddPage (Pages.UpdatePage);
            m_update = new PackageUpdate ();
            m_updateTab.Content = m_update;
            // The update tab stays hidden until Event_UpdateInformation reports an available
            // update.
            m_updateTab.Visibility = Visibility.Collapsed;

            // Subscribed here, before the first CheckForUpdates in Event_ViewInitialized, so the
            // first results are not missed.
            m_update.UpdateInformation += new EventHandler<UpdateInformationEventArgs> (Event_UpdateInformation);

            // Must come after all four tabs exist, because it sets every tab header.
            ApplyLocalizationStrings ();

            return mainstream;
        }

        #endregion

        #region Private Functions
        /// <summary>
        /// Apply localization string from the language file specified
        /// </summary>
        private void ApplyLocalizationStrings ()
        {
            m_programmingTab.Header = Localize.Programming.ToUpper();
            m_settingsTab.Header = Localize.Settings.ToUpper();
            m_supportTab.Header = Localize.Support.ToUpper();
            m_updateTab.Header = Localize.Update.ToUpper();        
        }

        /// <summary>
        /// Determines if the profiles exists for this device,
        /// if not the directory is created.
        /// </summary>
        private void CheckAndCreateControlerProfileDirectory()
        {
            // CreateDirectory also creates any missing parent folders.
            if (false == Directory.Exists(ControllerProfileDirectory))
            {
                Directory.CreateDirectory(ControllerProfileDirectory);
            }
        }

        /// <summary>
        /// Call all the functions needed to get update information
        /// </summary>
        private void CheckForUpdates()
        {
            Version currentVersion = Assembly.GetCallingAssembly().GetName().Version;
            m_update.CheckForUpdatedPackage(PackageUpdateUrl,
                UpdateVendorId,
                UpdateProductNumber,
                currentVersion, PackageUpdate.PackageType.Software);

            if (m_device != null)
            {
                VersionInfo versionInfo = TorontoDevice.GetDriverVersion(m_device.LinkName);
                // new Version(string) throws unless the text is two to four dot-separated numbers.
                // Nothing in this method catches that.
                currentVersion = new Version (versionInfo.ToString ());
            }
            else
            {
                currentVersion = new Version(0, 0, 0, 0);
            }

            m_update.CheckForUpdatedPackage(PackageUpdateUrl,
                UpdateVendorId,
                UpdateProductNumber,
                currentVersion, PackageUpdate.PackageType.Driver);
        }

        /// <summary>
        /// Update the firmware version of the device.
        /// </summary>
        private void UpdateFirmwareVersion()
        {
            if (m_device != null)
            {
                // The revision is shown as four hex digits; for example, 261 is shown as "0105".
                ushort firmVersion = m_device.GetRevFromDeviceMemory ();
                Mainstream.Instance.FirmwareVersionString = Localize.FirmwareVersion + " - " + String.Format ("{0:X4}", firmVersion);
            }
            else
            {
                Mainstream.Instance.FirmwareVersionString = String.Empty;
            }
        }

        #endregion

        #region Event Functions
        /// <summary>
        /// Event fired when the view has been initialized
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Event_ViewInitialized(object sender, EventArgs e)
        {
            // Unregister later receives new delegate instances. These match the ones registered
            // here only if the event list compares delegates by target and method, as
            // Delegate.Equals does.
            ProfileEvents.EventsInstance.Events.LanguageChanged.Register (new Handler<NoArgs> (Event_LanguagedChanged));
            ProfileEvents.EventsInstance.Events.DeviceChanged.Register (new Handler<DeviceChangedArgs> (Event_DeviceChanged));

            m_programming.Initialize ();
            m_ratProgramming.Initialize ();
            m_settings.Initialize ();
            m_support.Initialize ();
            m_update.Initialize ();

            // Update checks run once per view initialization and again after each device change.
            CheckForUpdates ();
        }

        /// <summary>
        /// Event fired when the view is being uninitialized
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Event_ViewUninitialized(object sender, EventArgs e)
        {
            ProfileEvents.EventsInstance.Events.LanguageChanged.Unregister (new Handler<NoArgs> (Event_LanguagedChanged));
            ProfileEvents.EventsInstance.Events.DeviceChanged.Unregister (new Handler<DeviceChangedArgs> (Event_DeviceChanged));

            m_programming.Uninitialize ();
            m_ratProgramming.Uninitialize ();
            m_settings.Uninitialize ();
            m_support.Uninitialize ();
            m_update.Uninitialize ();
        }
        
        /// <summary>
        /// Event called after a device has changed
        /// </summary>
        private void UpdateDevice ()
        {
            // Pushes the device to the pages only when something actually changed: a first device,
            // a different link name (compared case-insensitively), a failure to open, or an
            // unplug. A replug with the same link name leaves the pages untouched.
            bool bUpdateDevice = false;

            // Get the plugged in device.
            if (Seeds.Instance.CurSeedPluggedIn == true)
            {
                try
                {
                    // If the device link name changed then create new device
                    DpiDevice device = new DpiDevice(Seeds.Instance.PluggedInSeed.LinkName);

                    // Device does not exist
                    if (m_device == null)
                    {
                        m_device = device;
                        bUpdateDevice = true;
                    }
                    // Different device, replace it
                    else if (0 != String.Compare(m_device.LinkName, Seeds.Instance.PluggedInSeed.LinkName, true, System.Globalization.CultureInfo.InvariantCulture))
                    {
                        // The old handle is closed before the new one takes its place.
                        m_device.Close();
                        m_device = device;
                        bUpdateDevice = true;
                    }
                    // Same device: the handle already held is kept.
                    else
                    {
                        device.Close();
                    }
                }
                catch
                {
                    // If opening fails, the old handle is closed and the pages receive null, so
                    // they disable themselves.
                    if (null != m_device)
                    {
                        m_device.Close();
                    }
                    m_device = null;
                    bUpdateDevice = true;
                }
            }
            // We are not plugged in 
            else
            {
                if (null != m_device)
                {
                    m_device.Close();
                }
                m_device = null;
                bUpdateDevice = true;
            }

            if (bUpdateDevice == true)
            {
                // The settings pages and the button page share one DpiDevice. Programming gets its
                // own TorontoDevice on the same link name.
                m_settings.Device = m_device;
                m_ratProgramming.Device = m_device;

                UpdateFirmwareVersion();

                // If the TorontoDevice cannot be opened, only the programming page loses its
                // device; the other pages keep theirs.
                try
                {
                    if (m_device == null)
                    { 
                        m_programming.Device = null;
                    }
                    else
                    {
                        m_programming.Device = new TorontoDevice (m_device.LinkName);
                    }
                }
                catch
                {
                    m_programming.Device = null;
                }

                // Repeats the checks so the driver version of the new device is compared.
                CheckForUpdates ();
            }
        }

        /// <summary>
        /// Event called after language has changed
        /// </summary>
        /// <param name="args"></param>
        private void Event_LanguagedChanged (NoArgs args)
        {
            ApplyLocalizationStrings();
            m_settings.ApplyLocalizationStrings ();
            m_ratProgramming.ApplyLocalizationStrings ();
            m_support.ApplyLocalizationStrings ();
            m_update.ApplyLocalizationStrings ();
        }
        
        /// <summary>
        /// Event called after device has changed
        /// </summary>
        /// <param name="args"></param>
        private void Event_DeviceChanged (DeviceChangedArgs args)
        {
            UpdateDevice ();
        }

        /// <summary>
        /// Event fired after the update page has updated the available information
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Event_UpdateInformation(object sender, UpdateInformationEventArgs e)
        {
            switch(e.PackageType)
            {
                case PackageUpdate.PackageType.Driver:
                    m_softwareUpdateFound = e.UpdateAvaiable;
                    break;
                case PackageUpdate.PackageType.Software:
                    m_driverUpdateFound = e.UpdateAvaiable;
                    break;
                default:
                    break;
            }
            
            // Only display the update page if an update is available.
            if (m_driverUpdateFound == true || m_softwareUpdateFound == true)
            {
                m_updateTab.Visibility = Visibility.Visible;
            }
            else
            {
                m_updateTab.Visibility = Visibility.Collapsed;
            }
        }

        #endregion
    }
}
