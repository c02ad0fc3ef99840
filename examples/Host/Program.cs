// Example host: does the host program's part for the plug-in and no more. It makes the
// controller, shows its view in a window and reports the stand-in mouse as plugged in.
using System;
using System.Windows;
using Saitek.DeviceSeeds;

namespace Host
{
    public static class Program
    {
        /// <summary>
        /// A HID link name of the stand-in mouse: vendor 0738, product 1725, firmware revision 0105.
        /// </summary>
        private const string MouseLinkName = @"\\?\hid#vid_0738&pid_1725&rev_0105#7&1a2b3c4d&0&0000#{4d1e55b2-f16f-11cf-88cb-001111000030}";

        [STAThread]
        public static void Main()
        {
            Application application = new Application();
            RATTE.Controller controller = new RATTE.Controller();
            controller.InstallSeed();

            Window window = new Window();
            window.Title = "Example host";
            window.Content = controller.ApplicationView(null);
            // The controller registers for DeviceChanged once its view has initialized.
            window.ContentRendered += delegate { Seeds.Instance.ReportDevice(MouseLinkName, true); };

            application.Run(window);
        }
    }
}
