/*
 * Describes one TDNR record: its key, TDNR, PAD ID, owning model and validity window, where a null
 * ReplacedOn marks a set that has not been replaced. Every value is fixed at construction except
 * Comment, which starts empty and is filled from a matching text record after parsing.
 */
using System;

namespace PRIRONOR.Calralio.Balance.BaseClasses.TypeData
{
    public class TypeDataSet
    {
        public TypeDataSetKey Key { get; }

        public Tdnr Tdnr { get; }

        public int PadId { get; }

        public BalanceModel BalanceModel { get; }

        public DateTime ValidFrom { get; }

        public DateTime? ReplacedOn { get; }

        public string Comment { get; private set; }

        internal TypeDataSet(TypeDataSetKey key, Tdnr tdnr, int padId, BalanceModel balanceModel, DateTime validFrom, DateTime? replacedOn)
        {
            Key = key;
            Tdnr = tdnr;
            PadId = padId;
            BalanceModel = balanceModel;
            ValidFrom = validFrom;
            ReplacedOn = replacedOn;
            Comment = "";
        }

        internal void AddComment(string comment)
        {
            Comment = comment;
        }
    }
}
