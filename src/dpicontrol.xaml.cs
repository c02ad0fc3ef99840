/*
 * Edits four DPI levels, each an X value, a Y value and a linked flag, and keeps the device's
 * active DPI mode in step with the embedded w_dpiControl. Levels travel in feature report 18, as
 * four 5-byte records after the report ID, and the values on the wire are the UI values divided by
 * w_dpiControl.DpiStep. Assigning Device loads the levels into m_savedDpiValues and the control,
 * reads the current mode, and starts a background thread that polls the mode every 200 ms through
 * the threading helper. Mode changes made in the UI are written at once through report 4, while
 * level changes wait for Apply, which stays enabled while any level differs from the saved copy.
 * Initialize hooks the control's events and Uninitialize unhooks them.
 */
using System;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using Pr0fileEditorForms;
using Saitek.Branding.Mainstream;
using Saitek.Devices;
using Saitek.Helpers;

namespace RATTE
{
	public partial class DpiControl : UserControl, ISetting
	{
		/// <summary>
		/// Values that Reset writes into modes 1 to 4, in order; none of them are linked.
		/// </summary>
		private static readonly DpiValues[] DefaultDpiValues =
		{
			new DpiValues(800,  800,  false), 
			new DpiValues(1600, 1600, false),
			new DpiValues(3200, 3200, false), 
			new DpiValues(8200, 8200, false),
		};

		#region Constants

		private const int DPI_MONITOR_SLEEP_TIME = 200;
		private const int DPI_RECORD_SIZE = 5;

		#endregion

		#region Member Variables

		/// <summary>
		/// Last levels read from or sent to the device, one per mode at index mode-1, and the
		/// baseline for the Apply button.
		/// </summary>
		private DpiValues[] m_savedDpiValues = new DpiValues[4];
		private Saitek.Helpers.Threading m_threadHelper = new Saitek.Helpers.Threading();

		/// <summary>
		/// True while a monitor thread is meant to run; StartDpiModeMonitor checks it so that it
		/// does not start a second thread.
		/// </summary>
		private bool m_runDpiModeMonitor = false;
		private Saitek.Devices.HidDevice m_device;
		private Thread m_dpiModeMonitor;

		#endregion

		#region Constructors

		public DpiControl()
		{
			InitializeComponent();
			w_apply.IsEnabled = false;
		}

		#endregion

		#region Properties

		public bool IsApplyNeeded
		{
			get { return w_apply.IsEnabled; }
		}

		/// <summary>
		/// Setting this to true stops polling of the device mode, and setting it to false restarts
		/// polling when a device is present.
		/// </summary>
		public bool DpiButtonsLocked
		{
			set
			{
				if (value)
					StopDpiModeMonitor();
				else
					StartDpiModeMonitor();
			}
		}

		public Saitek.Devices.HidDevice Device
		{
			set
			{
				m_device = value;
				if (m_device == null)
				{
					IsEnabled = false;
					StopDpiModeMonitor();
				}
				else
				{
					IsEnabled = true;
					SetupDataAcquisition();

					UpdateUiWithDpiLevelsFromDevice();
					UpdateUiWithDpiModeFromDevice();
				}
			}
		}

		/// <summary>
		/// Reads or writes feature report 4 directly, with the mode in byte 1. The getter returns 0
		/// when there is no device or the read fails, so the UI then shows mode 0.
		/// </summary>
		private byte DeviceDpiMode
		{
			get
			{
				if (m_device == null)
					return 0;

				byte[] data = new byte[] { 4, 0 };
				if (m_device.GetFeature(ref data) != (int)HidResult.HidSuccess)
					return 0;

				return data[1];
			}
			set
			{
				if (m_device == null)
					return;

				byte[] data = new byte[] { 4, value };
				m_device.SetFeature(data);
			}
		}

		#endregion

		#region Public Functions

		public void ApplyLocalizationStrings()
		{
			w_reset.Content = Localize.Reset.ToUpper();
			w_apply.Content = Localize.Apply.ToUpper();

			w_description.Text = Localize.DpiControlDescription;

			w_dpiControl.ApplyLocalizationStrings();
		}

		public void Initialize()
		{
			// Uninitialize removes these handlers by creating new delegates, which works because
			// delegates over the same target and method compare equal.
			w_dpiControl.DpiChanged += new EventHandler<DpiEventArgs>(Event_DpiChanged);
			w_dpiControl.DpiModeChanged += new EventHandler(Event_DpiControl_DpiModeChanged);
		}

