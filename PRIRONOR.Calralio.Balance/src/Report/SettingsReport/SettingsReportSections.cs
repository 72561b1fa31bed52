/*
 * Models the sections of a settings report as classes that XmlSerializer maps to and from XML:
 * simple values become attributes, and nested signatures, tables and row collections become child
 * elements. Sections own tables, and tables own rows. Each Copy is a MemberwiseClone, so a copy
 * shares its nested objects and collections with the source. Each typed Equals compares string
 * attributes with ordinal ==, where two nulls match, and then calls the matching Equals on its
 * children. SectionParameterSettings also passes the as-found/as-left copy operations on to each
 * of its parameter tables.
 */
using System;
using System.Xml.Serialization;
using System.Xml;

namespace PRIRONOR.Calralio.Balance.Report.SettingsReport
{
    /// <summary>
    /// XmlRoot names the element only when this type is the document root; when nested, the owning
    /// property's XmlElement name is used instead.
    /// </summary>
    [XmlRoot("SectionSignature")]
    public class SectionSignature
    {
        [XmlAttribute("Label")]
        public string Label { get; set; }

        [XmlAttribute("Key")]
        public string Key { get; set; }

        /// <summary>
        /// A missing NotStandard attribute deserializes as false, the default for bool.
        /// </summary>
        [XmlAttribute("NotStandard")]
        public bool NotStandard { get; set; }


        /// <summary>
        /// Serialized as a child "Signature" element holding the SignatureRow attributes.
        /// </summary>
        [XmlElement("Signature")]
        public SignatureRow SignatureData { get; set; }


        /// <summary>
        /// Shallow clone: the copy and the source share one SignatureRow, so editing the signature
        /// through either changes both.
        /// </summary>
        internal SectionSignature Copy()
        {
            return (SectionSignature)this.MemberwiseClone();
        }

        /// <summary>
        /// An overload taking the typed argument rather than an override of object.Equals, so
        /// collections and hashing do not use it; other must be non-null, and Label, Key, then
        /// NotStandard are checked before the nested signature.
        /// </summary>
        internal bool Equals(SectionSignature other)
        {
            if (this.Label != other.Label)
            {
                return false;
            }

            if (this.Key != other.Key)
            {
                return false;
            }

            if (this.NotStandard != other.NotStandard)
            {
                return false;
            }

            // Needs SignatureData to be non-null on this instance; a null other.SignatureData
            // reaches SignatureRow.Equals and fails there when it reads other.Label.
            if (!this.SignatureData.Equals(other.SignatureData))
            {
                return false;
            }

            return true;
        }
    }

    /// <summary>
    /// A single signature line, stored entirely as attributes of the "Signature" element.
    /// </summary>
    [XmlRoot("Signature")]
    public class SignatureRow : ObservableObject
    {
        [XmlAttribute("Key")]
        public string Key { get; set; }

        [XmlAttribute("Label")]
        public string Label { get; set; }

        /// <summary>
        /// The property is Data, but in XML the attribute is named "SignatureData", so the XML name
        /// must stay as it is for existing files to load.
        /// </summary>
        [XmlAttribute("SignatureData")]
        public string Data { get; set; }

        internal SignatureRow Copy()
        {
            return (SignatureRow)this.MemberwiseClone();
        }

        internal bool Equals(SignatureRow other)
        {
            if (this.Label != other.Label)
            {
                return false;
            }

            if (this.Key != other.Key)
            {
                return false;
            }

            if (this.Data != other.Data)
            {
                return false;
            }

            return true;
        }
    }

    /// <summary>
    /// A certificate reference section; its only nested content is one reference table.
    /// </summary>
    [XmlRoot("SectionCR")]
    public class SectionCertificateReference
    {
        [XmlAttribute("Label")]
        public string Label { get; set; }

        [XmlAttribute("Key")]
        public string Key { get; set; }
        
        [XmlAttribute("NotStandard")]
        public bool NotStandard { get; set; }

        /// <summary>
        /// Written as a "FourColumnTable" element even though CertificateReferenceTable's own root
        /// name is "ThreeColumnTable", because the XmlElement name on this property overrides the
        /// type's XmlRoot.
        /// </summary>
        [XmlElement("FourColumnTable")]
        public CertificateReferenceTable CertRefTable { get; set; }

        internal SectionCertificateReference Copy()
        {
            return (SectionCertificateReference)this.MemberwiseClone();
        }

        internal bool Equals(SectionCertificateReference other)
        {
            if (this.Label != other.Label)
            {
                return false;
            }

            if (this.Key != other.Key)
            {
                return false;
            }

            if (this.NotStandard != other.NotStandard)
            {
                return false;
            }

            if (!this.CertRefTable.Equals(other.CertRefTable))
            {
                return false;
            }

            return true;
        }
    }

