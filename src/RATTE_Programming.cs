/*
 * Hosts the device's button command sections on the programming page and forwards its Apply and
 * Reset buttons to the parent Programming object. The owner sets Device, ProgrammingParent and
 * BrandingParent, then calls Initialize, which gathers the sections, hands them to BrandingParent
 * for setup and initializes each one; Uninitialize undoes each section in turn. Apply is enabled
 * only while a device is present, and the device reference is not otherwise used here.
 */
using System;
using System.Security.Permissions;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

using Pr0fileEditorForms;

using Saitek;
using Saitek.Branding.Mainstream;
using Saitek.CustomArgs;
using Saitek.Devices;
using Saitek.DeviceSeeds;
using Saitek.Events;
using Saitek.Helpers;
using Saitek.Interfaces;
using Saitek.Plugin;
using Saitek.ProfileControl;

using Saitek.WPF_ControlLib;

namespace RATTE
{
    public partial class RATTE_Programming : UserControl
    {
        #region Private Member Variables

        private DpiDevice m_device;
        /// <summary>
        /// Starts empty, so Uninitialize called before Initialize loops over nothing.
        /// </summary>
        private CommandSection [] m_sectionList = new CommandSection [0];
        private Programming m_programmingParent;

        #endregion

        #region non-Inherited Control Functions

        /// <summary>
        /// Default contructor
        /// </summary>
        public RATTE_Programming()
        {
            InitializeComponent();
        }

        #endregion

        #region Public Member Variables

        public DpiDevice Device {
            set
            {
                m_device = value;
                // Null disables Apply and any device enables it, whether or not the profile has
                // changed.
                UpdateApplyStatus ();
            }
        }

        public Programming ProgrammingParent
        {
            set
            {
                m_programmingParent = value;
            }
        }

        public Mainstream BrandingParent { get; set; }

        #endregion

        #region Member Functions

        public void Initialize ()
        {
            // These nine sections are all that SetupCommandSection and both loops act on, so a
            // section left out gets no branding setup, initialization or uninitialization.
            m_sectionList = new CommandSection[]
                                {
                                    w_scrollForward,
                                    w_scrollClick,
                                    w_scrollBack,
                                    w_dpiUp,
                                    w_dpiDown,
                                    w_precisionAim,
                                    w_forward,
                                    w_back,
                                    w_rightClick
                                };

            ApplyLocalizationStrings ();

            UpdateApplyStatus();

            // BrandingParent must be set before Initialize, as it is used here without a null
            // check; sections get their branding setup before their own Initialize runs.
            BrandingParent.SetupCommandSection (m_sectionList);

            foreach(CommandSection section in m_sectionList)
            {
                section.Initialize ();
            }
        }

        public void Uninitialize ()
        {
            foreach(CommandSection section in m_sectionList)
            {
                section.Uninitialize ();
            }
        }

        public void ApplyLocalizationStrings()
        {
            w_apply.Content = Pr0fileEditorForms.Localize.Apply.ToUpper();
            w_reset.Content = Pr0fileEditorForms.Localize.Reset.ToUpper();
        }

        private void UpdateApplyStatus()
        {
            if (m_device == null)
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

        private void Event_Apply_Click(object sender, RoutedEventArgs e)
        {
            // With no parent set, the button does nothing.
            if (m_programmingParent == null)
                return;

            m_programmingParent.Apply();
        }

        private void Event_Reset_Click(object sender, RoutedEventArgs e)
        {
            if (m_programmingParent == null)
                return;

            m_programmingParent.Reset();
        }

        #endregion
    }
}
