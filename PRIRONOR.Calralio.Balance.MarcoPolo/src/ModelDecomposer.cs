/*
 * Decides from type data whether a balance model is approved and caches the answer for the most
 * recently queried model. A lookup reinitializes the store, finds the model and scans its type
 * data sets from last to first for a command starting with XP0335. The first such command decides
 * the result, and only the exact text "XP0335 0" yields false.
 */
using System;
using System.Linq;
using PRIRONOR.Calralio.Balance.BaseClasses.TypeData;

namespace PRIRONOR.Calralio.Balance.MarcoPolo
{
    public class ModelDecomposer : IBalanceModelDecomposer, ISharedExtension
    {
        private readonly ITypeDataStore _typeDataStore;

        private string _systemModel;
        private bool _isApprovedModel;

        public ModelDecomposer(ITypeDataStore typeDataStore)
        {
            _typeDataStore = typeDataStore;
        }

        public bool IsApprovedModel(string systemModel)
        {
            if (string.IsNullOrEmpty(systemModel))
            {
                // Empty strings throw the same ArgumentNullException as null.
                throw new ArgumentNullException();
            }

            if (systemModel == _systemModel)
            {
                return _isApprovedModel;
            }

            // The cache key is stored before the search, so a model whose search throws is
            // answered false from the cache on later calls with the same name.
            _systemModel = systemModel;
            _isApprovedModel = false;

            _typeDataStore.Initialize();
            BalanceModel model;
            try
            {
                model = _typeDataStore.SearchModel(systemModel);
            }
            catch (Exception)
            {
                return false;
            }

            foreach (var typeDataSet in model.AllTypeDataSets.Reverse())
            {
                var setting = _typeDataStore
                    .GetTypeDataElement(TypeDataElementType.DifferenceWeighingMinimum, typeDataSet.Tdnr.Parts[4]).Commands.FirstOrDefault(
                        c => c.StartsWith("XP0335"));
                if (setting != null)
                {
                    _isApprovedModel = setting != "XP0335 0";
                    return _isApprovedModel;
                }
            }
            // No set carries the command; the cached flag already holds false from above.
            return false;
        }
    }
}
