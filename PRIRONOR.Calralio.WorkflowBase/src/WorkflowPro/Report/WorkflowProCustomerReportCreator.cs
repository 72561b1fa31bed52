/*
 * Forms the shared base for writing a customer report as XML. Initialize resets the state, records
 * the report type, fills a map from report item kinds to serializers and returns an empty report
 * to fill. Subclasses implement AssembleFinalReport to turn collected bin data into the final
 * report. WriteFinalReport then passes that report, the prologue, the root tags, the epilogue and
 * the serializer map to a new CertificateBaseProXmlGenerator. The fields are protected so
 * subclasses can change the root element and its attributes before writing.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Xml;

using PRIRONOR.Calralio.CustomerReportFunctions;
using PRIRONOR.Calralio.CustomerReportFunctions.Interfaces;
using PRIRONOR.Calralio.CustomerReportGenerators.StdSerializer;
using PRIRONOR.Calralio.DSM;
using PRIRONOR.Calralio.DSM.Arm.V1;
using PRIRONOR.Calralio.Logging;


namespace PRIRONOR.Calralio.WorkflowBase.WorkflowPro.Report
{
	public abstract class WorkflowProCustomerReportCreator : IWorkflowProCustomerReportCreator
	{
		protected string _XMLPrologue = "<?xml version=\"1.0\" encoding=\"utf-8\"?>";
		protected string _XMLRootNoteName = "ROOT";
		/// <summary>
		/// This is null by default, so the root tag gets no name attribute unless a subclass sets
		/// one.
		/// </summary>
		protected string _XMLRootNoteAttributeName;
		protected string _XMLRootNoteAttributeXmlnsXsi = "http://www.w3.org/2001/XMLSchema-instance";
		protected string _XMLRootNoteAttributeXmlnsXsd = "http://www.w3.org/2001/XMLSchema";
		protected string _XMLRootNoteAttributeXmlnsXsiNoNamespaceSchemaLocation = "INPUT_ROOT.xsd";
		protected string _XMLRootNoteAttributeReportType = "RootReport";
		protected string _XMLEpilogue;
		protected CertificateBaseProXmlGenerator _CertificateBaseProXmlGenerator;
		protected TypeOfReport _ReportType;
		/// <summary>
		/// Keys are report item kind names; Add throws on a duplicate key, so the map must be
		/// cleared before it is filled again.
		/// </summary>
		protected IDictionary<string, IReportItemSerializer> _SerializerDictionary;
		protected ICore _core;
		protected IArmService _armService;

		protected readonly ILogger Logger = new Logger();

		public WorkflowProCustomerReportCreator(ICore core, IArmService armService)
		{
			_core = core;
			_armService = armService;
			_SerializerDictionary = new Dictionary<string, IReportItemSerializer>();
		}

		/// <summary>
		/// Restores the type, prologue, root name and epilogue and empties the serializer map. The
		/// root attribute fields are not touched, so values a subclass set for them survive.
		/// </summary>
		public void Reset()
		{
			_ReportType = default(TypeOfReport);
			_XMLPrologue = "<?xml version=\"1.0\" encoding=\"utf-8\"?>";
			_XMLRootNoteName = "ROOT";
			_XMLEpilogue = null;
			_SerializerDictionary.Clear();
		}

		public virtual ICustomerReport Initialize(TypeOfReport reportType)
		{
			// Reset runs first, so the check compares the default TypeOfReport value with
			// UNDEFINED; when they differ, the method throws instead of setting up.
			Reset();
			if (TypeOfReport.UNDEFINED == _ReportType)
			{
				_ReportType = reportType;
				_XMLPrologue = "<?xml version=\"1.0\" encoding=\"utf-8\"?>";
				_XMLRootNoteName = "ROOT";
				_XMLEpilogue = null;
				SetUpSerializerDictionary(_ReportType);
				return GetNewCustomerReportForFinalFile(_ReportType);
			}
			else
			{
				throw new Exception("Error: Report Type is not supported");
			}
		}

		/// <summary>
		/// Text, Title, Table and the root name ("ROOT" after Reset) share one XMLSerializer, Row
		/// gets its own XMLSerializer, and every other kind shares a single XMLProSerializer.
		/// Because Add is used, an override that registers a key already present throws
		/// ArgumentException.
		/// </summary>
		protected virtual void SetUpSerializerDictionary(TypeOfReport reportType)
		{
			XMLSerializer vSerializer1 = new XMLSerializer();
			XMLProSerializer vSerializer = new XMLProSerializer();
			_SerializerDictionary.Add(_XMLRootNoteName, vSerializer1);
			_SerializerDictionary.Add("Text", vSerializer1);
			_SerializerDictionary.Add("Title", vSerializer1);
			_SerializerDictionary.Add("Section", vSerializer);
			_SerializerDictionary.Add("Table", vSerializer1);
			_SerializerDictionary.Add("OneColumnTable", vSerializer);
			_SerializerDictionary.Add("OneColumnNoGridTable", vSerializer);
			_SerializerDictionary.Add("TwoColumnTable", vSerializer);
			_SerializerDictionary.Add("TwoColumnChecklistTable", vSerializer);
			_SerializerDictionary.Add("TwoColumnNoGridTable", vSerializer);
			_SerializerDictionary.Add("LabeledTwoColumnsWithSpaceTable", vSerializer);
			_SerializerDictionary.Add("LabeledTwoColumnsSplittedWithSpaceTable", vSerializer);
			_SerializerDictionary.Add("ThreeColumnTable", vSerializer);
			_SerializerDictionary.Add("ThreeColumnNoGridTable", vSerializer);
			_SerializerDictionary.Add("ThreeColumnChecklistTable", vSerializer);
			_SerializerDictionary.Add("LabeledThreeColumnsTable", vSerializer);
			_SerializerDictionary.Add("FourColumnTable", vSerializer);
			_SerializerDictionary.Add("FourColumnNoGridTable", vSerializer);
			_SerializerDictionary.Add("LabeledFourColumnsTable", vSerializer);
			_SerializerDictionary.Add("LabeledFourColumnsWithSpaceTable", vSerializer);
			_SerializerDictionary.Add("LabeledFiveColumnsTable", vSerializer);
			_SerializerDictionary.Add("OnePictureTable", vSerializer);
			_SerializerDictionary.Add("TwoPictureTable", vSerializer);
			_SerializerDictionary.Add("Row", new XMLSerializer());
			_SerializerDictionary.Add("OneColumnRow", vSerializer);
			_SerializerDictionary.Add("OneColumnNoGridRow", vSerializer);
			_SerializerDictionary.Add("TwoColumnRow", vSerializer);
			_SerializerDictionary.Add("TwoColumnChecklistTableRow", vSerializer);
			_SerializerDictionary.Add("TwoColumnNoGridRow", vSerializer);
			_SerializerDictionary.Add("LabeledTwoColumnsWithSpaceRow", vSerializer);
			_SerializerDictionary.Add("LabeledTwoColumnsSplittedWithSpaceRow", vSerializer);
			_SerializerDictionary.Add("ThreeColumnRow", vSerializer);
			_SerializerDictionary.Add("ThreeColumnNoGridRow", vSerializer);
			_SerializerDictionary.Add("ThreeColumnChecklistRow", vSerializer);
			_SerializerDictionary.Add("LabeledThreeColumnsRow", vSerializer);
			_SerializerDictionary.Add("FourColumnRow", vSerializer);
			_SerializerDictionary.Add("LabeledFourColumnsRow", vSerializer);
			_SerializerDictionary.Add("LabeledFourColumnsWithSpaceRow", vSerializer);
			_SerializerDictionary.Add("LabeledFiveColumnsRow", vSerializer);
			_SerializerDictionary.Add("OnePictureRow", vSerializer);
			_SerializerDictionary.Add("TwoPictureRow", vSerializer);
			_SerializerDictionary.Add("Signature", vSerializer);
			_SerializerDictionary.Add("PageBreak", vSerializer);
		}


		public TypeOfReport getTypeOfReport()
		{
			return _ReportType;
		}

		/// <summary>
		/// Returns its argument unchanged unless a subclass overrides it.
		/// </summary>
		public virtual TypeOfReport getTypeOfBINReport(TypeOfReport typeOfReport)
		{
			return typeOfReport;
		}

		public virtual void WriteFinalReport(TypeOfReport typeOfReport, string path, ICustomerReport finaleReport)
		{
			// A new generator is created on each call and kept in the field, replacing any earlier
			// one.
			_CertificateBaseProXmlGenerator = new CertificateBaseProXmlGenerator(
				path, finaleReport);
			_CertificateBaseProXmlGenerator.XMLPrologue = _XMLPrologue;
			// Each non-null attribute field adds one attribute in a fixed order. For example, with
			// name "R" and the other defaults, the tag reads <ROOT name="R" xmlns:xsi=...
			// xmlns:xsd=... xsi:noNamespaceSchemaLocation="INPUT_ROOT.xsd"
			// ReportType="RootReport">. Setting a field to null drops that attribute.
			string vRootNoteStart = "<" + _XMLRootNoteName;
			if (_XMLRootNoteAttributeName != null)
				vRootNoteStart = vRootNoteStart + " name=\"" + _XMLRootNoteAttributeName + "\"";
			if (_XMLRootNoteAttributeXmlnsXsi != null)
				vRootNoteStart = vRootNoteStart + " xmlns:xsi=\"" + _XMLRootNoteAttributeXmlnsXsi + "\"";
			if (_XMLRootNoteAttributeXmlnsXsd != null)
				vRootNoteStart = vRootNoteStart + " xmlns:xsd=\"" + _XMLRootNoteAttributeXmlnsXsd + "\"";
			if (_XMLRootNoteAttributeXmlnsXsiNoNamespaceSchemaLocation != null)
				vRootNoteStart = vRootNoteStart + " xsi:noNamespaceSchemaLocation=\"" + _XMLRootNoteAttributeXmlnsXsiNoNamespaceSchemaLocation + "\"";
			if (_XMLRootNoteAttributeReportType != null)
				vRootNoteStart = vRootNoteStart + " ReportType=\"" + _XMLRootNoteAttributeReportType + "\"";
			vRootNoteStart = vRootNoteStart + ">";
			_CertificateBaseProXmlGenerator.XMLRootNoteStart = vRootNoteStart;
			// The closing tag is built from the same root name, so both ends always match.
			_CertificateBaseProXmlGenerator.XMLRootNoteEnd = "</" + _XMLRootNoteName + ">";
			_CertificateBaseProXmlGenerator.XMLEpilogue = _XMLEpilogue;

			// Every serializer in the map is registered with the generator before
			// AssignDefaultSerializers and generateReport run.
			foreach (KeyValuePair<string, IReportItemSerializer> vPair in _SerializerDictionary)
			{
				_CertificateBaseProXmlGenerator.AddSerializer(vPair.Key, vPair.Value);
			}
			
			_CertificateBaseProXmlGenerator.AssignDefaultSerializers();
			_CertificateBaseProXmlGenerator.generateReport();
		}
		public virtual ICustomerReport GetNewCustomerReportForBinFile(TypeOfReport reportType ) {
			return new CustomerReport();
		}
		public virtual ICustomerReport GetNewCustomerReportForFinalFile(TypeOfReport reportType) {
			return new CustomerReport();
		}

		public abstract Task<ICustomerReport> AssembleFinalReport(TypeOfReport reportType, ICustomerReport collectedBinData, ICustomerReport finalReport);

		/// <summary>
		/// Expects the main content as the third child (index 2) with item id "MainContent_Id". Any
		/// other structure logs a debug message and returns null, so callers must handle null.
		/// </summary>
		protected ICustomerReportItem getBinMainContentItem(ICustomerReport collectedBinData) {
			if (((ICustomerReportItem) collectedBinData).getChild(2).getItemId() == "MainContent_Id")
				return ((ICustomerReportItem) collectedBinData).getChild(2);
			Logger.Debug("Your BinFile has a special structure, overwrite getBinMainContentItem(..) ");
			return null;
		}



		protected async Task<string> GetSignatureFile()
		{
			// Without user information, a DsmNoUserException is thrown before the rights data is
			// requested.
			UserInformation userInformation = await _armService.GetUserInformationAsync();
			if (userInformation == null)
				throw new DsmNoUserException();
			var rightsManagementData =
				await _armService
					.GetRightsManagementDataAsync(userInformation.TechnicianID, ServiceTools.TechnicianSkill);
			var doc = new XmlDocument();
			// The rights data is parsed as XML, so malformed text makes LoadXml throw an
			// XmlException.
			doc.LoadXml(rightsManagementData);
			// The path starts at the document, so the node must sit under a DRM root element in
			// UserDetails. If it is absent, a DsmServiceProviderException is thrown; otherwise the
			// node's inner text is returned.
			XmlNode signatureNode = doc.SelectSingleNode(@"DRM/UserDetails/SignatureFile");

			if (signatureNode == null)
				throw new DsmServiceProviderException();

			return signatureNode.InnerText;
		}
	}
}
