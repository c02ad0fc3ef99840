/*
 * A settings page with one checkbox whose state is read from and written to the device as a
 * two-byte feature report with ID 5. Assigning Device enables the page and loads the current
 * setting into both the checkbox and m_savedSetting. Apply writes the checkbox state and records
 * it as saved. Apply stays enabled only while the checkbox differs from m_savedSetting, and each
 * checkbox change relabels it and recomputes that state. The Apply button also calls
 * SendSaveToDevice after the write.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Pr0fileEditorForms;
using Saitek.Devices;

namespace RATTE
{
	public partial class DpiButtons : UserControl, ISetting
	{
		#region Member Variables

		/// <summary>
		/// Last value read from or written to the device, compared with the checkbox to decide
		/// whether Apply is needed. It starts true, matching the checked state that Reset sets.
		/// </summary>
		private bool m_savedSetting = true;
		private HidDevice m_device;

		#endregion

		#region Constructors

		public DpiButtons()
		{
			InitializeComponent();
			w_apply.IsEnabled = false;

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
				}
			}
		}

		#endregion

		#region Public Functions

		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();
			UpdateApplyStatus();
		}

		public void ApplyLocalizationStrings()
		{
			w_reset.Content = Localize.Reset.ToUpper();
			w_apply.Content = Localize.Apply.ToUpper();

			w_title.Content = Localize.DpiSwitch.ToUpper();
			w_description.Text = Localize.DpiButtonsDescription;
			UpdateDpiCycleText(w_dpiCycle);
		}

		public void Reset()
		{
			w_dpiCycle.IsChecked = true;
		}

		public void Apply()
		{
			m_savedSetting = (bool)w_dpiCycle.IsChecked;
			// The byte is inverted: checked sends 0 and unchecked sends 1, matching the read in
			// UpdatePageWithDeviceSettings where 0 means checked.
			Settings.SendDataToDevice(
				m_device,
				new byte[] { 5, (byte)(m_savedSetting ? 0 : 1) });
			UpdateApplyStatus();
		}

		#endregion

		#region Private Functions

		private void UpdateApplyStatus()
		{
			// The check-changed handler and OnApplyTemplate both reach this method, and the method
			// does nothing while either element is still null.
			if (w_dpiCycle == null)
				return;
			if (w_apply == null)
				return;

			if ((bool)w_dpiCycle.IsChecked == m_savedSetting)
				w_apply.IsEnabled = false;
			else
				w_apply.IsEnabled = true;
		}

		private void UpdatePageWithDeviceSettings()
		{
			if (m_device != null)
			{
				byte[] data = new byte[m_device.Capabilities.FeatureReportByteLength];
				Array.Clear(data, 0, data.Length);
				data[0] = 5;
				// On a failed read the checkbox and saved value keep their current state, but the
				// Apply state is still recomputed below.
				if (m_device.GetFeature(ref data) == (int)HidResult.HidSuccess)
				{
					m_savedSetting = (data[1] == 0);
					w_dpiCycle.IsChecked = m_savedSetting;
				}
			}

			UpdateApplyStatus();
		}

		private void UpdateDpiCycleText(CheckBox checkBox)
		{
			if (checkBox == null)
				return;

			if ((bool)checkBox.IsChecked)
				checkBox.Content = Localize.On.ToUpper();
			else
				checkBox.Content = Localize.Off.ToUpper();
		}

		private void Event_DpiCycle_CheckChanged(object sender, RoutedEventArgs e)
		{
			UpdateDpiCycleText(sender as CheckBox);
			UpdateApplyStatus();
		}

		private void Event_Reset_Click(object sender, RoutedEventArgs e)
		{
			Reset();
		}

		private void Event_Apply_Click(object sender, RoutedEventArgs e)
		{
			Apply();
			Settings.SendSaveToDevice(m_device);
		}

		#endregion
	}
}
