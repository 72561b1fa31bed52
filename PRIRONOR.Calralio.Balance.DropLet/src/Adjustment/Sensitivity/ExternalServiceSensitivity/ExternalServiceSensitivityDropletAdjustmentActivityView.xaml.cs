#region Using Directives

using System;
using System.Windows;
using System.Windows.Controls;
using PRIRONOR.Calralio.Style.Controls;

#endregion

namespace PRIRONOR.Calralio.Balance.DropLet.Adjustment.Sensitivity.ExternalServiceSensitivity
{
  public class ExternalServiceSensitivityDropletAdjustmentActivityView : ActivityView, System.Windows.Markup.IComponentConnector
  {
    internal TextBox ReferenceWeight;
    internal TextBlock ReferenceWeightUnit;
    internal TextBox InputReferenceWeightConventional;
    internal TextBlock ReferenceWeightConventionalUnit;
    private bool _contentLoaded;

    #region Construction

    public ExternalServiceSensitivityDropletAdjustmentActivityView()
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
      Uri resourceLocater = new Uri("/PRIRONOR.Calralio.Balance.DropLet;component/adjustment/sensitivity/externalservicesensitivity/externalservicesensitivitydropletadjustmentactivityview.xaml", System.UriKind.Relative);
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
          this.ReferenceWeight = ((System.Windows.Controls.TextBox)(target));
          return;
        case 2:
          this.ReferenceWeightUnit = ((System.Windows.Controls.TextBlock)(target));
          return;
        case 3:
          this.InputReferenceWeightConventional = ((System.Windows.Controls.TextBox)(target));
          return;
        case 4:
          this.ReferenceWeightConventionalUnit = ((System.Windows.Controls.TextBlock)(target));
          return;
      }
      this._contentLoaded = true;
    }
    #endregion
  }
}
