/*
 * Type data catalog: a store that lists balance models and elements, searches models by
 * designation and data sets by Tdnr plus designation, and fetches one element by type and id, with
 * enums for the related keys and states.
 */
using System.Collections.Generic;

namespace PRIRONOR.Calralio.Balance.BaseClasses.TypeData
{
    using PRIRONOR.Calralio.Balance.BaseClasses.TypeData;
    using System.ComponentModel.DataAnnotations;

    public enum SearchType
    {
        /// <summary>
        /// Using nameof on Properties.Text members means a renamed or missing resource entry breaks
        /// the build instead of leaving the label blank.
        /// </summary>
        [Display(ResourceType = typeof(Properties.Text), Name = nameof(Properties.Text.SearchByTypeName))]
        SearchByTypeName,
        [Display(ResourceType = typeof(Properties.Text), Name = nameof(Properties.Text.SearchByTDNR))]
        SearchByTDNR,
    }

    public enum TypeDataActivityState
    {
        Initializing,
        AwaitingSelection,
        Selected,
        ClusterCodeMismatch,
        QualityCodeMismatch,
        AwaitingModeSwitch,
        SwitchingMode,
        Downloading,
        DownloadFailed,
        ReadyToFinish,
        /// <summary>
        /// Finished is 10. The Completed and Canceled members below are new values, 15 and 16, not
        /// aliases, while INITIALIZING and EMPTY are aliases for 0 and 1.
        /// </summary>
        Finished,
        // The names the Tigris balances (part 032) use.
        FailedToEnsureTerminalMode, Switching, SwitchingFinished, TerminalMode, Completed, Canceled,
        // The names the OEM balances (part 028) use.
        INITIALIZING = Initializing, EMPTY = AwaitingSelection
    }

    public enum TypeDataElementType
    {
        PAD,
        HW,
        ZL,
        QL,
        ST,
        /// <summary>
        /// ST is 4 and KD is 5, and every alias below maps to one of them, so a switch cannot list,
        /// say, MinWeigh and Cell as separate cases.
        /// </summary>
        KD,
        // The names the laboratory balances (part 007) use.
        MinWeigh = KD, Stability = ST,
        // The names the OEM balances (part 028) use.
        Cell = KD,
        // The names the MarcoPolo balances (part 026) use.
        DifferenceWeighingMinimum = KD, TdeTslc = KD, PackcodeCW = ST
    }

    public enum TypeDataSetKey
    {
        TB,
        TD,
        TT
    }

    public interface ITypeDataStore
    {
        IReadOnlyCollection<BalanceModel> BalanceModels { get; }

        IReadOnlyCollection<TypeDataElement> TypeDataElements { get; }

        void Initialize();

        IReadOnlyCollection<BalanceModel> SearchModels(string designation);

        BalanceModel SearchModel(string designation);

        TypeDataSet SearchTypeDataSet(Tdnr tdnr, string designation);

        TypeDataElement GetTypeDataElement(TypeDataElementType elementType, int elementId);
    }
}
