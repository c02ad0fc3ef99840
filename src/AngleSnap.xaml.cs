using System;
using System.Windows;
using System.Windows.Controls;
using Saitek.Devices;
using Saitek.Helpers;

namespace RATTE
{
    /// <summary>
    /// Interaction logic for AngleSnap.xaml
    /// </summary>
    public partial class AngleSnap : UserControl, ISetting
    {
        #region Private Defines

        /// <summary>
        /// Feature report 0x17 holds the report ID in byte 0 and the on/off value in byte 1.
        /// </summary>
        private const byte ANGLE_SNAP_OFF = 0x00;
        private const byte ANGLE_SNAP_ON = 0x01;
        private const byte HID_ANGLE_SNAP_REPORT = 0x17;
        private const int HID_SUCCESS = 0;

        #endregion

        #region Private Member Variables

        /// <summary>
        /// Both start at OFF, matching the Off radio that the constructor's Reset checks, so Apply
        /// starts disabled.
        /// </summary>
        private byte m_angleSnapSetting = ANGLE_SNAP_OFF;
        private byte m_savedAngleSnap = ANGLE_SNAP_OFF;
        private HidDevice m_device;

        #endregion

        #region ISetting Members

        /// <summary>
        /// Is the apply needed property
        /// </summary>
        public bool IsApplyNeeded
        {
            get
            {
                // Enabled only while the selection differs from the value last read from or
                // written to the device.
                return this.w_apply.IsEnabled;
            }
        }

        /// <summary>
        /// Sets the device member variable and populate the controls
        /// with device data.
        /// </summary>
        public HidDevice Device
        {
            set
            {
                m_device = value;
                if (m_device == null)
                {
                    // Disabling the whole control keeps Apply from being clicked with a null
                    // device.
                    this.IsEnabled = false;
                    return;
                }

                this.IsEnabled = true;

                UpdatePageWithDeviceSettings();
            }
        }

        #endregion

        #region non-Inherited Control Functions

        /// <summary>
        /// Default constructor
        /// </summary>
        public AngleSnap()
        {
            InitializeComponent();
            Reset();
        }
        #endregion

        #region Member Functions

        /// <summary>
        /// Read the values from the device and update the
        /// radio buttons with the current setting
        /// </summary>
        private void UpdatePageWithDeviceSettings()
        {
            if (m_device != null)
            {
                // The buffer is sized by the device's feature report length, which must be at
                // least 2 for data[1] to exist.
                byte[] data = new byte[m_device.Capabilities.FeatureReportByteLength];
                Array.Clear(data, 0, data.Length);
                data[0] = HID_ANGLE_SNAP_REPORT;                        // Report ID
                if (m_device.GetFeature (ref data) == HID_SUCCESS)
                {
                    // Any nonzero value shows as On. The saved value is set before the radio is
                    // checked, so the Checked handler compares against the device's value; the
                    // status is refreshed below too, since an already checked radio raises no
                    // Checked event.
                    m_angleSnapSetting = data[1];
                    m_savedAngleSnap = m_angleSnapSetting;

                    //Update radio button checkbox.
                    if (ANGLE_SNAP_OFF == m_angleSnapSetting)
                    {
                        w_offRadio.IsChecked = true;
                    }
                    else
                    {
                        w_onRadio.IsChecked = true;
                    }

                    UpdateApplyStatus();
                }
            }
        }

        /// <summary>
        /// Set if the apply should be shown
        /// </summary>
        private void UpdateApplyStatus()
        {
            if (w_apply == null)
                return;

            if (m_savedAngleSnap == m_angleSnapSetting)
            {
                w_apply.IsEnabled = false;
            }
            else
            {
                w_apply.IsEnabled = true;
            }
        }

        #endregion

        #region ISetting Member Functions

        /// <summary>
        /// Apply localization to Angle snap page.
        /// </summary>
        public void ApplyLocalizationStrings()
        {
            this.w_description.Text = Pr0fileEditorForms.Localize.AngleSnapDescription;
            this.w_reset.Content = Pr0fileEditorForms.Localize.Reset.ToUpper ();
            this.w_apply.Content = Pr0fileEditorForms.Localize.Apply.ToUpper();
            this.w_offRadio.Content = Pr0fileEditorForms.Localize.Off.ToUpper();
            this.w_onRadio.Content = Pr0fileEditorForms.Localize.On.ToUpper();
        }

        /// <summary>
        /// Reset the page to off.
        /// </summary>
        public void Reset()
        {
            // Only changes the selection; nothing reaches the device until Apply.
            this.w_offRadio.IsChecked = true;
        }

        /// <summary>
        /// Apply changes to the device.
        /// </summary>
        public void Apply()
        {
            // Apply itself sends no save command; the Apply button handler sends the save after
            // it.
            Settings.SendDataToDevice(m_device, new byte[] { HID_ANGLE_SNAP_REPORT, m_angleSnapSetting });

            m_savedAngleSnap = m_angleSnapSetting;
            UpdateApplyStatus();
        }

        #endregion

        #region Event Functions

        /// <summary>
        /// Event fired when the reset button is pressed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Event_Reset_Click(object sender, RoutedEventArgs e)
        {
            Reset ();
        }

        /// <summary>
        /// Event fired when the apply button is pressed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Event_Apply_Click(object sender, RoutedEventArgs e)
        {
            Apply ();

            //Ensures that the eeprom gets saved when using conditions/settings profile
            Settings.SendSaveToDevice(m_device);
        }

        /// <summary>
        /// Event fired when the radio button is checked.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Event_Radio_Checked(object sender, RoutedEventArgs e)
        {
            // Any sender other than the Off radio selects On.
            if (sender == w_offRadio)
            {
                m_angleSnapSetting = ANGLE_SNAP_OFF;
            }
            else
            {
                m_angleSnapSetting = ANGLE_SNAP_ON;
            }

            UpdateApplyStatus();
        }
        #endregion
    }
}
