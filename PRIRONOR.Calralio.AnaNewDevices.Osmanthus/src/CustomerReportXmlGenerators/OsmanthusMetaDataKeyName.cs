namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.CustomerReportXmlGenerators
{
    /// <summary>
    /// Keys of the meta data the certificate writes as attributes of a section.
    /// </summary>
    public static class OsmanthusMetaDataKeyName
    {
        /// <summary>
        /// Marks a section whose test was not run as the standard procedure sets out.
        /// </summary>
        public const string NotStandard = nameof(NotStandard);
    }
}