		public void Uninitialize()
		{
			w_dpiControl.DpiChanged -= new EventHandler<DpiEventArgs>(Event_DpiChanged);
			w_dpiControl.DpiModeChanged -= new EventHandler(Event_DpiControl_DpiModeChanged);
		}

		public void Apply()
		{
			if (m_device != null)
			{
				// Mode numbers are 1-based. Each mode is sent as its own report and then copied
				// into m_savedDpiValues at index-1.
				for (uint index = 1; index <= w_dpiControl.DpiModes; ++index)
				{
					DpiValues values = w_dpiControl.GetDpiValue(index);
					SendDpiToDevice(index, values);

					m_savedDpiValues[index - 1] = new DpiValues(
						values.XAxis,
						values.YAxis,
						values.Linked);
				}
			}
			UpdateApplyStatus();
		}

		public void Reset()
		{
			for (int index = 0; index < DefaultDpiValues.Length; ++index)
			{
				// Default entry i goes to mode i+1.
				w_dpiControl.SetDpiValue(DefaultDpiValues[index], (uint)(index + 1));
			}
			UpdateApplyStatus();
		}

		#endregion

		#region Private Methods

		private void UpdateUiWithDpiModeFromDevice()
		{
			w_dpiControl.DpiMode = DeviceDpiMode;
		}

		private void UpdateUiWithDpiLevelsFromDevice()
		{
			if (m_device == null)
				return;

			// The saved array is filled in place, and the control is updated only if all four
			// records parse.
			if (GetDpiFromDevice(ref m_savedDpiValues))
			{
				for (uint index = 1; index <= w_dpiControl.DpiModes; ++index)
					w_dpiControl.SetDpiValue(m_savedDpiValues[index - 1], index);
			}

			UpdateApplyStatus();
		}

		private bool GetDpiFromDevice(ref DpiValues[] values)
		{
			bool parsedSuccessful = false;
			byte[] data = new byte[m_device.Capabilities.FeatureReportByteLength];
			data[0] = 18;
			if (m_device.GetFeature(ref data) == (int)HidResult.HidSuccess)
			{
				// Records start at offsets 1, 6, 11 and 16. Each parse runs only if the one before
				// it succeeded, so the result is true only when all four succeed.
				if ((parsedSuccessful = ParseBytesToDpiValues(data, out values[0], 1)))
				{
					if ((parsedSuccessful = ParseBytesToDpiValues(data, out values[1], 1 + DPI_RECORD_SIZE)))
					{
						if ((parsedSuccessful = ParseBytesToDpiValues(data, out values[2], 1 + DPI_RECORD_SIZE * 2)))
						{
							parsedSuccessful = ParseBytesToDpiValues(data, out values[3], 1 + DPI_RECORD_SIZE * 3);
						}
					}
				}
			}
			return parsedSuccessful;
		}

		/// <summary>
		/// A record holds X in bytes index and index+1, Y in index+2 and index+3, and the linked
		/// flag in bit 0 of index+4. Both axes are then multiplied by DpiStep. Any exception, such
		/// as an index past the end of the buffer, returns false.
		/// </summary>
		private bool ParseBytesToDpiValues(byte[] data, out DpiValues values, int index)
		{
			bool successful = false;
			values = new DpiValues();
			try
			{
				values.XAxis = GeneralHelpers.ToUShort(data, index, false);
				values.YAxis = GeneralHelpers.ToUShort(data, index + 2, false);
				values.Linked = ((data[index + 4] & 0x01) > 0);

				values.XAxis *= w_dpiControl.DpiStep;
				values.YAxis *= w_dpiControl.DpiStep;

				successful = true;
			}
			catch (Exception)
			{ }
			return successful;
		}

		private bool ParseDpiValuesToBytes(ref byte[] data, DpiValues values, int index)
		{
			bool successful = false;
			try
			{
				// Integer division by DpiStep truncates, so a value that is not a multiple of the
				// step reads back lower. Both axes are written big-endian, followed by the linked
				// flag as 1 or 0.
				ushort deviceX = (ushort)(values.XAxis / w_dpiControl.DpiStep);
				ushort deviceY = (ushort)(values.YAxis / w_dpiControl.DpiStep);
				byte[] dataX = GeneralHelpers.ToBigEndianByteArray(deviceX);
				byte[] dataY = GeneralHelpers.ToBigEndianByteArray(deviceY);

				data[index++] = dataX[0];
				data[index++] = dataX[1];
				data[index++] = dataY[0];
				data[index++] = dataY[1];
				data[index++] = (byte)(values.Linked ? 1 : 0);

				successful = true;
			}
			catch (Exception)
			{ }
			return successful;
		}

