/*
 * A view type that adds nothing to the external ABA repeatability base view.
 */
using System.Windows;
using PRIRONOR.Calralio.Style;

namespace PRIRONOR.Calralio.Balance.BaseClasses.Repeatability.ABA.External.Window
{
    public class WindowExternalRepeatabilityAbaBaseTestActivityView : ExternalRepeatabilityAbaBaseTestActivityView
    {
    }
}
