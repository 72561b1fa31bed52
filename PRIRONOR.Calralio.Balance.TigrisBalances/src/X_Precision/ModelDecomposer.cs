using PRIRONOR.Calralio.Balance.BaseClasses.TypeData;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.X_Precision
{
    /// <summary>
    /// Model decomposer.
    /// </summary>
    public class ModelDecomposer : TigrisBalances.ModelDecomposer
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ModelDecomposer"/> class.
        /// </summary>
        /// <param name="core">An instance of the core.</param>
        public ModelDecomposer(ICore core) : base(core)
        {
        }

        /// <summary>
        /// Gets the bridge model, method maps the balance model to the corresponding bridge model (if it exists).
        /// </summary>
        /// <param name="systemModel">The model code.</param>
        /// <returns>The bridge model.</returns>
        public override string GetBridgeModelByBalanceModel(string systemModel)
        {
            // These models have no separate bridge model, so the model code is returned unchanged,
            // null included.
            return systemModel;
        }
    }
}
