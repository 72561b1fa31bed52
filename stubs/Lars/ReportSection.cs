// Stand-in for the maker's ReportSection catalog (PRIRONOR.Lars.FileList.Catalogs): the item ids of customer report
// sections. Each id is its own name, as the report builders that write the literals ("MergedTestResults",
// "ReferenceMaterial", "Remarks", ...) show.
namespace PRIRONOR.Lars.FileList.Catalogs
{
    /// <summary>
    /// Item ids of customer report sections.
    /// </summary>
    public static class ReportSection
    {
        public const string ChartEmfData = nameof(ChartEmfData);

        public const string ListOfConfigFilesUsed = nameof(ListOfConfigFilesUsed);

        public const string MergedTestResults = nameof(MergedTestResults);

        public const string ReferenceMaterial = nameof(ReferenceMaterial);

        public const string ReferenceUsed = nameof(ReferenceUsed);

        public const string Remarks = nameof(Remarks);

        public const string ResetLampUsage = nameof(ResetLampUsage);
    }
}
