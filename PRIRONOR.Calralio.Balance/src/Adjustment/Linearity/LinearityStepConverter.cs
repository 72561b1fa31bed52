/*
 * WPF one-way converter that turns a LinearityStep into the localized instruction text for its
 * state. Placement steps format the step's test weight, the weight unit's locale-invariant
 * abbreviation and the weight's position number. Removal steps format only the position, and all
 * measurement states share a single text. A null value, an unlisted state or any exception yields
 * an empty string, so the binding never receives null.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using PRIRONOR.Calralio.Balance.BaseClasses.Linearity.Adjustment;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Balance.Weighing;

namespace PRIRONOR.Calralio.Balance.Adjustment.Linearity
{
    public class LinearityStepConverter : IValueConverter
    {
        /// <summary>
        /// The result depends only on State, and for weight steps also on TestWeight and
        /// TestWeightUnit; the targetType, parameter and culture arguments are not used.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                if (value != null)
                {
                    // A value that is not a LinearityStep makes this cast throw; the catch below
                    // swallows the exception and an empty string is returned.
                    var methodStep = (LinearityStep)value;
                    switch (methodStep.State)
                    {
                        case LinearityState.AwaitingStart:
                            return Text.StartAdjustmentInstruction;

                        case LinearityState.SwitchingMode:
                            return Text.SwitchingToServiceModeInstruction;

                        case LinearityState.Zeroing:
                            return Text.ZeroingInstruction;

                        case LinearityState.StartingAdjustment:
                            return Text.StartingAdjustmentInstruction;

                        case LinearityState.PerformingAdjustmentInternally:
                            return Text.PerformingAdjustmentInstruction;

                        case LinearityState.EmptyPan:
                            return Text.EmptyWeighingPanInstruction;

                        case LinearityState.EmptyPanMeasurement:
                            return Text.TakingMeasurementInstruction;

                        case LinearityState.PushPan:
                            return Text.PutNominalLoadOnPanInstruction;

                        case LinearityState.PutWeightOne:
                            // The formatted values are the test weight rendered in its own unit,
                            // the unit abbreviation and the position 1. The cases for weights two
                            // to four differ only in that last argument.
                            return string.Format(Text.PlaceWeight, methodStep.TestWeight.ToString(methodStep.TestWeightUnit, true), UnitMethods.LocaleInvariantAbbreviation(methodStep.TestWeightUnit), 1);

                        case LinearityState.MeasurementOne:
                            return Text.TakingMeasurementInstruction;

                        case LinearityState.PutWeightTwo:
                            return string.Format(Text.PlaceWeight, methodStep.TestWeight.ToString(methodStep.TestWeightUnit, true), UnitMethods.LocaleInvariantAbbreviation(methodStep.TestWeightUnit), 2);

                        case LinearityState.MeasurementTwo:
                            return Text.TakingMeasurementInstruction;

                        case LinearityState.PutWeightThree:
                            return string.Format(Text.PlaceWeight, methodStep.TestWeight.ToString(methodStep.TestWeightUnit, true), UnitMethods.LocaleInvariantAbbreviation(methodStep.TestWeightUnit), 3);

                        case LinearityState.MeasurementThree:
                            return Text.TakingMeasurementInstruction;

                        case LinearityState.PutWeightFour:
                            return string.Format(Text.PlaceWeight, methodStep.TestWeight.ToString(methodStep.TestWeightUnit, true), UnitMethods.LocaleInvariantAbbreviation(methodStep.TestWeightUnit), 4);

                        case LinearityState.MeasurementFour:
                            return Text.TakingMeasurementInstruction;

                        // The removal cases, in the order listed here, number the weights 1, 4, 3
                        // and 2, each followed by its own measurement state.
                        case LinearityState.RemoveWeightOne:
                            return string.Format(Text.RemoveWeight, 1);

                        case LinearityState.MeasurementFive:
                            return Text.TakingMeasurementInstruction;

                        case LinearityState.RemoveWeightFour:
                            return string.Format(Text.RemoveWeight, 4);

                        case LinearityState.MeasurementSix:
                            return Text.TakingMeasurementInstruction;

                        case LinearityState.RemoveWeightThree:
                            return string.Format(Text.RemoveWeight, 3);

                        case LinearityState.MeasurementSeven:
                            return Text.TakingMeasurementInstruction;

                        case LinearityState.RemoveWeightTwo:
                            return string.Format(Text.RemoveWeight, 2);

                        case LinearityState.MeasurementEight:
                            return Text.TakingMeasurementInstruction;

                        case LinearityState.ReadyToFinish:
                            return Text.FinishAdjustmentInstruction;

                        // States without an instruction, such as SettingsConfirmed or
                        // AdjustmentProceeding, show no text.
                        default:
                            return "";
                    }
                }
            }
            catch (Exception)
            {
            }
            // Reached for a null value or after an exception.
            return "";
        }

        /// <summary>
        /// Only source-to-target binding is supported.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
