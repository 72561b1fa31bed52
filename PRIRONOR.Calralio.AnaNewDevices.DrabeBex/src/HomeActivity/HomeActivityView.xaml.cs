using PRIRONOR.Calralio.Style.Controls;
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Markup;

namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.HomeActivity
{
    /// <summary>
    /// Interaction logic for HomeActivityView.xaml
    /// </summary>
    public partial class HomeActivityView : PRIRONOR.Calralio.Style.Controls.ActivityView, IComponentConnector
    {
        private bool _contentLoaded;

        public HomeActivityView()
        {
            this.InitializeComponent();
        }
        
        [DebuggerNonUserCode]
        [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent()
        {
            if (_contentLoaded)
                return;
            _contentLoaded = true;
            Uri resourceLocater = new Uri("/PRIRONOR.Calralio.AnaNewDevices.DrabeBex;component/homeactivity/homeactivityview.xaml", UriKind.Relative);
            System.Windows.Application.LoadComponent(this, resourceLocater);
        }
        
        [DebuggerNonUserCode]
        [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        void IComponentConnector.Connect(int connectionId, object target)
        {
            _contentLoaded = true;
        }
    }
}
