/*
 * Loads the type data file once and answers lookups over its contents. Initialize reads mfmt.txt
 * from the Dsm partition of the file store, parses it with a new TypeDataParser and keeps the
 * parser's read-only collections. Until then, every collection getter and search throws
 * InvalidOperationException. The searches find models by exact or wildcard designation, the newest
 * type data set for a TDNR and model, and an element by type and ID.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace PRIRONOR.Calralio.Balance.BaseClasses.TypeData
{
    public class TypeDataStore : ITypeDataStore
    {
        private readonly IFileStore _fileStore;

        private IReadOnlyCollection<BalanceModel> _balanceModels;
        private IReadOnlyCollection<TypeDataElement> _typeDataElements;
        private IReadOnlyCollection<TypeDataSet> _typeDataSets;

        public IReadOnlyCollection<BalanceModel> BalanceModels
        {
            get
            {
                if (_balanceModels == null)
                {
                    throw new InvalidOperationException("ITypeDataStore requires initialization.");
                }

                return _balanceModels;
            }
            private set => _balanceModels = value;
        }

        public IReadOnlyCollection<TypeDataElement> TypeDataElements
        {
            get
            {
                if (_typeDataElements == null)
                {
                    throw new InvalidOperationException("ITypeDataStore requires initialization.");
                }

                return _typeDataElements;
            }
            private set => _typeDataElements = value;
        }

        public IReadOnlyCollection<TypeDataSet> TypeDataSets
        {
            get
            {
                if (_typeDataSets == null)
                {
                    throw new InvalidOperationException("ITypeDataStore requires initialization.");
                }

                return _typeDataSets;
            }
            private set => _typeDataSets = value;
        }

        private IReadOnlyDictionary<string, BalanceModel> ModelsByDesignation { get; set; }

        public void Initialize()
        {
            // Later calls return at once. The fields are set only after Parse succeeds, so a
            // failed parse leaves the store uninitialized and Initialize can be called again.
            if (_balanceModels != null)
            {
                return;
            }

            var parser = new TypeDataParser();

            var fileContents = _fileStore.ReadAllText(FileStorePartition.Dsm, Path.Combine("mfmt.txt"));

            parser.Parse(fileContents);

            BalanceModels = parser.BalanceModels;

            TypeDataElements = parser.TypeDataElements;

            TypeDataSets = parser.TypeDataSets;

            ModelsByDesignation = parser.ModelsByDesignation;
        }

        public TypeDataStore(IFileStore fileStore)
        {
            _fileStore = fileStore ?? throw new ArgumentNullException(nameof(fileStore));
        }

        /// <summary>
        /// Turns a pattern where * means any run of characters into an anchored regex. Every other
        /// character, ? included, is literal, so AB* becomes ^AB.*$ and matches AB12 but not XAB.
        /// </summary>
        private static string WildCardToRegular(string value)
        {
            return "^" + Regex.Escape(value).Replace("\\*", ".*") + "$";
        }

        /// <summary>
        /// Search pattern with wildcards
        /// </summary>
        public IReadOnlyCollection<BalanceModel> SearchModels(string designation)
        {
            if (ModelsByDesignation == null)
            {
                throw new InvalidOperationException("ITypeDataStore requires initialization.");
            }

            // Matching is case-sensitive against each model's Designation; no match gives an empty
            // collection.
            return new ReadOnlyCollection<BalanceModel>(ModelsByDesignation.Where(m =>
                    Regex.IsMatch(m.Value.Designation, WildCardToRegular(designation)))
                .Select(x => x.Value).ToList());
        }

        public BalanceModel SearchModel(string designation)
        {
            if (ModelsByDesignation == null)
            {
                throw new InvalidOperationException("ITypeDataStore requires initialization.");
            }

            // Single throws InvalidOperationException when no model has exactly this designation.
            return ModelsByDesignation.Where(m =>
                    m.Value.Designation == designation)
                .Select(x => x.Value).Single();
        }

        public TypeDataSet SearchTypeDataSet(Tdnr tdnr, string modelDesignation)
        {
            if (TypeDataSets == null)
            {
                throw new InvalidOperationException("ITypeDataStore requires initialization.");
            }

            // When several sets share the TDNR and model, the one with the latest ValidFrom is
            // returned; First throws when none match.
            return TypeDataSets.Where(s =>
                    s.Tdnr == tdnr &&
                    s.BalanceModel.Designation == modelDesignation)
                .OrderByDescending(s => s.ValidFrom).First();
        }

        public TypeDataElement GetTypeDataElement(TypeDataElementType elementType, int elementId)
        {
            if (TypeDataElements == null)
            {
                throw new InvalidOperationException("ITypeDataStore requires initialization.");
            }

            // Returns the first match in file order and throws InvalidOperationException when no
            // element has this type and ID.
            return TypeDataElements.First(e => e.Type == elementType && e.Id == elementId);
        }
    }
}
