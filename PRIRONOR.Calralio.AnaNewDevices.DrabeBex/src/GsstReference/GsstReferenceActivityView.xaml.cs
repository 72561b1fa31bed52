using PRIRONOR.Calralio.Style.Controls;
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Markup;

namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.GsstReference
{
    /// <summary>
    /// Interaction logic for GsstReferenceActivityView.xaml
    /// </summary>
    public partial class GsstReferenceActivityView : PRIRONOR.Calralio.Style.Controls.ActivityView, IComponentConnector
    {
        private bool _contentLoaded;

        public GsstReferenceActivityView()
        {
            this.InitializeComponent();
        }

        [DebuggerNonUserCode]
        [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent()
        {
            if (this._contentLoaded)
            {
                return;
            }
            this._contentLoaded = true;
            Uri resourceLocater = new Uri("/PRIRONOR.Calralio.AnaNewDevices.DrabeBex;component/gsstreference/gsstreferenceactivityview.xaml", UriKind.Relative);
            System.Windows.Application.LoadComponent(this, resourceLocater);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        [DebuggerNonUserCode]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target)
        {
            this._contentLoaded = true;
        }
        
    }
}
