/*
 * A settings page for one precision value that is written to both axes of a DpiDevice. Assigning
 * null, or a device that is not a DpiDevice, disables the page; otherwise the page loads
 * PrecisionX into the control and the saved value. Apply writes the control's value to PrecisionX
 * and PrecisionY and records it as saved. Apply stays enabled only while the control differs from
 * that saved value.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Pr0fileEditorForms;
using Saitek.Branding.Mainstream;
using Saitek.Devices;

namespace RATTE
{
	public partial class PrecisionAim : UserControl, ISetting
	{
		#region Constants
		private const int DEFAULT_VALUE = 50;
		#endregion

		#region Member Variables

		private DpiDevice m_device;
		private int m_savedValue = DEFAULT_VALUE;

		#endregion

		#region Constructors

		public PrecisionAim()
		{
			InitializeComponent();
			w_apply.IsEnabled = false;
			// Changes from the control, including the one Reset makes, reach UpdateApplyStatus
			// through this handler.
			w_precisionAim.ValueChanged += new EventHandler(Event_PrecisionAim_ValueChanged);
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
				// The as-cast yields null for any HidDevice that is not a DpiDevice, which then
				// takes the same path as having no device.
				m_device = value as DpiDevice;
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
			w_description.Text = Localize.PrecisionAimDescription;

			w_reset.Content = Localize.Reset.ToUpper();
			w_apply.Content = Localize.Apply.ToUpper();
		}

		public void Reset()
		{
			w_precisionAim.Value = DEFAULT_VALUE;
		}

		public void Apply()
		{
			if (m_device != null)
			{
				m_device.PrecisionX = (int)w_precisionAim.Value;
				m_device.PrecisionY = (int)w_precisionAim.Value;

				// The saved value is read back from PrecisionX after the write, rather than taken
				// from the control.
				m_savedValue = m_device.PrecisionX;
			}

			UpdateApplyStatus();
		}

		#endregion

		#region Private Functions

		private void UpdatePageWithDeviceSettings()
		{
			if (m_device != null)
			{
				// Only the X value is loaded; Apply writes the same value to X and Y.
				w_precisionAim.Value = (uint)m_device.PrecisionX;
				m_savedValue = m_device.PrecisionX;
			}

			UpdateApplyStatus();
		}

		private void UpdateApplyStatus()
		{
			if (w_precisionAim == null)
				return;

			if ((int)w_precisionAim.Value == m_savedValue)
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
		}

		private void Event_PrecisionAim_ValueChanged(object sender, EventArgs e)
		{
			UpdateApplyStatus();
		}

		#endregion

	}
}
