// Stand-in for the host's branded controls and dialog, written from the plug-in's calls.
using System;
using System.Globalization;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using Saitek.CustomArgs;
using Saitek.Events;

namespace Saitek.Branding.Mainstream
{
    /// <summary>
    /// A modal message with OK and Cancel.
    /// </summary>
    public class MessageBox : Window
    {
        private readonly TextBlock w_text = new TextBlock();

        public event RoutedEventHandler OkClick;

        public MessageBox()
        {
            Button ok = new Button();
            ok.Content = "OK";
            ok.IsDefault = true;
            ok.Click += new RoutedEventHandler(Event_Ok_Click);
            Button cancel = new Button();
            cancel.Content = "Cancel";
            cancel.IsCancel = true;

            StackPanel buttons = new StackPanel();
            buttons.Orientation = Orientation.Horizontal;
            buttons.HorizontalAlignment = HorizontalAlignment.Right;
            buttons.Children.Add(ok);
            buttons.Children.Add(cancel);

            StackPanel panel = new StackPanel();
            panel.Margin = new Thickness(10);
            panel.Children.Add(w_text);
            panel.Children.Add(buttons);
            Content = panel;
            SizeToContent = SizeToContent.WidthAndHeight;
        }

        public string Text
        {
            get { return w_text.Text; }
            set { w_text.Text = value; }
        }

        private void Event_Ok_Click(object sender, RoutedEventArgs e)
        {
            if (OkClick != null)
                OkClick(this, e);
            DialogResult = true;
        }
    }

    /// <summary>
    /// The X and Y DPI of one mode and whether they are linked.
    /// </summary>
    public struct DpiValues
    {
        public DpiValues(uint x, uint y, bool linked) : this()
        {
            XAxis = x;
            YAxis = y;
            Linked = linked;
        }

        public uint XAxis { get; set; }

        public uint YAxis { get; set; }

        public bool Linked { get; set; }
    }

    public class DpiEventArgs : EventArgs
    {
    }

    /// <summary>
    /// The DPI modes: a mode picker, and X, Y and linked for the mode picked.
    /// </summary>
    public class DpiControl : UserControl
    {
        private readonly DpiValues[] m_values = new DpiValues[4];
        private uint m_dpiMode;
        private bool m_showingValues;

        private readonly ComboBox w_mode = new ComboBox();
        private readonly TextBox w_x = new TextBox();
        private readonly TextBox w_y = new TextBox();
        private readonly CheckBox w_linked = new CheckBox();

        /// <summary>
        /// Raised when the user changes a value.
        /// </summary>
        public event EventHandler<DpiEventArgs> DpiChanged;

        /// <summary>
        /// Raised when the user picks a mode.
        /// </summary>
        public event EventHandler DpiModeChanged;

        public DpiControl()
        {
            for (uint mode = 1; mode <= DpiModes; ++mode)
            {
                w_mode.Items.Add(mode);
            }
            w_x.MinWidth = 60;
            w_y.MinWidth = 60;
            w_linked.Content = "Linked";
            w_mode.SelectionChanged += new SelectionChangedEventHandler(Event_Mode_SelectionChanged);
            w_x.TextChanged += new TextChangedEventHandler(Event_Axis_TextChanged);
            w_y.TextChanged += new TextChangedEventHandler(Event_Axis_TextChanged);
            w_linked.Click += new RoutedEventHandler(Event_Linked_Click);

            StackPanel panel = new StackPanel();
            panel.Orientation = Orientation.Horizontal;
            panel.Children.Add(w_mode);
            panel.Children.Add(new Label { Content = "X" });
            panel.Children.Add(w_x);
            panel.Children.Add(new Label { Content = "Y" });
            panel.Children.Add(w_y);
            panel.Children.Add(w_linked);
            Content = panel;
            ShowMode();
        }

        public uint DpiModes
        {
            get { return 4; }
        }

        public uint DpiStep
        {
            get { return 100; }
        }

        /// <summary>
        /// The active mode, 1 to DpiModes; 0 when none is known.
        /// </summary>
        public uint DpiMode
        {
            get { return m_dpiMode; }
            set
            {
                if (value == m_dpiMode)
                    return;
                m_dpiMode = value;
                ShowMode();
            }
        }

        public DpiValues GetDpiValue(uint mode)
        {
            return m_values[mode - 1];
        }

