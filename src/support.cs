/*
 * Support page that fills its buttons and labels with localized text and opens a fixed web page
 * for each button click.
 */
using System.Windows.Controls;

using Pr0fileEditorForms;
using Saitek.Internet;

namespace RATTE
{
    /// <summary>
    /// Interaction logic for Support.xaml
    /// </summary>
    public partial class Support : UserControl
    {
        /// <summary>
        /// Support
        /// </summary>
        public Support()
        {
            InitializeComponent();
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // Localized text is set once the template is applied.
            ApplyLocalizationStrings();
        }

        public void ApplyLocalizationStrings()
        {
            // Button captions are uppercased, matching the Settings page.
            w_contactUsButton.Content = Pr0fileEditorForms.Localize.ContactUs.ToUpper();
            w_driversAndSoftwareButton.Content = Pr0fileEditorForms.Localize.DownloadDriversAndSoftware.ToUpper();
            w_downloadCommandPacksButton.Content = Pr0fileEditorForms.Localize.DownloadProfiles.ToUpper();
            w_knowledgeBaseButton.Content = Pr0fileEditorForms.Localize.Knowledgebase.ToUpper();
            w_submitTicketButton.Content = Pr0fileEditorForms.Localize.SubmitATicket.ToUpper();
            // The three link labels keep the localized casing, unlike the uppercased buttons
            // above.
            w_videoLabel.Content = Pr0fileEditorForms.Localize.TutorialVideo;
            w_manualLabel.Content = Pr0fileEditorForms.Localize.ReadProgrammingManual;
            w_qsgLabel.Content = Pr0fileEditorForms.Localize.QuickStartGuide;
       }

        /// <summary>
        /// No-op; nothing on this page needs setup.
        /// </summary>
        public void Initialize()
        {
        }

        /// <summary>
        /// No-op; nothing on this page needs teardown.
        /// </summary>
        public void Uninitialize()
        {
        }

		#region Event Handlers
        private void Event_DownloadCommandPacksButton_Click(object sender, System.Windows.RoutedEventArgs e)
		{
			// Each handler passes a fixed page address and null to Url.Launch and does nothing
			// else, so any launch failure is left to Url.Launch.
			Url.Launch("http://www.peripherals.example/downloads/full/rat-te/profiles", null);
		}

		private void Event_KnowledgeBaseButton_Click(object sender, System.Windows.RoutedEventArgs e)
		{
            Url.Launch("http://www.peripherals.example/downloads/full/rat-te/knowledgebase", null);
		}

		private void Event_SubmitTicketButton_Click(object sender, System.Windows.RoutedEventArgs e)
		{
            Url.Launch("http://www.peripherals.example/downloads/full/rat-te/ticket", null);
		}

		private void Event_ContactUsButton_Click(object sender, System.Windows.RoutedEventArgs e)
		{
            Url.Launch("http://www.peripherals.example/downloads/full/rat-te/contact", null);
		}

		private void Event_DriversAndSoftwareButton_Click(object sender, System.Windows.RoutedEventArgs e)
		{
            Url.Launch("http://www.peripherals.example/downloads/full/rat-te/software", null);
		}

		private void Event_TutorialVideoButton_Click(object sender, System.Windows.RoutedEventArgs e)
		{
            Url.Launch("http://www.peripherals.example/downloads/full/rat-te/video", null);
		}


		private void Event_ProgrammingManualButton_Click(object sender, System.Windows.RoutedEventArgs e)
		{
            Url.Launch("http://www.peripherals.example/downloads/full/rat-te/progmanual", null);
		}

		private void Event_QuickStartGuideButton_Click(object sender, System.Windows.RoutedEventArgs e)
		{
            Url.Launch("http://www.peripherals.example/downloads/full/rat-te/qsg", null);
		}
        #endregion
    }
}
