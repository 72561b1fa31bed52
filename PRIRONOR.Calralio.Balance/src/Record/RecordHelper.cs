/*
 * Builds named record parts that capture a balance's condition and adjustment info, and turns
 * weights and related values into record text. Each of the four async extension methods awaits one
 * query on the balance and wraps the result in a NamedRecordPart under a fixed key, so start and
 * end snapshots differ only by that key. A static constructor fills a type-to-delegate table of
 * text converters before any member is used.
 */
namespace PRIRONOR.Calralio.Balance.Record
{
    using System.Collections.Generic;
    using PRIRONOR.Calralio.Balance.Weighing;
    using PRIRONOR.Calralio.Localization;
    using System;
    using System.Threading;
    using System.Threading.Tasks;
    using PRIRONOR.Calralio.Record;

    public static class RecordHelper
    {
        static RecordHelper()
        {

            ConversionDictionary = new Dictionary<Type, Delegate>();

            // Weights are always written in grams, whatever unit the weight was measured in,
            // followed by the locale-invariant gram abbreviation.
            ConversionDictionary.Add(typeof(Weight), new Func<Weight, string>(weight => weight.ToString(Unit.Gram, true) + " " + UnitMethods.LocaleInvariantAbbreviation(Unit.Gram)));
            // Every load range converts to null.
            ConversionDictionary.Add(typeof(LoadRange), new Func<LoadRange, string>(loadRange => null));
            ConversionDictionary.Add(typeof(Readability), new Func<Readability, string>(readability => LocalizationManager.Translate(EnumToTranslatableKey.GetKey(readability))));
        }

        /// <summary>
        /// The property has no setter, but the dictionary behind it still accepts added or replaced
        /// entries.
        /// </summary>
        public static IDictionary<Type, Delegate> ConversionDictionary { get; }

        public async static Task<NamedRecordPart> GetBalanceStatusAtStartAsync(this IBalance balance,
                                                                   CancellationToken cancellationToken)
        {
            var balanceCondition = await balance.GetBalanceCondition(cancellationToken);
            // The "AtStart" and "AtEnd" methods run the same query; only the key tells the two
            // snapshots apart.
            return new NamedRecordPart("BalanceStatusAtStart", balanceCondition);
        }

        public async static Task<NamedRecordPart> GetBalanceStatusAtEndAsync(this IBalance balance, CancellationToken cancellationToken)
        {
            var balanceCondition = await balance.GetBalanceCondition(cancellationToken);
            return new NamedRecordPart("BalanceStatusAtEnd", balanceCondition);
        }

        public async static Task<NamedRecordPart> GetAdjustmentStatusAtStartAsync(this IBalance balance, CancellationToken cancellationToken)
        {
            var adjustmentInfo = await balance.GetAdjustmentInfo(cancellationToken);
            return new NamedRecordPart("AdjustmentStatusAtStart", adjustmentInfo);
        }

        public async static Task<NamedRecordPart> GetAdjustmentStatusAtEndAsync(this IBalance balance, CancellationToken cancellationToken)
        {
            var adjustmentInfo = await balance.GetAdjustmentInfo(cancellationToken);
            return new NamedRecordPart("AdjustmentStatusAtEnd", adjustmentInfo);
        }

        public static string FormatWeight(Weight weight, Unit unit)
        {
            // A null weight yields "n/a" rather than throwing, so records can show absent values.
            if (weight == null)
            {
                return "n/a";
            }
            return weight.ToString(unit, true) + " " + UnitMethods.LocaleInvariantAbbreviation(unit);
        }
    }
}