        public void SetDpiValue(DpiValues values, uint mode)
        {
            m_values[mode - 1] = values;
            if (mode == m_dpiMode)
                ShowMode();
        }

        /// <summary>
        /// The stand-in's labels stay English.
        /// </summary>
        public void ApplyLocalizationStrings()
        {
        }

        private bool IsModeKnown
        {
            get { return m_dpiMode >= 1 && m_dpiMode <= DpiModes; }
        }

        private void ShowMode()
        {
            m_showingValues = true;
            DpiValues values = IsModeKnown ? m_values[m_dpiMode - 1] : new DpiValues();
            w_mode.SelectedIndex = (int)m_dpiMode - 1;
            w_x.Text = values.XAxis.ToString(CultureInfo.InvariantCulture);
            w_y.Text = values.YAxis.ToString(CultureInfo.InvariantCulture);
            w_linked.IsChecked = values.Linked;
            w_x.IsEnabled = w_y.IsEnabled = w_linked.IsEnabled = IsModeKnown;
            m_showingValues = false;
        }

        private void RaiseDpiChanged()
        {
            if (DpiChanged != null)
                DpiChanged(this, new DpiEventArgs());
        }

        #region Event Handlers

        private void Event_Mode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (m_showingValues)
                return;
            m_dpiMode = (uint)(w_mode.SelectedIndex + 1);
            ShowMode();
            if (DpiModeChanged != null)
                DpiModeChanged(this, EventArgs.Empty);
        }

        private void Event_Axis_TextChanged(object sender, TextChangedEventArgs e)
        {
            uint x;
            uint y;
            if (m_showingValues || !IsModeKnown
                || !uint.TryParse(w_x.Text, NumberStyles.None, CultureInfo.InvariantCulture, out x)
                || !uint.TryParse(w_y.Text, NumberStyles.None, CultureInfo.InvariantCulture, out y))
                return;
            m_values[m_dpiMode - 1].XAxis = x;
            m_values[m_dpiMode - 1].YAxis = y;
            RaiseDpiChanged();
        }

        private void Event_Linked_Click(object sender, RoutedEventArgs e)
        {
            m_values[m_dpiMode - 1].Linked = w_linked.IsChecked == true;
            RaiseDpiChanged();
        }

        #endregion
    }

    /// <summary>
    /// A slider with a title beside it.
    /// </summary>
    public class LabeledSlider : UserControl
    {
        private readonly TextBlock w_title = new TextBlock();

        public LabeledSlider()
        {
            Slider = new Slider();
            w_title.MinWidth = 60;
            DockPanel panel = new DockPanel();
            DockPanel.SetDock(w_title, Dock.Right);
            panel.Children.Add(w_title);
            panel.Children.Add(Slider);
            Content = panel;
        }

        public Slider Slider { get; private set; }

        public double Value
        {
            get { return Slider.Value; }
            set { Slider.Value = value; }
        }

        public string Title
        {
            get { return w_title.Text; }
            set { w_title.Text = value; }
        }
    }

    /// <summary>
    /// The precision aim value, a slider from 0 to 100.
    /// </summary>
    public class PrecisionAim : UserControl
    {
        private readonly Slider w_slider = new Slider();

        public event EventHandler ValueChanged;

        public PrecisionAim()
        {
            w_slider.Minimum = 0;
            w_slider.Maximum = 100;
            w_slider.IsSnapToTickEnabled = true;
            w_slider.TickFrequency = 1;
            w_slider.ValueChanged += new RoutedPropertyChangedEventHandler<double>(Event_Slider_ValueChanged);
            Content = w_slider;
        }

        public uint Value
        {
            get { return (uint)w_slider.Value; }
            set { w_slider.Value = value; }
        }

        private void Event_Slider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (ValueChanged != null)
                ValueChanged(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// The host's language picker: picking a culture sets the UI culture and raises
    /// LanguageChanged.
    /// </summary>
    public class LanguageSelection : ComboBox
    {
        public LanguageSelection()
        {
            ItemsSource = CultureInfo.GetCultures(CultureTypes.NeutralCultures);
            DisplayMemberPath = "NativeName";
        }

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            CultureInfo culture = SelectedItem as CultureInfo;
            if (culture == null)
                return;

            Thread.CurrentThread.CurrentUICulture = culture;
            ProfileEvents.EventsInstance.Events.LanguageChanged.Raise(new NoArgs());
        }
    }
}
