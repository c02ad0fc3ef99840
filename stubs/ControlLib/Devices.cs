// Stand-in for the mouse and the host's device classes, written from the plug-in's calls. No
// hardware is opened: every link name has one memory of feature reports that all handles opened
// on that link name share.
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Saitek.Devices
{
    /// <summary>
    /// Results of the feature report calls.
    /// </summary>
    public enum HidResult
    {
        HidSuccess = 0,
        HidReportNotSet = 1
    }

    /// <summary>
    /// A device interface, named by its link name.
    /// </summary>
    public class Device
    {
        private static readonly Regex IdPattern = new Regex("vid_([0-9a-f]{4})&pid_([0-9a-f]{4})", RegexOptions.IgnoreCase);

        /// <summary>
        /// Reads the vendor and product ids from a link name that carries vid_XXXX&amp;pid_XXXX,
        /// as a HID path does; other link names give 0 for both.
        /// </summary>
        public Device(string linkName)
        {
            LinkName = linkName;
            Match match = IdPattern.Match(linkName);
            if (match.Success)
            {
                Vid = Convert.ToUInt16(match.Groups[1].Value, 16);
                Pid = Convert.ToUInt16(match.Groups[2].Value, 16);
            }
        }

        public string LinkName { get; private set; }

        public ushort Vid { get; private set; }

        public ushort Pid { get; private set; }

        /// <summary>
        /// The stand-in holds no handle, so there is nothing to release.
        /// </summary>
        public void Close()
        {
        }
    }

    /// <summary>
    /// The capabilities of a HID interface.
    /// </summary>
    public class HidCapabilities
    {
        public int FeatureReportByteLength
        {
            get { return 21; }
        }
    }

    /// <summary>
    /// A HID interface whose feature reports live in the mouse's memory.
    /// </summary>
    public class HidDevice : Device
    {
        /// <summary>
        /// The HID device interface class.
        /// </summary>
        public static readonly Guid InterfaceGuid = new Guid("4d1e55b2-f16f-11cf-88cb-001111000030");

        private const byte DPI_REPORT = 18;
        private const int DPI_RECORD_SIZE = 5;

        internal readonly DeviceMemory m_memory;

        public HidDevice(string linkName) : base(linkName)
        {
            Capabilities = new HidCapabilities();
            m_memory = DeviceMemory.Of(linkName);
        }

        public HidCapabilities Capabilities { get; private set; }

        /// <summary>
        /// Fills data from the stored report whose id is data[0]; fails for a report never set.
        /// </summary>
        public int GetFeature(ref byte[] data)
        {
            byte[] report;
            if (!m_memory.Reports.TryGetValue(data[0], out report))
                return (int)HidResult.HidReportNotSet;

            Array.Copy(report, data, Math.Min(report.Length, data.Length));
            return (int)HidResult.HidSuccess;
        }

        /// <summary>
        /// Stores the report under its id, data[0]. Report 18 holds four DPI records after the id:
        /// a record that is all 0xFF leaves the stored one as it was.
        /// </summary>
        public int SetFeature(byte[] data)
        {
            if (data[0] != DPI_REPORT)
            {
                m_memory.Reports[data[0]] = (byte[])data.Clone();
                return (int)HidResult.HidSuccess;
            }

            byte[] stored;
            if (!m_memory.Reports.TryGetValue(DPI_REPORT, out stored))
            {
                stored = new byte[data.Length];
                stored[0] = DPI_REPORT;
                m_memory.Reports[DPI_REPORT] = stored;
            }

            for (int start = 1; start + DPI_RECORD_SIZE <= Math.Min(data.Length, stored.Length); start += DPI_RECORD_SIZE)
            {
                if (Array.FindIndex(data, start, DPI_RECORD_SIZE, value => value != 0xFF) >= 0)
                    Array.Copy(data, start, stored, start, DPI_RECORD_SIZE);
            }
            return (int)HidResult.HidSuccess;
        }
    }

    /// <summary>
    /// The mouse's own interface.
    /// </summary>
    public class SaitekDevice : HidDevice
    {
        private static readonly Regex RevisionPattern = new Regex("rev_([0-9a-f]{4})", RegexOptions.IgnoreCase);

        public SaitekDevice(string linkName) : base(linkName)
        {
        }

        /// <summary>
        /// The firmware revision, which the stand-in mouse carries in its link name as
        /// rev_XXXX; 0 when the link name has none.
        /// </summary>
        public ushort GetRevFromDeviceMemory()
        {
            Match match = RevisionPattern.Match(LinkName);
            return match.Success ? Convert.ToUInt16(match.Groups[1].Value, 16) : (ushort)0;
        }
    }

    /// <summary>
    /// The mouse with its precision aim values.
    /// </summary>
    public class DpiDevice : SaitekDevice
    {
        public DpiDevice(string linkName) : base(linkName)
        {
        }

        public int PrecisionX
        {
            get { return m_memory.PrecisionX; }
            set { m_memory.PrecisionX = value; }
        }

        public int PrecisionY
        {
            get { return m_memory.PrecisionY; }
            set { m_memory.PrecisionY = value; }
        }
    }

    /// <summary>
    /// The mouse's programming interface.
    /// </summary>
    public class TorontoDevice : Device
    {
        public TorontoDevice(string linkName) : base(linkName)
        {
        }

        /// <summary>
        /// The stand-in's driver is this library, so its version is the driver version.
        /// </summary>
        public static VersionInfo GetDriverVersion(string linkName)
        {
            return new VersionInfo(typeof(TorontoDevice).Assembly.GetName().Version);
        }
    }

    /// <summary>
    /// A driver version.
    /// </summary>
    public class VersionInfo
    {
        private readonly Version m_version;

        public VersionInfo(Version version)
        {
            m_version = version;
        }

        /// <summary>
        /// The version as major.minor.build.revision.
        /// </summary>
        public override string ToString()
        {
            return m_version.ToString(4);
        }
    }

    /// <summary>
    /// The devices present with one interface class.
    /// </summary>
    public class DeviceList
    {
        private static readonly List<string> PresentLinkNames = new List<string>();

        private readonly Guid m_interfaceGuid;

        public DeviceList(Guid interfaceGuid)
        {
            m_interfaceGuid = interfaceGuid;
            Devices = new List<Device>();
        }

        public List<Device> Devices { get; private set; }

        /// <summary>
        /// Every stand-in device is a HID interface.
        /// </summary>
        public void EnumerateExistingDevices()
        {
            Devices.Clear();
            if (m_interfaceGuid != HidDevice.InterfaceGuid)
                return;

            foreach (string linkName in PresentLinkNames)
            {
                Devices.Add(new Device(linkName));
            }
        }

        /// <summary>
        /// Records a link name arriving or leaving.
        /// </summary>
        internal static void SetPresent(string linkName, bool present)
        {
            PresentLinkNames.RemoveAll(name => string.Equals(name, linkName, StringComparison.OrdinalIgnoreCase));
            if (present)
                PresentLinkNames.Add(linkName);
        }
    }

    /// <summary>
    /// The memory of the mouse on one link name.
    /// </summary>
    internal class DeviceMemory
    {
        private static readonly Dictionary<string, DeviceMemory> Memories = new Dictionary<string, DeviceMemory>(StringComparer.OrdinalIgnoreCase);

        public readonly Dictionary<byte, byte[]> Reports = new Dictionary<byte, byte[]>();
        public int PrecisionX;
        public int PrecisionY;

        public static DeviceMemory Of(string linkName)
        {
            DeviceMemory memory;
            if (!Memories.TryGetValue(linkName, out memory))
            {
                memory = new DeviceMemory();
                Memories[linkName] = memory;
            }
            return memory;
        }
    }
}
