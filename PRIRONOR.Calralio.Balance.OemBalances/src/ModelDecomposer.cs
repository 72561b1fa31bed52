/*
 * Decides whether a system model is approved, caching the answer for the most recent model only.
 * For a new model it re-initializes the type data store and walks that model's type data sets from
 * last to first. For each set it checks the commands of the cell element for one starting with
 * "XP0335". The first match decides the answer: approved unless the command is exactly "XP0335 0".
 * With no match the answer is false.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using PRIRONOR.Calralio.Balance.BaseClasses.TypeData;

namespace PRIRONOR.Calralio.Balance.OemBalances
{
    [SuppressMessage("ReSharper", "UnusedMember.Global")]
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
            // Null or empty input throws ArgumentNullException.
            if (string.IsNullOrEmpty(systemModel))
            {
                throw new ArgumentNullException();
            }
            if (systemModel == _systemModel)
            {
                return _isApprovedModel;
            }

            // The cache is updated before the lookup, so if the lookup throws, a later call for
            // the same model returns false.
            _systemModel = systemModel;
            _isApprovedModel = false;

            _typeDataStore.Initialize();
            foreach (var typeDataSet in _typeDataStore.SearchModel(systemModel).AllTypeDataSets.AsEnumerable().Reverse())
            {
                // The fifth part of the set's number selects its cell element.
                string commands = _typeDataStore.GetTypeDataElement(TypeDataElementType.Cell, typeDataSet.Tdnr.Parts[4])
                    .Commands.FirstOrDefault(c => c.StartsWith("XP0335"));
                if (commands == null)
                    continue;
                _isApprovedModel = commands != "XP0335 0";
                return _isApprovedModel;

            }
            return false;
        }
    }
}
