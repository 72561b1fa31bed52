#region Using Directives

using System;
using System.Windows;
using System.Windows.Controls;
using PRIRONOR.Calralio.Style.Controls;

#endregion

namespace PRIRONOR.Calralio.Balance.DropLet.Adjustment.Sensitivity.ExternalUserSensitivity
{
    public class ExternalUserSensitivityAdjustmentActivityView : ActivityView, System.Windows.Markup.IComponentConnector
    {
        internal TextBox ReferenceWeight;
        internal TextBlock ReferenceWeightUnit;
        internal TextBox InputReferenceWeightConventional;
        internal TextBlock ReferenceWeightConventionalUnit;
        private bool _contentLoaded;

        #region Construction

        public ExternalUserSensitivityAdjustmentActivityView()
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
            Uri resourceLocater =
                new Uri(
                    "/PRIRONOR.Calralio.Balance.DropLet;component/adjustment/sensitivity/externalusersensitivity/externalusersensitivityadjustmentactivityview.xaml",
                    System.UriKind.Relative);
            System.Windows.Application.LoadComponent(this, resourceLocater);
        }

        [System.Diagnostics.DebuggerNonUserCode()]
        [System.CodeDom.Compiler.GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target)
        {
            switch (connectionId)
            {
                case 1:
                    ReferenceWeight = (TextBox)(target);
                    return;
                case 2:
                    ReferenceWeightUnit = (TextBlock)(target);
                    return;
                case 3:
                    InputReferenceWeightConventional = (TextBox)(target);
                    return;
                case 4:
                    ReferenceWeightConventionalUnit = (TextBlock)(target);
                    return;
            }
            _contentLoaded = true;
        }

        #endregion
    }
}
