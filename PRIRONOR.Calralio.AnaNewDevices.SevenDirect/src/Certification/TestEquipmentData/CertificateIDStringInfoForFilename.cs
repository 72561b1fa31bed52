#region << Using >>
// ReSharper disable RedundantUsingDirective
using System;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Certification.TestEquipmentData;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Properties;
// ReSharper restore RedundantUsingDirective
#endregion


namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Certification.TestEquipmentData
{
    /// <summary>
    /// Validation routines for characters that are used in the Certificate Number. The validation <see
    /// cref="CheckValue"/> returns a fail if any listed value contained in  <see cref="CharsNotAllowed"/> array are
    /// found anywhere in the input string.
    /// </summary>
    public class CertificateIDStringInfoForFilename : CertificateBaseStringInfo
    {
        /// <summary>
        /// The certificate number becomes part of a file name, so path separators, wildcards,
        /// quotes, pipes, angle brackets and the ampersand are refused anywhere in the value.
        /// </summary>
        private static readonly Char[] CharsNotAllowed = new[]
                                                             {
                                                                 '\\', '/', ':', '*', '?', '\'', '\"', '|', '<', '>', '&'
                                                             };

        public CertificateIDStringInfoForFilename(string propertyName, string xmlAttributeName, string propertyValue = "") 
            : base(propertyName, xmlAttributeName, propertyValue) {
        }

        public CertificateIDStringInfoForFilename(CertificateIDStringInfoForFilename certificateStringInfoForFilename) 
            : base(certificateStringInfoForFilename.PropertyName, certificateStringInfoForFilename.XmlAttributeName, certificateStringInfoForFilename.DefaultValue) {
        }

        /// <summary>
        /// Our own check runs first so a forbidden character is reported with the list of
        /// disallowed characters rather than the base class message.
        /// </summary>
        protected override void CheckValue(string value)
        {
            // A value with a single forbidden character, such as "AB/12", is rejected outright;
            // nothing is stripped or replaced.
            if (value.IndexOfAny(CharsNotAllowed) != -1)
            {
                throw new ArgumentException(String.Format(CommonBaseClassesText.TheCharactersAreNotAllowed, new String(CharsNotAllowed)));
            }
            // run base checker after our own so I can throw the right text
            base.CheckValue(value);
        }
    }
}
