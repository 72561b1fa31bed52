#region Using Directives

using System;
using System.Windows;
using System.Windows.Controls;

#endregion

namespace PRIRONOR.Calralio.Balance.DropLet.Inspection
{
    public class SerialNumberActivityView : UserControl, System.Windows.Markup.IComponentConnector
    {
        private bool _contentLoaded;

        #region Construction

        public SerialNumberActivityView()
        {
            InitializeComponent();
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent()
        {
            if (_contentLoaded)
            {
                return;
            }
            _contentLoaded = true;
            Uri resourceLocater = new Uri("/PRIRONOR.Calralio.Balance.DropLet;component/inspection/serialnumberactivityview.xaml", System.UriKind.Relative);
            System.Windows.Application.LoadComponent(this, resourceLocater);
        }

        [System.Diagnostics.DebuggerNonUserCode()]
        [System.CodeDom.Compiler.GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target)
        {
            _contentLoaded = true;
        }

        #endregion
    }
}