    /// <summary>
    /// A table with a label and four column headings; its rows sit directly inside it as repeated
    /// elements.
    /// </summary>
    [XmlRoot("OneColumnNoGridTable")]
    public class OneColumnNoGridTable
    {
        [XmlAttribute("Label")]
        public string Label { get; set; }

        [XmlAttribute("Key")]
        public string Key { get; set; }

        [XmlAttribute("Column1Label")]
        public string Column1Label { get; set; }

        [XmlAttribute("Column2Label")]
        public string Column2Label { get; set; }

        [XmlAttribute("Column3Label")]
        public string Column3Label { get; set; }

        [XmlAttribute("Column4Label")]
        public string Column4Label { get; set; }

        /// <summary>
        /// XmlElement on a collection writes each row as a "OneColumnNoGridRow" element directly
        /// under the table, with no wrapper element.
        /// </summary>
        [XmlElement("OneColumnNoGridRow")]
        public System.Collections.ObjectModel.ObservableCollection<OneColumnNoGridTableRow> Items { get; set; }

        /// <summary>
        /// The clone and the source share one Items collection, so rows added or removed through
        /// either are seen by both.
        /// </summary>
        internal OneColumnNoGridTable Copy()
        {
            return (OneColumnNoGridTable)this.MemberwiseClone();
        }

        internal bool Equals(OneColumnNoGridTable other)
        {
            if (this.Label != other.Label)
            {
                return false;
            }

            if (this.Key != other.Key)
            {
                return false;
            }

            if (this.Column1Label != other.Column1Label)
            {
                return false;
            }

            if (this.Column2Label != other.Column2Label)
            {
                return false;
            }

            if (this.Column3Label != other.Column3Label)
            {
                return false;
            }

            if (this.Column4Label != other.Column4Label)
            {
                return false;
            }

            // ObservableCollection does not override Equals, so this is a reference check: it
            // passes only when both tables hold the same collection instance, for example a table
            // and its Copy, and never compares row contents.
            if (!this.Items.Equals(other.Items))
            {
                return false;
            }

            return true;
        }
    }

    /// <summary>
    /// A row with four text columns, plus a key and label used in Equals.
    /// </summary>
    [XmlRoot("OneColumnNoGridRow")]
    public class OneColumnNoGridTableRow : ObservableObject
    {
        [XmlAttribute("Key")]
        public string Key { get; set; }

        [XmlAttribute("Label")]
        public string Label { get; set; }

        [XmlAttribute("Column1")]
        public string Column1 { get; set; }

        [XmlAttribute("Column2")]
        public string Column2 { get; set; }

        [XmlAttribute("Column3")]
        public string Column3 { get; set; }

        [XmlAttribute("Column4")]
        public string Column4 { get; set; }

        internal OneColumnNoGridTableRow Copy()
        {
            return (OneColumnNoGridTableRow)this.MemberwiseClone();
        }

        /// <summary>
        /// Compares Label, Key and all four columns with ordinal string equality; for example, "A"
        /// and "a" differ.
        /// </summary>
        internal bool Equals(OneColumnNoGridTableRow other)
        {
            if (this.Label != other.Label)
            {
                return false;
            }

            if (this.Key != other.Key)
            {
                return false;
            }

            if (this.Column1 != other.Column1)
            {
                return false;
            }

            if (this.Column2 != other.Column2)
            {
                return false;
            }

            if (this.Column3 != other.Column3)
            {
                return false;
            }

            if (this.Column4 != other.Column4)
            {
                return false;
            }

            return true;
        }
    }

    /// <summary>
    /// Three-column table for certificate references; Column1Label to Column3Label are the headings
    /// for the matching Column1 to Column3 of each row.
    /// </summary>
    [XmlRoot("ThreeColumnTable")]
    public class CertificateReferenceTable
    {
        [XmlAttribute("Label")]
        public string Label { get; set; }

        [XmlAttribute("Key")]
        public string Key { get; set; }
        
        [XmlAttribute("Column1Label")]
        public string Column1Label { get; set; }

        [XmlAttribute("Column2Label")]
        public string Column2Label { get; set; }

        [XmlAttribute("Column3Label")]
        public string Column3Label { get; set; }

        /// <summary>
        /// Rows are written as repeated "ThreeColumnRow" elements directly under the table element.
        /// </summary>
        [XmlElement("ThreeColumnRow")]
        public System.Collections.ObjectModel.ObservableCollection<CertificateReferenceTableRow> Items { get; set; }

        internal CertificateReferenceTable Copy()
        {
            return (CertificateReferenceTable)this.MemberwiseClone();
        }

