#region << Using >>

// ReSharper disable RedundantUsingDirective
using System.ComponentModel.DataAnnotations;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Properties;
using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.BaseClasses.Test.InputsTest;
using Path = System.IO.Path;

// ReSharper restore RedundantUsingDirective
#endregion

namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Test.InputsTest.InputsTestConductivity
{
    /// <summary>
    /// A view model for carrying out an inputs test in Conductivity mode.
    /// </summary>
    /// <seealso cref="InputsTestBaseActivityViewModel" />
    public class InputsTestConductivityActivityViewModel : InputsTestBaseActivityViewModel {
        #region Public Methods and Operators

        /// <summary>
        /// Initializes a new instance of the <see cref="InputsTestConductivityActivityViewModel"/> class.
        /// </summary>
        /// <param name="activity">The activity.</param>
        /// <param name="core">The core.</param>
        public InputsTestConductivityActivityViewModel(InputsTestConductivityActivity activity, ICore core)
            : base(activity, core) {
        }

        #endregion
    }
}
