// Stand-in for the host's branded tab view, written from the plug-in's calls.
using System;
using System.Windows;
using System.Windows.Controls;
using Saitek.Interfaces;
using Saitek.ProfileControl;

namespace Saitek.Branding.Mainstream
{
    /// <summary>
    /// The pages of the view.
    /// </summary>
    public enum Pages
    {
        ProgrammingPage,
        SettingsPage,
        SupportPage,
        UpdatePage
    }

    /// <summary>
    /// The view that the host shows: one tab a page.
    /// </summary>
    public partial class Mainstream : TabControl, IApplicationView
    {
        public static readonly DependencyProperty FirmwareVersionStringProperty =
            DependencyProperty.Register("FirmwareVersionString", typeof(string), typeof(Mainstream));

        public event EventHandler ViewInitialized;
        public event EventHandler ViewUninitialized;

        public Mainstream()
        {
            InitializeComponent();
            Instance = this;
        }

        /// <summary>
        /// The view made last.
        /// </summary>
        public static Mainstream Instance { get; private set; }

        /// <summary>
        /// Shown under the tabs.
        /// </summary>
        public string FirmwareVersionString
        {
            get { return (string)GetValue(FirmwareVersionStringProperty); }
            set { SetValue(FirmwareVersionStringProperty, value); }
        }

        public TabItem AddPage(Pages page)
        {
            TabItem tabItem = new TabItem();
            tabItem.Tag = page;
            Items.Add(tabItem);
            return tabItem;
        }

        /// <summary>
        /// Numbers the buttons' command sections in the order given.
        /// </summary>
        public void SetupCommandSection(CommandSection[] sections)
        {
            for (int index = 0; index < sections.Length; ++index)
            {
                sections[index].ToolTip = "Button " + (index + 1);
            }
        }

        #region Event Handlers

        private void Event_Loaded(object sender, RoutedEventArgs e)
        {
            if (ViewInitialized != null)
                ViewInitialized(this, EventArgs.Empty);
        }

        private void Event_Unloaded(object sender, RoutedEventArgs e)
        {
            if (ViewUninitialized != null)
                ViewUninitialized(this, EventArgs.Empty);
        }

        #endregion
    }
}
