/*
 * Defines a reusable control with four parallel slots. Each slot has a text (Content1–4, default
 * empty), a DelegateCommand (CtrlCommand1–4, default null) and a Visibility (Visibility1–4,
 * default Visible), all registered as dependency properties so a parent can bind them. Slot n's
 * text, command and visibility share the number n, and nothing links one slot to another. The
 * class only stores these values and performs no work of its own.
 */
using Prism.Commands;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace PRIRONOR.Calralio.Balance.DaVinci.Quantos
{
    /// <summary>
    /// Interaction logic for DeviceCtrl.xaml
    /// </summary>
    public partial class DeviceCtrl : UserControl
    {
        /// <summary>
        /// In the designer the constructor returns before InitializeComponent, so the design
        /// surface shows an empty control instead of loading its XAML.
        /// </summary>
        public DeviceCtrl()
        {
            if (DesignerProperties.GetIsInDesignMode(this)) { return; }

            InitializeComponent();
        }

        /// <summary>
        /// Registered under the name "Content1", which must match the CLR property name for
        /// bindings and XAML to resolve it. The empty-string default means an unbound slot shows no
        /// text.
        /// </summary>
        public static readonly DependencyProperty Content1Property = DependencyProperty.Register("Content1", typeof(String), typeof(DeviceCtrl), new PropertyMetadata(""));

        public String Content1
        {
            // The wrappers only forward to GetValue and SetValue. Bindings set the dependency
            // property directly and bypass these accessors, so logic added here would not run for
            // bound values.
            get { return (string)GetValue(Content1Property); }
            set { SetValue(Content1Property, value); }
        }

        public static readonly DependencyProperty Content2Property = DependencyProperty.Register("Content2", typeof(String), typeof(DeviceCtrl), new PropertyMetadata(""));

        public String Content2
        {
            get { return (string)GetValue(Content2Property); }
            set { SetValue(Content2Property, value); }
        }

        public static readonly DependencyProperty Content3Property = DependencyProperty.Register("Content3", typeof(String), typeof(DeviceCtrl), new PropertyMetadata(""));

        public String Content3
        {
            get { return (string)GetValue(Content3Property); }
            set { SetValue(Content3Property, value); }
        }

        public static readonly DependencyProperty Content4Property = DependencyProperty.Register("Content4", typeof(String), typeof(DeviceCtrl), new PropertyMetadata(""));

        public String Content4
        {
            get { return (string)GetValue(Content4Property); }
            set { SetValue(Content4Property, value); }
        }

        /// <summary>
        /// Defaults to null, leaving the slot without a command until one is bound. The type is
        /// Prism's DelegateCommand, so a plain ICommand cannot be assigned.
        /// </summary>
        public static readonly DependencyProperty CtrlCommand1Property = DependencyProperty.Register("CtrlCommand1", typeof(DelegateCommand), typeof(DeviceCtrl), new PropertyMetadata(null));

        public DelegateCommand CtrlCommand1
        {
            get { return (DelegateCommand)GetValue(CtrlCommand1Property); }
            set { SetValue(CtrlCommand1Property, value); }
        }
   
        public static readonly DependencyProperty CtrlCommand2Property = DependencyProperty.Register("CtrlCommand2", typeof(DelegateCommand), typeof(DeviceCtrl), new PropertyMetadata(null));

        public DelegateCommand CtrlCommand2
        {
            get { return (DelegateCommand)GetValue(CtrlCommand2Property); }
            set { SetValue(CtrlCommand2Property, value); }
        }

        public static readonly DependencyProperty CtrlCommand3Property = DependencyProperty.Register("CtrlCommand3", typeof(DelegateCommand), typeof(DeviceCtrl), new PropertyMetadata(null));

        public DelegateCommand CtrlCommand3
        {
            get { return (DelegateCommand)GetValue(CtrlCommand3Property); }
            set { SetValue(CtrlCommand3Property, value); }
        }

        public static readonly DependencyProperty CtrlCommand4Property = DependencyProperty.Register("CtrlCommand4", typeof(DelegateCommand), typeof(DeviceCtrl), new PropertyMetadata(null));

        public DelegateCommand CtrlCommand4
        {
            get { return (DelegateCommand)GetValue(CtrlCommand4Property); }
            set { SetValue(CtrlCommand4Property, value); }
        }

        /// <summary>
        /// Visible by default, so every slot appears unless a parent collapses or hides it.
        /// </summary>
        public static readonly DependencyProperty Visibility1Property = DependencyProperty.Register("Visibility1", typeof(Visibility), typeof(DeviceCtrl), new PropertyMetadata(Visibility.Visible));

        public Visibility Visibility1
        {
            get { return (Visibility)GetValue(Visibility1Property); }
            set { SetValue(Visibility1Property, value); }
        }

        public static readonly DependencyProperty Visibility2Property = DependencyProperty.Register("Visibility2", typeof(Visibility), typeof(DeviceCtrl), new PropertyMetadata(Visibility.Visible));

        public Visibility Visibility2
        {
            get { return (Visibility)GetValue(Visibility2Property); }
            set { SetValue(Visibility2Property, value); }
        }

        public static readonly DependencyProperty Visibility3Property = DependencyProperty.Register("Visibility3", typeof(Visibility), typeof(DeviceCtrl), new PropertyMetadata(Visibility.Visible));

        public Visibility Visibility3
        {
            get { return (Visibility)GetValue(Visibility3Property); }
            set { SetValue(Visibility3Property, value); }
        }

        /// <summary>
        /// Fourth and last slot. Adding another slot means registering a matching Content,
        /// CtrlCommand and Visibility trio in the same way.
        /// </summary>
        public static readonly DependencyProperty Visibility4Property = DependencyProperty.Register("Visibility4", typeof(Visibility), typeof(DeviceCtrl), new PropertyMetadata(Visibility.Visible));

        public Visibility Visibility4
        {
            get { return (Visibility)GetValue(Visibility4Property); }
            set { SetValue(Visibility4Property, value); }
        }
    }
}
