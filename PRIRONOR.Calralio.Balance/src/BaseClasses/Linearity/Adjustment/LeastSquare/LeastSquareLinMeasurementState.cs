/*
 * Names the measurement steps of a least-square linearity run in implicitly numbered groups:
 * InitWeight 0 to 5, GetZero 6 to 11, RemoveWeight 12 to 19 and WeightCombination_4 20 to 26.
 */
namespace PRIRONOR.Calralio.Balance.BaseClasses.Linearity.Adjustment.LeastSquare
{
    /// <summary>
    /// Meashurement state for the least squire method 
    /// </summary>
    public enum LeastSquareLinMeasurementState
    {
        InitWeight_1,
        InitWeight_2,
        InitWeight_3,
        InitWeight_4,
        InitWeight_5,
        InitWeight_6,

        GetZero_1,
        GetZero_2,
        GetZero_3,
        GetZero_4,
        GetZero_5,
        GetZero_6,

        RemoveWeight_1,
        RemoveWeight_2,
        RemoveWeight_3,
        RemoveWeight_4,
        RemoveWeight_5,
        RemoveWeight_6,
        RemoveWeight_7,
        RemoveWeight_Last,

        /// <summary>
        /// Starts at 20, after the eight RemoveWeight values 12 to 19, so inserting any member
        /// above it shifts these numbers.
        /// </summary>
        WeightCombination_4_1,
        WeightCombination_4_2,
        WeightCombination_4_3,
        WeightCombination_4_4,
        WeightCombination_4_5,
        WeightCombination_4_6,
        WeightCombination_4_7
    }
}
