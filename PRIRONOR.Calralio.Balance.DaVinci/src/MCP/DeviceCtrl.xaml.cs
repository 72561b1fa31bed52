using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Prism.Commands;

namespace PRIRONOR.Calralio.Balance.DaVinci.MCP
{
    /// <summary>
    /// Interaction logic for DeviceCtrl.xaml
    /// </summary>
    public partial class DeviceCtrl
    {
        /// <summary>
        /// <see cref="Content1"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty Content1Property =
            DependencyProperty.Register(nameof(Content1), typeof(string), typeof(DeviceCtrl),
                new PropertyMetadata(""));

        /// <summary>
        /// <see cref="Content2"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty Content2Property =
            DependencyProperty.Register(nameof(Content2), typeof(string), typeof(DeviceCtrl),
                new PropertyMetadata(""));

        /// <summary>
        /// <see cref="Content3"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty Content3Property =
            DependencyProperty.Register(nameof(Content3), typeof(string), typeof(DeviceCtrl),
                new PropertyMetadata(""));

        /// <summary>
        /// <see cref="Content4"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty Content4Property =
            DependencyProperty.Register(nameof(Content4), typeof(string), typeof(DeviceCtrl),
                new PropertyMetadata(""));

        /// <summary>
        /// <see cref="CtrlCommand1"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty CtrlCommand1Property =
            DependencyProperty.Register(nameof(CtrlCommand1), typeof(DelegateCommand), typeof(DeviceCtrl),
                new PropertyMetadata(null));

        /// <summary>
        /// <see cref="CtrlCommand2"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty CtrlCommand2Property =
            DependencyProperty.Register(nameof(CtrlCommand2), typeof(DelegateCommand), typeof(DeviceCtrl),
                new PropertyMetadata(null));

        /// <summary>
        /// <see cref="CtrlCommand3"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty CtrlCommand3Property =
            DependencyProperty.Register(nameof(CtrlCommand3), typeof(DelegateCommand), typeof(DeviceCtrl),
                new PropertyMetadata(null));

        /// <summary>
        /// <see cref="CtrlCommand4"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty CtrlCommand4Property =
            DependencyProperty.Register(nameof(CtrlCommand4), typeof(DelegateCommand), typeof(DeviceCtrl),
                new PropertyMetadata(null));

        /// <summary>
        /// <see cref="Visibility1"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty Visibility1Property =
            DependencyProperty.Register(nameof(Visibility1), typeof(Visibility), typeof(DeviceCtrl),
                new PropertyMetadata(Visibility.Visible));

        /// <summary>
        /// <see cref="Visibility2"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty Visibility2Property =
            DependencyProperty.Register(nameof(Visibility2), typeof(Visibility), typeof(DeviceCtrl),
                new PropertyMetadata(Visibility.Visible));

        /// <summary>
        /// <see cref="Visibility3"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty Visibility3Property =
            DependencyProperty.Register(nameof(Visibility3), typeof(Visibility), typeof(DeviceCtrl),
                new PropertyMetadata(Visibility.Visible));

        /// <summary>
        /// <see cref="Visibility4"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty Visibility4Property =
            DependencyProperty.Register(nameof(Visibility4), typeof(Visibility), typeof(DeviceCtrl),
                new PropertyMetadata(Visibility.Visible));

        /// <summary>
        /// Content of the first button.
        /// </summary>
        public string Content1
        {
            // Each Content property defaults to an empty string, so an unbound button shows no
            // text rather than null.
            get => (string)GetValue(Content1Property);
            set => SetValue(Content1Property, value);
        }

        /// <summary>
        /// Content of the second button.
        /// </summary>
        public string Content2
        {
            get => (string)GetValue(Content2Property);
            set => SetValue(Content2Property, value);
        }

        /// <summary>
        /// Content of the third button.
        /// </summary>
        public string Content3
        {
            get => (string)GetValue(Content3Property);
            set => SetValue(Content3Property, value);
        }

        /// <summary>
        /// Content of the fourth button.
        /// </summary>
        public string Content4
        {
            get => (string)GetValue(Content4Property);
            set => SetValue(Content4Property, value);
        }

        /// <summary>
        /// Ctrl command for the first button.
        /// </summary>
        public DelegateCommand CtrlCommand1
        {
            // Each command defaults to null, which leaves its button with no action until a
            // DelegateCommand is bound.
            get => (DelegateCommand)GetValue(CtrlCommand1Property);
            set => SetValue(CtrlCommand1Property, value);
        }

        /// <summary>
        /// Ctrl command for the second button.
        /// </summary>
        public DelegateCommand CtrlCommand2
        {
            get => (DelegateCommand)GetValue(CtrlCommand2Property);
            set => SetValue(CtrlCommand2Property, value);
        }

        /// <summary>
        /// Ctrl command for the third button.
        /// </summary>
        public DelegateCommand CtrlCommand3
        {
            get => (DelegateCommand)GetValue(CtrlCommand3Property);
            set => SetValue(CtrlCommand3Property, value);
        }

        /// <summary>
        /// Ctrl command for the fourth button.
        /// </summary>
        public DelegateCommand CtrlCommand4
        {
            get => (DelegateCommand)GetValue(CtrlCommand4Property);
            set => SetValue(CtrlCommand4Property, value);
        }

        /// <summary>
        /// Visibility of the first button.
        /// </summary>
        public Visibility Visibility1
        {
            // Each Visibility property defaults to Visible, so all four buttons appear unless a
            // binding hides them.
            get => (Visibility)GetValue(Visibility1Property);
            set => SetValue(Visibility1Property, value);
        }

        /// <summary>
        /// Visibility of the second button.
        /// </summary>
        public Visibility Visibility2
        {
            get => (Visibility)GetValue(Visibility2Property);
            set => SetValue(Visibility2Property, value);
        }

        /// <summary>
        /// Visibility of the third button.
        /// </summary>
        public Visibility Visibility3
        {
            get => (Visibility)GetValue(Visibility3Property);
            set => SetValue(Visibility3Property, value);
        }

        /// <summary>
        /// Visibility of the fourth button.
        /// </summary>
        public Visibility Visibility4
        {
            get => (Visibility)GetValue(Visibility4Property);
            set => SetValue(Visibility4Property, value);
        }

        /// <summary>
        /// Default constructor.
        /// </summary>
        public DeviceCtrl()
        {
            // this is to make designer work
            if (DesignerProperties.GetIsInDesignMode(this)) return;
            // InitializeComponent is skipped in design mode, so the designer shows no XAML content
            // for this control.
            InitializeComponent();
        }
    }
}