		private void SendDpiToDevice(uint mode, DpiValues values)
		{
			byte[] data = new byte[m_device.Capabilities.FeatureReportByteLength];
			// Record offset for a 1-based mode: mode 3 gives 1 + 2*5 = 11, which covers bytes 11
			// to 15.
			int index = 1 + (int)(mode - 1) * DPI_RECORD_SIZE;

			// Every byte outside the report ID and this mode's record is left at 0xFF.
			for (int i = 0; i < data.Length; ++i)
			{
				data[i] = 0xFF;
			}

			data[0] = 18;
			ParseDpiValuesToBytes(ref data, values, index);

			Settings.SendDataToDevice(m_device, data);
		}

		private void UpdateApplyStatus()
		{
			bool applyEnabled = false;

			// Since this can get called from the DPI monitor thread before the
			// form we need to check for null member variables
			if (w_dpiControl == null)
				return;
			if (w_apply == null)
				return;

			for (uint index = 1; index <= w_dpiControl.DpiModes; ++index)
			{
				// Apply is enabled as soon as any mode differs from its saved entry in X, Y or the
				// linked flag.
				if (w_dpiControl.GetDpiValue(index).XAxis != m_savedDpiValues[index - 1].XAxis ||
					w_dpiControl.GetDpiValue(index).YAxis != m_savedDpiValues[index - 1].YAxis ||
					w_dpiControl.GetDpiValue(index).Linked != m_savedDpiValues[index - 1].Linked)
				{
					applyEnabled = true;
					break;
				}
			}

			if (applyEnabled)
				w_apply.IsEnabled = true;
			else
				w_apply.IsEnabled = false;
		}

		private void SetupDataAcquisition()
		{
			if (m_device != null)
				StartDpiModeMonitor();
			else
				StopDpiModeMonitor();
		}

		private void StartDpiModeMonitor()
		{
			// Does nothing if a monitor is already flagged as running or if there is no device.
			if (m_runDpiModeMonitor)
				return;
			if (m_device == null)
				return;

			m_runDpiModeMonitor = true;
			m_dpiModeMonitor = new Thread(Thread_DpiModeMonitor);
			m_dpiModeMonitor.Start();
		}

		private void StopDpiModeMonitor()
		{
			if (m_runDpiModeMonitor == false)
				return;

			m_runDpiModeMonitor = false;
			// The thread is not joined. Clearing the reference makes the loop's identity check
			// fail, so the thread ends after its current sleep.
			m_dpiModeMonitor = null;
		}

		private void Thread_DpiModeMonitor()
		{
			Thread.CurrentThread.IsBackground = true;
			// The loop runs at least once. After the flag is cleared, or a newer thread has taken
			// its place, the thread ends once its current sleep finishes.
			do
			{
				// Reading the mode and updating w_dpiControl are handed to the threading helper
				// because this loop runs on its own thread.
				m_threadHelper.MakeThreadSafe(new Saitek.Helpers.Threading.ThreadSafeDelegateNoArgs(UpdateUiWithDpiModeFromDevice));

				Thread.Sleep(DPI_MONITOR_SLEEP_TIME);
			} while (m_runDpiModeMonitor && m_dpiModeMonitor == Thread.CurrentThread);
		}

		#endregion

		#region UI Events

		private void Event_DpiChanged(object sender, DpiEventArgs e)
		{
			UpdateApplyStatus();
		}

		private void Event_DpiControl_DpiModeChanged(object sender, EventArgs e)
		{
			// A mode picked in the UI is written to the device right away, without Apply or a save
			// request.
			DeviceDpiMode = (byte)w_dpiControl.DpiMode;
		}

		private void Event_Reset_Click(object sender, RoutedEventArgs e)
		{
			Reset();
		}

		private void Event_Apply_Click(object sender, RoutedEventArgs e)
		{
			// Apply runs first, so all levels are sent and recorded before SendSaveToDevice is
			// called.
			Apply();
			Settings.SendSaveToDevice(m_device);
		}

		#endregion
	}
}
