// Stand-in for the maker's ReportStringLiteral catalog (PRIRONOR.Lars.FileList.Catalogs): names of customer report
// item types, compared with GetType().Name as the other report serializers do with the literal "Table".
namespace PRIRONOR.Lars.FileList.Catalogs
{
    /// <summary>
    /// Type names of customer report items.
    /// </summary>
    public static class ReportStringLiteral
    {
        public const string Table = nameof(Table);
    }
}
