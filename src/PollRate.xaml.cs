using System.Windows;
using System.Windows.Controls;
using Saitek;
using Saitek.Devices;
using Saitek.Helpers;

namespace RATTE
{
    /// <summary>
    /// Interaction logic for PollRate.xaml
    /// </summary>
    public partial class PollRate : UserControl, ISetting
    {
        #region Private Defines

        /// <summary>
        /// Feature report 0x16 holds the report ID in byte 0 and the rate in bytes 1 and 2.
        /// </summary>
        private const byte HID_POLL_RATE_REPORT = 0x16;
        private const int HID_SUCCESS = 0;

        #endregion

        #region Private Member Variables
        /// <summary>
        /// Starts at 0. The constructor's Reset checks the 1000 radio, which sets this to 1000,
        /// equal to m_savedPollRate, so Apply starts disabled.
        /// </summary>
        private ushort m_pollRateSetting;
        private HidDevice m_device;
        private ushort m_savedPollRate = 1000;

        #endregion

        #region ISetting Members

        /// <summary>
        /// Is the apply needed property
        /// </summary>
        public bool IsApplyNeeded
        {
            get
            {
                // Enabled only while the selected rate differs from the rate last read from or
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
        public PollRate()
        {
            InitializeComponent();
            Reset();
        }

        #endregion

        #region Member Functions
        /// <summary>
        /// Applies localization strings to the poll rate page.
        /// </summary>
        public void ApplyLocalizationStrings()
        {
            this.w_description.Text = Pr0fileEditorForms.Localize.PollRateDescription;
            this.w_reset.Content = Pr0fileEditorForms.Localize.Reset.ToUpper ();
            this.w_apply.Content = Pr0fileEditorForms.Localize.Apply.ToUpper();
        }

        /// <summary>
        /// Reset the page to the 1000 Hz poll rate.
        /// </summary>
        public void Reset()
        {
            // Only selects 1000 on screen; the device is written on Apply.
            w_1000Radio.IsChecked = true;
        }

        /// <summary>
        /// Apply changes to the device.
        /// </summary>
        public void Apply ()
        {
            // Writing and reading must use the same byte order. With the high byte first, 1000
            // (0x03E8) goes out as 0x16, 0x03, 0xE8.
            byte[] bTemp = GeneralHelpers.ToBigEndianByteArray(m_pollRateSetting);
            Settings.SendDataToDevice(m_device, new byte[]
            {
                HID_POLL_RATE_REPORT,
                bTemp[0],
                bTemp[1],
            });

            m_savedPollRate = m_pollRateSetting;
            UpdateApplyStatus();

        }

        /// <summary>
        /// Read the values from the device and update the
        /// radio buttons with the current poll rate
        /// </summary>
        private void UpdatePageWithDeviceSettings()
        {
            if (m_device != null)
            {
                // The feature report length must be at least 3 so the rate fits in bytes 1 and 2.
                byte[] data = new byte[m_device.Capabilities.FeatureReportByteLength];
                System.Array.Clear(data, 0, data.Length);
                data[0] = HID_POLL_RATE_REPORT;                         // Report ID
                if (m_device.GetFeature (ref data) == HID_SUCCESS)
                {
                    m_pollRateSetting = GeneralHelpers.ToUShort (data, 1, false);
                    // Saved is set before the UI changes, so the Checked handler sees no
                    // difference. The status is refreshed after it too, since an already checked
                    // radio, or a rate with no radio, raises no Checked event.
                    m_savedPollRate = m_pollRateSetting;
                    SetUiPollRate (m_savedPollRate);
                    UpdateApplyStatus();
                }
            }
        }

        /// <summary>
        /// Set the UI to reflect the current device value
        /// </summary>
        /// <param name="pollRate"></param>
        private void SetUiPollRate (ushort pollRate)
        {
            // The first radio whose numeric Tag equals the rate is checked. A rate with no
            // matching Tag, such as 800, leaves the previous radio checked.
            foreach(UIElement element in w_radioButtons.Children)
            {
                RadioButton button = element as RadioButton;
                if (button == null)
                    continue;

                ushort rate;
                if (true == ushort.TryParse (button.Tag as string, out rate))
                {
                    if (rate == pollRate)
                    {
                        button.IsChecked = true;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Set the apply button to enable or disabled.
        /// </summary>
        private void UpdateApplyStatus()
        {
            if (w_apply == null)
                return;

            if (m_savedPollRate == m_pollRateSetting)
            {
                w_apply.IsEnabled = false;
            }
            else
            {
                w_apply.IsEnabled = true;
            }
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
            Reset();
        }

        /// <summary>
        /// Event fired when the apply button is pressed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Event_Apply_Click(object sender, RoutedEventArgs e)
        {
            Apply ();

            //Ensures that the eeprom gets saved when using conditions/settings profiles
            Settings.SendSaveToDevice(m_device);
        }

        /// <summary>
        /// Event fired when the a poll rate button is checked
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Event_PollRadio_Checked(object sender, RoutedEventArgs e)
        {
            RadioButton button = sender as RadioButton;
            if (button == null)
                return;

            ushort rate;
            
            // A Tag that does not parse leaves the current setting unchanged.
            if (true == ushort.TryParse (button.Tag as string, out rate))
            {
                m_pollRateSetting = rate;
            }
            UpdateApplyStatus();
        }

        #endregion
    }
}
