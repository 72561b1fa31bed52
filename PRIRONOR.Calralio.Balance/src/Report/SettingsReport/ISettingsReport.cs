/*
 * Builds a settings report by adding sections such as title, title page, device information,
 * signature, remarks and end of document, and by copying from another SettingsReport.
 */
using System;

namespace PRIRONOR.Calralio.Balance.Report.SettingsReport
{
    public interface ISettingsReport
    {
        void AddReportTitleSection();
        void AddTitlePageSection(string testingDate, string nextTestingDate);
        void CopyCertificateReference(CertificateReferenceGroup certificateReferenceGroup);
        void AddSignatureSection(string signature);
        void AddDeviceInformationSection(string room, string floor, string building);
        void AddEndOfDocumentSection();
        /// <summary>
        /// Takes the concrete SettingsReport rather than this interface; the comparison flag
        /// defaults to false.
        /// </summary>
        void CopySettingsReportV1(SettingsReport reportV1, bool compareAsFoundWithAsLeft = false);
        ISettingsReport Copy();
        Type GetTypeOfReport();
        void AddRemarksSection(string remarks);
    }
}
