// Stand-in for the host's plumbing: the interfaces a plug-in implements, the event arguments,
// the host's events, its device seeds and its folders, written from the plug-in's calls.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using Saitek.CustomArgs;
using Saitek.Devices;
using Saitek.Events;
using Saitek.Helpers;

namespace Saitek.Interfaces
{
    /// <summary>
    /// A plug-in's controller, which the host makes.
    /// </summary>
    public interface IProfileDevice
    {
        void InstallSeed();

        ReadOnlyCollection<IProfileView> Views();

        ReadOnlyCollection<IProfileView> Views(string skinId);

        IApplicationView ApplicationView(string skinId);
    }

    /// <summary>
    /// Marks a controller that installs a device seed.
    /// </summary>
    public interface IControllerDllContainsSeed
    {
    }

    /// <summary>
    /// One view of a profile.
    /// </summary>
    public interface IProfileView
    {
    }

    /// <summary>
    /// The top level view that the host shows.
    /// </summary>
    public interface IApplicationView
    {
    }
}

namespace Saitek.CustomArgs
{
    /// <summary>
    /// Arguments of an event that carries none.
    /// </summary>
    public class NoArgs
    {
    }

    /// <summary>
    /// Arguments of the device changed event.
    /// </summary>
    public class DeviceChangedArgs
    {
    }
}

namespace Saitek.Events
{
    public delegate void Handler<T>(T args);

    /// <summary>
    /// One host event and its handlers.
    /// </summary>
    public class ProfileEvent<T>
    {
        private readonly List<Handler<T>> m_handlers = new List<Handler<T>>();

        public void Register(Handler<T> handler)
        {
            m_handlers.Add(handler);
        }

        /// <summary>
        /// Removes a handler equal to this one by Delegate.Equals: the same target and method.
        /// </summary>
        public void Unregister(Handler<T> handler)
        {
            m_handlers.Remove(handler);
        }

        public void Raise(T args)
        {
            foreach (Handler<T> handler in m_handlers.ToArray())
            {
                handler(args);
            }
        }
    }

    /// <summary>
    /// The host's events.
    /// </summary>
    public class ProfileEventList
    {
        public ProfileEventList()
        {
            LanguageChanged = new ProfileEvent<NoArgs>();
            DeviceChanged = new ProfileEvent<DeviceChangedArgs>();
        }

        public ProfileEvent<NoArgs> LanguageChanged { get; private set; }

        public ProfileEvent<DeviceChangedArgs> DeviceChanged { get; private set; }
    }

    public class ProfileEvents
    {
        private static readonly ProfileEvents TheInstance = new ProfileEvents();

        private ProfileEvents()
        {
            Events = new ProfileEventList();
        }

        public static ProfileEvents EventsInstance
        {
            get { return TheInstance; }
        }

        public ProfileEventList Events { get; private set; }
    }
}

namespace Saitek.DeviceSeeds
{
    /// <summary>
    /// The seeds that plug-ins install, each the vendor and product id of a device they serve,
    /// high byte first, and the seeded device plugged in.
    /// </summary>
    public class Seeds
    {
        private static readonly Seeds TheInstance = new Seeds();

        private readonly List<byte[]> m_seeds = new List<byte[]>();

        public static Seeds Instance
        {
            get { return TheInstance; }
        }

        public bool CurSeedPluggedIn
        {
            get { return PluggedInSeed != null; }
        }

        public Device PluggedInSeed { get; private set; }

        public void AddSeed(byte[] seed)
        {
            m_seeds.Add(seed);
        }

        /// <summary>
        /// The host's part: a device with this link name arrived or left. It is added to or
        /// removed from the present devices; when its ids match a seed, it becomes or stops being
        /// the plugged in seed and DeviceChanged is raised.
        /// </summary>
        public void ReportDevice(string linkName, bool arrived)
        {
            DeviceList.SetPresent(linkName, arrived);

            Device device = new Device(linkName);
            if (!m_seeds.Exists(seed => GeneralHelpers.ToUShort(seed, 0, false) == device.Vid && GeneralHelpers.ToUShort(seed, 2, false) == device.Pid))
                return;

            if (arrived)
                PluggedInSeed = device;
            else if (PluggedInSeed != null && string.Equals(PluggedInSeed.LinkName, linkName, StringComparison.OrdinalIgnoreCase))
                PluggedInSeed = null;

            ProfileEvents.EventsInstance.Events.DeviceChanged.Raise(new DeviceChangedArgs());
        }
    }
}

namespace Saitek.Plugin
{
    /// <summary>
    /// The host's folders.
    /// </summary>
    public static class Folders
    {
        /// <summary>
        /// The host's profile root, under the user's application data.
        /// </summary>
        public static readonly string GalraZoRoot = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "GalraZo");
    }
}
