/*
 * A settings page for a single lift-off height byte, shown as a slider where each whole step is
 * 0.3 mm. The slider handler floors the slider value into m_liftOffHeightSetting and refreshes the
 * title, the mouse image offset and the Apply state. Assigning Device reads feature report 0xFE
 * and loads byte 1 into the slider and the saved value. Apply sends the current byte in the same
 * report and records it as saved. Apply stays enabled only while the current byte differs from
 * m_savedLiftOffHeight.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Pr0fileEditorForms;
using Saitek.Branding.Mainstream;
using Saitek.Devices;

namespace RATTE
{
	public partial class LiftHeight : UserControl, ISetting
	{
		#region Constants

		// Constants Tweaked to fit UI
		private const byte FEATURE_ID_LIFT_HEIGHT = 0xFE;
		/// <summary>
		/// Default slider position in steps; Reset moves the slider here, which shows 5 * 0.3 = 1.5
		/// mm.
		/// </summary>
		private const double DEFAULT_VALUE = 5.0;
		private const double STEP_VALUE = 0.3;
		#endregion

		#region Member Variables

		/// <summary>
		/// Current slider position in whole steps, set by the slider handler and by a device read.
		/// </summary>
		private byte m_liftOffHeightSetting = 0;
		private byte m_savedLiftOffHeight = (byte)DEFAULT_VALUE;
		private Saitek.Devices.HidDevice m_device;

		#endregion

		#region Constructors

		public LiftHeight()
		{
			InitializeComponent();
			w_apply.IsEnabled = false;
			// Hooked before Reset, so moving the slider to the default passes through the handler
			// and sets m_liftOffHeightSetting.
			w_heightSlider.Slider.ValueChanged += new RoutedPropertyChangedEventHandler<double>(Event_Slider_ValueChanged);
			Reset();
		}

		#endregion

		#region Properties

		public bool IsApplyNeeded
		{
			get { return w_apply.IsEnabled; }
		}

		public HidDevice Device
		{
			set
			{
				m_device = value;
				if (m_device == null)
				{
					IsEnabled = false;
				}
				else
				{
					IsEnabled = true;
					UpdatePageWithDeviceSettings();
					// Needed after the read, because the slider change inside it updates the Apply
					// state before m_savedLiftOffHeight is replaced.
					UpdateApplyStatus();
				}
			}
		}

		#endregion

		#region Public Functions

		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();
			UpdateUi();
		}

		public void ApplyLocalizationStrings()
		{
			// The step sizes are passed as literal text, separate from STEP_VALUE.
			w_description.Text = string.Format(Localize.LiftOffHeightDescription, "0.3", "0.6", "0.6");

			w_reset.Content = Localize.Reset.ToUpper();
			w_apply.Content = Localize.Apply.ToUpper();
		}

		public void Reset()
		{
			w_heightSlider.Value = DEFAULT_VALUE;
		}

		public void Apply()
		{
			Settings.SendDataToDevice(
				m_device,
				new byte[] { FEATURE_ID_LIFT_HEIGHT, m_liftOffHeightSetting });

			m_savedLiftOffHeight = m_liftOffHeightSetting;

			UpdateApplyStatus();
		}

		#endregion

		#region Sendind/Receiving Reports From Device (features)

		private void UpdatePageWithDeviceSettings()
		{
			if (m_device != null)
			{
				byte[] data = new byte[m_device.Capabilities.FeatureReportByteLength];
				Array.Clear(data, 0, data.Length);
				data[0] = FEATURE_ID_LIFT_HEIGHT;
				if (m_device.GetFeature(ref data) == (int)HidResult.HidSuccess)
				{
					m_liftOffHeightSetting = data[1];
					w_heightSlider.Value = m_liftOffHeightSetting;
					m_savedLiftOffHeight = m_liftOffHeightSetting;
				}
			}
		}

		#endregion

		#region UI

		private void UpdateUi()
		{
			UpdateApplyStatus();
			// The title uses the floored step count, so a value of 5.7 shows 5 * 0.3 = 1.5 mm. The
			// image is raised by the raw slider value times 0.6, so a value of 5 gives a bottom
			// margin of 3.
			double value = Math.Floor(w_heightSlider.Value) * STEP_VALUE;
			w_heightSlider.Title = string.Format("{0,2} mm", value);
			w_mouseImage.Margin = new Thickness(0, 0, 0, w_heightSlider.Slider.Value * STEP_VALUE * 2);
		}

		private void UpdateApplyStatus()
		{
			if (w_apply == null) return;

			if (m_savedLiftOffHeight == m_liftOffHeightSetting)
				w_apply.IsEnabled = false;
			else
				w_apply.IsEnabled = true;
		}

		#endregion

		#region UI Events

		private void Event_Reset_Click(object sender, RoutedEventArgs e)
		{
			Reset();
		}

		private void Event_Apply_Click(object sender, RoutedEventArgs e)
		{
			Apply();
			Settings.SendSaveToDevice(m_device);
		}

		private void Event_Slider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
		{
			m_liftOffHeightSetting = (byte)Math.Floor(w_heightSlider.Slider.Value);
			UpdateUi();
		}

		#endregion

	}
}
