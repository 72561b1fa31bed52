/*
 * A reusable WPF control that exposes four numbered slots, each with a text value, a Prism
 * DelegateCommand and a Visibility, all as dependency properties that a parent view can bind. The
 * static Register calls run once for the type, and each CLR property only forwards to GetValue or
 * SetValue on the matching DependencyProperty. The constructor loads the XAML layout only when the
 * control is not hosted in a designer.
 */
using Prism.Commands;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex
{
    /// <summary>
    /// DeviceCtrl.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class DeviceCtrl : UserControl
    {
        /// <summary>
        /// Content1 Property.
        /// </summary>
        public static readonly DependencyProperty Content1Property =
            DependencyProperty.Register("Content1", typeof(string), 
                typeof(DeviceCtrl), new PropertyMetadata(""));

        /// <summary>
        /// Data bindings and styles write to Content1Property directly, not through this wrapper,
        /// so logic added to the setter would not run for bound values. The registered default is
        /// the empty string rather than null, so an unbound slot reads as "".
        /// </summary>
        public string Content1
        {
            get { return (string)GetValue(Content1Property); }
            set { SetValue(Content1Property, value); }
        }

        /// <summary>
        /// DeviceCtrlContent2 Property.
        /// </summary>
        public static readonly DependencyProperty Content2Property =
            DependencyProperty.Register("Content2", typeof(string), 
                typeof(DeviceCtrl), new PropertyMetadata(""));

        /// <summary>
        /// Content2 through Content4 follow the same pattern as Content1 and differ only in name,
        /// so a new slot needs both its own Register field and its own wrapper.
        /// </summary>
        public string Content2
        {
            get { return (string)GetValue(Content2Property); }
            set { SetValue(Content2Property, value); }
        }

        /// <summary>
        /// DeviceCtrlContent3 Property.
        /// </summary>
        public static readonly DependencyProperty Content3Property =
            DependencyProperty.Register("Content3", typeof(string), 
                typeof(DeviceCtrl), new PropertyMetadata(""));

        public string Content3
        {
            get { return (string)GetValue(Content3Property); }
            set { SetValue(Content3Property, value); }
        }

        /// <summary>
        /// DeviceCtrlContent4 Property.
        /// </summary>
        public static readonly DependencyProperty Content4Property =
            DependencyProperty.Register("Content4", typeof(string), typeof(DeviceCtrl), new PropertyMetadata(""));

        public string Content4
        {
            get { return (string)GetValue(Content4Property);}
            set { SetValue(Content4Property, value);}
        }

        /// <summary>
        /// The default is null, so until the owner assigns a command this slot has nothing to
        /// execute. The property is typed as Prism's DelegateCommand, so the property system
        /// rejects any other ICommand implementation with an exception instead of storing it.
        /// </summary>
        public static readonly DependencyProperty CtrlCommand1Property =
            DependencyProperty.Register("CtrlCommand1",
                typeof(DelegateCommand), 
                typeof(DeviceCtrl), new PropertyMetadata(null));

        public DelegateCommand CtrlCommand1
        {
            // A direct cast is safe here because Register restricts stored values to
            // DelegateCommand or null.
            get { return (DelegateCommand)GetValue(CtrlCommand1Property); }
            set { SetValue(CtrlCommand1Property, value); }
        }

        public static readonly DependencyProperty CtrlCommand2Property =
            DependencyProperty.Register("CtrlCommand2",
                typeof(DelegateCommand),
                typeof(DeviceCtrl), new PropertyMetadata(null));

        public DelegateCommand CtrlCommand2
        {
            get { return (DelegateCommand)GetValue(CtrlCommand2Property); }
            set { SetValue(CtrlCommand2Property, value); }
        }

        public static readonly DependencyProperty CtrlCommand3Property =
            DependencyProperty.Register("CtrlCommand3",
                typeof(DelegateCommand),
                typeof(DeviceCtrl), new PropertyMetadata(null));

        public DelegateCommand CtrlCommand3
        {
            get { return (DelegateCommand)GetValue(CtrlCommand3Property); }
            set { SetValue(CtrlCommand3Property, value); }
        }

        /// <summary>
        /// CtrlCommand4 is registered the same way as the other three commands, so each command
        /// slot is independent and may be null while others are set.
        /// </summary>
        public static readonly DependencyProperty CtrlCommand4Property =
            DependencyProperty.Register("CtrlCommand4",
                typeof(DelegateCommand),
                typeof(DeviceCtrl), new PropertyMetadata(null));

        public DelegateCommand CtrlCommand4
        {
            get { return (DelegateCommand)GetValue(CtrlCommand4Property); }
            set { SetValue(CtrlCommand4Property, value); }
        }

        /// <summary>
        /// DeviceState Content Visibility
        /// </summary>
        public static readonly DependencyProperty Visibility1Property =
            DependencyProperty.Register("Visibility1", typeof(Visibility), typeof(DeviceCtrl), new PropertyMetadata(Visibility.Visible));

        /// <summary>
        /// Each Visibility slot defaults to Visible, so every slot shows unless the owner hides it.
        /// Collapsed removes the slot from layout, while Hidden keeps its space reserved.
        /// </summary>
        public Visibility Visibility1
        {
            get { return (Visibility)GetValue(Visibility1Property);}
            set { SetValue(Visibility1Property, value);}
        }

        /// <summary>
        /// DeviceState Content Visibility
        /// </summary>
        public static readonly DependencyProperty Visibility2Property =
            DependencyProperty.Register("Visibility2", typeof(Visibility), typeof(DeviceCtrl), new PropertyMetadata(Visibility.Visible));

        public Visibility Visibility2
        {
            get { return (Visibility)GetValue(Visibility2Property);}
            set { SetValue(Visibility2Property, value);}
        }

        public static readonly DependencyProperty Visibility3Property =
            DependencyProperty.Register("Visibility3", typeof(Visibility), typeof(DeviceCtrl), new PropertyMetadata(Visibility.Visible));

        public Visibility Visibility3
        {
            get { return (Visibility)GetValue(Visibility3Property);}
            set { SetValue(Visibility3Property, value);}
        }

        /// <summary>
        /// Visibility4 has the same default and type as the other three visibility slots.
        /// </summary>
        public static readonly DependencyProperty Visibility4Property =
            DependencyProperty.Register("Visibility4", typeof(Visibility), typeof(DeviceCtrl), new PropertyMetadata(Visibility.Visible));

        public Visibility Visibility4
        {
            get { return (Visibility)GetValue(Visibility4Property);}
            set { SetValue(Visibility4Property, value);}
        }

        public DeviceCtrl()
        {
            // In a designer the constructor returns before InitializeComponent, so the design
            // surface shows an empty control. The dependency properties are still usable because
            // they are registered statically, not here.
            if (DesignerProperties.GetIsInDesignMode(this))
                return;

            // Loads the XAML layout for the control; any bindings it declares to the properties
            // above only take effect after this call.
            InitializeComponent();
        }
    }
}
