using PRIRONOR.Calralio.Balance.Weighing;

using System;


// ReSharper disable CheckNamespace
namespace PRIRONOR.Calralio.Balance
{
    /// <summary>
    /// Provides basic information about from balance.
    /// </summary>
    public class BalanceInfo : IBalanceInfo, ISharedExtension
    {
        private readonly ICore _core;
        private readonly IBalanceModelDecomposer _decomposer;


        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="core"></param>
        /// <param name="decomposer"></param>
        public BalanceInfo(ICore core, IBalanceModelDecomposer decomposer)
        {
            this._core = core;
            this._decomposer = decomposer;
        }

        /// <summary>
        /// Name of model.
        /// </summary>
        public string ModelName
        {
            get
            {
                // ModelName needs a connected context, so calling this before one is set throws
                // instead of returning null.
                if (this._core.Context == null)
                {
                    throw new InvalidOperationException();
                }

                // IsApprovedModel below returns false when there is no context, where this getter
                // throws for the same case.
                return this._core.Context.DsmDevice.ModelName;
            }
        }

        /// <summary>
        /// Returns true, when connected balance has an approved model.
        /// </summary>
        public bool IsApprovedModel
            => this._core.Context != null && this._decomposer.IsApprovedModel(this._core.Context.DsmDevice.ModelName);
    }
}
