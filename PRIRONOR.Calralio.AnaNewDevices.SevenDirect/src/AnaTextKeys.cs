namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities
{
    /// <summary>
    /// Text keys of record titles.
    /// </summary>
    public static class AnaTextKeys
    {
        public const string ActivityTitleKeyRemarks = "Base:RemarksTitle";
    }
}
