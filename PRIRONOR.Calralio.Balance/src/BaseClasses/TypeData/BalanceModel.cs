/*
 * Holds a balance model's designation, part number and attached type data sets, and selects the
 * sets that fit a hardware id. Sets enter only through the internal AddTypeDataSet.
 * TypeDataSetsByHwId passes each stored set to Filter, which checks a fixed table mapping hardware
 * ids to a cluster number.
 */
using System;
using System.Collections.Generic;

namespace PRIRONOR.Calralio.Balance.BaseClasses.TypeData {
    public class BalanceModel {
        private readonly List<TypeDataSet> _allTypeDataSets;

        public string Designation { get; }
        public string PartNumber { get; }
        /// <summary>
        /// The backing list is exposed as a read-only collection, so outside code reads the sets
        /// without adding to them.
        /// </summary>
        public IReadOnlyCollection<TypeDataSet> AllTypeDataSets => _allTypeDataSets;

        internal BalanceModel( string designation, string partNumber ) {
            _allTypeDataSets = new List<TypeDataSet>();

            Designation = designation;
            PartNumber = partNumber;
        }

        internal void AddTypeDataSet( TypeDataSet typeDataSet ) {
            if ( null == typeDataSet ) throw new ArgumentNullException( "typeDataSet" );
            _allTypeDataSets.Add( typeDataSet );
        }

        /// <see cref="HwTdnrKeyByHwId"/>
        public IList<TypeDataSet> TypeDataSetsByHwId( string hwId ) {
            // Builds a new list in insertion order. An unknown hwId yields every set, and a known
            // one yields only sets whose cluster matches.
            var typeDataSets = new List<TypeDataSet>();
            foreach ( var typeDataSet in _allTypeDataSets ) {
                if ( Filter( typeDataSet, hwId ) )
                    typeDataSets.Add( typeDataSet );
            }
            return typeDataSets;
        }

        private static readonly IDictionary<string,int> HwTdnrKeyByHwId = new Dictionary<string, int> {
            {"77000100", 26 },
            {"77000101", 26 },
            {"77000110", 42 },
            {"77000111", 42 },
            {"77000112", 48 },
            {"77000113", 48 },
            {"77000115", 59 },
            {"77000116", 59 },
            {"77000117", 63 },
            {"77000118", 64 },
            {"77000119", 66 },
            {"77000120", 66 }
        };

        public bool Filter( TypeDataSet typeDataSet, string hwId ) {
            // Ids missing from the table impose no restriction. For example, "77000112" maps to
            // 48, so only sets whose Tdnr.Cluster is 48 pass. A null hwId makes
            // Dictionary.ContainsKey throw.
            return !HwTdnrKeyByHwId.ContainsKey( hwId ) || ( HwTdnrKeyByHwId[ hwId ] == typeDataSet.Tdnr.Cluster );
        }
    }
}