        internal bool Equals(CertificateReferenceTable other)
        {
            if (this.Label != other.Label)
            {
                return false;
            }

            if (this.Key != other.Key)
            {
                return false;
            }

            if (this.Column1Label != other.Column1Label)
            {
                return false;
            }

            if (this.Column2Label != other.Column2Label)
            {
                return false;
            }

            if (this.Column3Label != other.Column3Label)
            {
                return false;
            }

            // As in OneColumnNoGridTable, this compares the Items references, not the rows they
            // hold.
            if (!this.Items.Equals(other.Items))
            {
                return false;
            }

            return true;
        }
    }

    /// <summary>
    /// Row values are all strings, so XmlSerializer does no type conversion and an absent attribute
    /// gives null.
    /// </summary>
    [XmlRoot("ThreeColumnRow")]
    public class CertificateReferenceTableRow : ObservableObject
    {
        [XmlAttribute("Key")]
        public string Key { get; set; }

        [XmlAttribute("Label")]
        public string Label { get; set; }

        [XmlAttribute("Column1")]
        public string Column1 { get; set; }

        [XmlAttribute("Column2")]
        public string Column2 { get; set; }

        [XmlAttribute("Column3")]
        public string Column3 { get; set; }

        internal CertificateReferenceTableRow Copy()
        {
            return (CertificateReferenceTableRow)this.MemberwiseClone();
        }

        internal bool Equals(CertificateReferenceTableRow other)
        {
            if (this.Label != other.Label)
            {
                return false;
            }

            if (this.Key != other.Key)
            {
                return false;
            }

            if (this.Column1 != other.Column1)
            {
                return false;
            }

            if (this.Column2 != other.Column2)
            {
                return false;
            }

            if (this.Column3 != other.Column3)
            {
                return false;
            }

            return true;
        }
    }

    /// <summary>
    /// A general section that can hold any mix of parameter tables, a signature, and one-, two- or
    /// three-column tables; absent elements deserialize as null.
    /// </summary>
    [XmlRoot("Section")]
    public class SectionParameterSettings
    {
        [XmlAttribute("Label")]
        public string Label { get; set; }

        [XmlAttribute("Key")]
        public string Key { get; set; }
        
        [XmlAttribute("NotStandard")]
        public bool NotStandard { get; set; }

        /// <summary>
        /// Each "LabeledTwoColumnsWithSpaceTable" element becomes one entry; the copy methods below
        /// work only on this collection.
        /// </summary>
        [XmlElement("LabeledTwoColumnsWithSpaceTable")]
        public System.Collections.ObjectModel.ObservableCollection<ParameterSettingsTable> ParamSettingsTables { get; set; }

        [XmlElement("Signature")]
        public SignatureRow SignatureData { get; set; }

        [XmlElement("OneColumnNoGridTable")]
        public OneColumnNoGridTable OneColumnNoGridTable { get; set; }

        [XmlElement("ThreeColumnTable")]
        public CertificateReferenceTable CertRefTable { get; set; }

        [XmlElement("OneColumnTable")]
        public OneColumnTable OneColumnTable { get; set; }

        [XmlElement("TwoColumnTable")]
        public TwoColumnTable TwoColumnTable { get; set; }
        
        /// <summary>
        /// Public, unlike the other Copy methods; the clone shares every nested table and the
        /// ParamSettingsTables collection with the source.
        /// </summary>
        public SectionParameterSettings Copy()
        {
            return (SectionParameterSettings)this.MemberwiseClone();
        }

        /// <summary>
        /// Only the three header attributes are compared, so two sections with the same Label, Key
        /// and NotStandard match even when their tables, signature or rows differ.
        /// </summary>
        internal bool Equals(SectionParameterSettings other)
        {
            if (this.Label != other.Label)
            {
                return false;
            }

            if (this.Key != other.Key)
            {
                return false;
            }

            if (this.NotStandard != other.NotStandard)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Passes the as-found to as-left copy on to every parameter table in collection order; the
        /// other nested tables and the signature are left alone.
        /// </summary>
        public void CopyAsFoundToAsLeft()
        {
            // With no parameter tables deserialized, the collection is null, so the method returns
            // without doing anything instead of throwing.
            if (this.ParamSettingsTables == null)
            {
                return;
            }

            foreach (ParameterSettingsTable item in this.ParamSettingsTables)
            {
                item.CopyAsFoundToAsLeft();
            }
        }

        /// <summary>
        /// The reverse of CopyAsFoundToAsLeft, with the same null guard; it runs each table's
        /// as-left to as-found copy.
        /// </summary>
        public void CopyAsLeftToAsFound()
        {
            if (this.ParamSettingsTables == null)
            {
                return;
            }

            foreach (ParameterSettingsTable item in this.ParamSettingsTables)
            {
                item.CopyAsLeftToAsFound();
            }
        }
    }
}
