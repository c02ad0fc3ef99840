/*
 * Hosts the mouse settings tabs and coordinates them as one unit. The constructor collects at most
 * one ISetting from each tab's content. The Device setter then finds the mouse's HID interface
 * that accepts feature reports and hands it to every collected setting except PrecisionAim, which
 * gets the DPI device directly. Apply, reset and localization calls fan out over that collected
 * list, and Apply follows the per-setting writes with a save feature report. Leaving a tab with
 * unapplied changes prompts the user, and confirming runs the same Apply path.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

using Saitek.Devices;
using Saitek.Helpers;

namespace RATTE
{
    /// <summary>
    /// Interaction logic for Settings.xaml
    /// </summary>
    public partial class Settings : UserControl
    {
        /// <summary>
        /// Helper is created per control; nothing in this control uses it.
        /// </summary>
        private Threading m_threadHelper = new Threading();
        /// <summary>
        /// Filled once in the constructor, in tab order; every fan-out loop below walks it in that
        /// order.
        /// </summary>
        private List<ISetting> m_settingList = new List<ISetting>();

        private DpiDevice m_dpiDevice;
        /// <summary>
        /// HID interface of the current mouse that accepts feature reports; it stays null until the
        /// Device setter finds one, and while it is null SendSaveToDevice writes nothing.
        /// </summary>
        private HidDevice m_dataDevice;

        /// <summary>
        /// Settings
        /// </summary>
        public Settings()
        {
            // Init component
            InitializeComponent();

            // Reset stays disabled until a non-null device is assigned through Device.
            w_reset.IsEnabled = false;

            // Fill in the list of settings
            ISetting setting;
            // Tabs with no ISetting in their content add nothing, so they are skipped by apply,
            // reset and localization.
            foreach(TabItem tabItem in w_settingsTab.Items)
            {
                // The `as` cast yields null for content that is not a UIElement, and FindSetting
                // returns null for that, so the tab is skipped.
                setting = FindSetting(tabItem.Content as UIElement);
                if(setting != null)
                {
                    m_settingList.Add(setting);
                }
            }
        }

        public DpiDevice Device
        {
            set
            {
                m_dpiDevice = value;
                // Old HID handles are cleared from this control and from every setting before
                // searching, so a failed search leaves them null rather than pointing at the
                // previous mouse.
                m_dataDevice = null;

                foreach(ISetting setting in m_settingList)
                {
                    setting.Device = null;
                }

                // Enable/disable reset here
                if(m_dpiDevice == null)
                {
                    w_reset.IsEnabled = false;
                }
                else
                {
                    w_reset.IsEnabled = true;
                }

                // PrecisionAim takes the DPI device itself, including null, and is skipped when
                // the HID device is handed out below.
                w_precisionAim.Device = value;

                if(value == null) return;

                // Need to get the hid device
                // Find the correct device in the list
                DeviceList devList = new DeviceList(Saitek.Devices.HidDevice.InterfaceGuid);
                // Every present HID interface is listed; several can share the mouse's VID and
                // PID, so each match is opened and checked.
                devList.EnumerateExistingDevices();

                foreach (Saitek.Devices.Device dev in devList.Devices)
                {
                    if (dev.Vid == m_dpiDevice.Vid && dev.Pid == m_dpiDevice.Pid)
                    {


                        try
                        {
                            HidDevice tmpHidDevice = new HidDevice(dev.LinkName);
                            // Only an interface with a non-zero feature report length can take
                            // SetFeature writes; if several qualify, the last one enumerated wins,
                            // because each overwrites m_dataDevice and the settings' devices.
                            if (tmpHidDevice.Capabilities.FeatureReportByteLength > 0)
                            {
                                m_dataDevice = tmpHidDevice;

                                // Tell all the settings about this hid device
                                foreach (ISetting setting in m_settingList)
                                {
                                    if (!(setting is PrecisionAim)) setting.Device = tmpHidDevice;
                                }
                            }
                        }
                        catch
                        {
                            // An interface that cannot be opened or queried is skipped without
                            // ending the search.
                            continue;
                        }
                    }
                }

                System.GC.Collect();
            }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // Runs after the template is applied, so the tab headers and each setting's own text
            // are set together.
            ApplyLocalizationStrings();
        }

        /// <summary>
        /// Apply localization strings
        /// </summary>
        public void ApplyLocalizationStrings()
        {
            w_reset.Content = Pr0fileEditorForms.Localize.ResetToDefaults.ToUpper();
            w_mouseSettings.Content = Pr0fileEditorForms.Localize.WindowsMouseSettings.ToUpper();

            w_dpiControlTab.Header = Pr0fileEditorForms.Localize.MouseResponseDpi.ToUpper();
            w_dpiCycleTab.Header = Pr0fileEditorForms.Localize.DpiSwitch.ToUpper();
            w_precisionAimTab.Header = Pr0fileEditorForms.Localize.PrecisionAim.ToUpper();
            w_liftHeightTab.Header = Pr0fileEditorForms.Localize.LiftOffHeight.ToUpper();
            w_angleSnapTab.Header = Pr0fileEditorForms.Localize.AngleSnap.ToUpper();
            w_pollRateTab.Header = Pr0fileEditorForms.Localize.PollRate.ToUpper();

            foreach (ISetting setting in m_settingList)
            {
                setting.ApplyLocalizationStrings();
            }

        }

        public void Initialize()
        {
            w_dpiControl.Initialize();
        }

        public void Uninitialize()
        {
            w_dpiControl.Uninitialize();
        }

        /// <summary>
        /// Returns -1 without touching anything when no device is attached; otherwise returns
        /// SetFeature's result unchanged.
        /// </summary>
        internal static int SendDataToDevice(Saitek.Devices.HidDevice device, byte[] data)
        {
            if (device == null) return -1;

            return device.SetFeature(data);
        }

        internal static void SendSaveToDevice(Saitek.Devices.HidDevice device)
        {
            // Fixed two-byte feature report sent after settings are written; its result is
            // ignored.
            SendDataToDevice(device, new byte[] { 0x01, 0x01 });
        }

        /// <summary>
        /// Each setting is reset and written at once, whether or not IsApplyNeeded is set; unlike
        /// Apply, no save report follows.
        /// </summary>
        private void ResetToDefaults()
        {
            foreach (ISetting setting in m_settingList)
            {
                setting.Reset();
                setting.Apply();
            }
        }

        private void Apply()
        {
            // Apply settings
            foreach (ISetting setting in m_settingList)
            {
                if (setting.IsApplyNeeded)
                {
                    setting.Apply();
                }
            }

            // Sent even when no setting needed applying; with no HID device it returns -1 and
            // nothing is written.
            SendSaveToDevice(m_dataDevice);
        }

        /// <summary>
        /// Depth-first search that checks the element itself before its children and returns the
        /// first ISetting found. It descends only into Panel children, so a setting nested in any
        /// other kind of container is not found. Null input returns null.
        /// </summary>
        private ISetting FindSetting(UIElement parent)
        {
            ISetting ret = null;

            // Check parent
            if (parent is ISetting)
            {
                return parent as ISetting;
            }

            // Check children
            if (parent is Panel)
            {
                Panel panel = parent as Panel;
                foreach (UIElement child in panel.Children)
                {
                    ret = FindSetting(child);

                    if (ret != null) break;
                }
            }

            return ret;
        }

        #region Event Handlers

        private void Event_MouseSettings_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Opens the Windows mouse properties control panel applet.
            System.Diagnostics.Process.Start("main.cpl");
        }

        private void Event_Reset_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            ResetToDefaults();
        }

        private void Event_Tab_Unloaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // At most one prompt is shown. The first setting with pending changes triggers it, and
            // OK applies every pending setting, not only that one.
            foreach (ISetting setting in m_settingList)
            {
                if (setting.IsApplyNeeded)
                {
                    // Ask the user if they want to apply changes
                    Saitek.Branding.Mainstream.MessageBox dialog = new Saitek.Branding.Mainstream.MessageBox();
                    dialog.Title = Pr0fileEditorForms.Localize.Apply.ToUpper();
                    // The application's first window owns the dialog, so the dialog is centered
                    // over it.
                    dialog.Owner = Application.Current.Windows[0];
                    dialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                    dialog.Text = Pr0fileEditorForms.Localize.ApplyYourSettings.ToUpper();
                    dialog.OkClick += new RoutedEventHandler(Event_OK_Click);
                    dialog.ShowDialog();
                    // ShowDialog blocks until the dialog closes, so the handler is detached only
                    // after any OK click has already run Apply.
                    dialog.OkClick -= new RoutedEventHandler(Event_OK_Click);
                    break;
                }
            }
        }

        private void Event_OK_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Apply changes
            Apply();
        }
        #endregion
    }
}
