// Stand-in for the host's string table, written from the plug-in's reads: one English string a
// name. The host would load them from its language files.
namespace Pr0fileEditorForms
{
    /// <summary>
    /// The strings of the user interface.
    /// </summary>
    public static class Localize
    {
        public static readonly string AngleSnap = "Angle snap";
        public static readonly string AngleSnapDescription = "Angle snap straightens the lines that the mouse draws.";
        public static readonly string Apply = "Apply";
        public static readonly string ApplyYourSettings = "Apply your settings?";
        public static readonly string ContactUs = "Contact us";
        public static readonly string DownloadDriversAndSoftware = "Download drivers and software";
        public static readonly string DownloadProfiles = "Download profiles";
        public static readonly string DpiButtonsDescription = "Turns the DPI switch on the mouse on or off.";
        public static readonly string DpiControlDescription = "Sets the X and Y DPI of each DPI mode.";
        public static readonly string DpiSwitch = "DPI switch";
        public static readonly string FirmwareVersion = "Firmware version";
        public static readonly string Knowledgebase = "Knowledgebase";
        public static readonly string LiftOffHeight = "Lift-off height";
        public static readonly string LiftOffHeightDescription = "Sets the height at which the mouse stops tracking when it is lifted, {0} mm a step ({1} mm, {2} mm).";
        public static readonly string MouseResponseDpi = "Mouse response (DPI)";
        public static readonly string Off = "Off";
        public static readonly string On = "On";
        public static readonly string PollRate = "Poll rate";
        public static readonly string PollRateDescription = "Sets how often the computer reads the mouse.";
        public static readonly string PrecisionAim = "Precision aim";
        public static readonly string PrecisionAimDescription = "Sets the speed of the mouse while the precision aim button is held.";
        public static readonly string Programming = "Programming";
        public static readonly string QuickStartGuide = "Quick start guide";
        public static readonly string ReadProgrammingManual = "Read the programming manual";
        public static readonly string Reset = "Reset";
        public static readonly string ResetToDefaults = "Reset to defaults";
        public static readonly string Settings = "Settings";
        public static readonly string SubmitATicket = "Submit a ticket";
        public static readonly string Support = "Support";
        public static readonly string TutorialVideo = "Tutorial video";
        public static readonly string Update = "Update";
        public static readonly string WindowsMouseSettings = "Windows mouse settings";
    }
}
