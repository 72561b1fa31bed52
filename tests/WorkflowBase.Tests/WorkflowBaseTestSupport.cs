/*
 * Shared support for the workflow tests. Dsm builds faked core, arm and DSM services around one
 * connected device. Its settable properties (core state, rights XML, document type, device list,
 * upload result) are read by the fakes at call time. Activities acts as the activity factory: it
 * builds the registered activity for a workflow item type, falls back to a Step named after the
 * type, and keeps everything it built. Step writes a pass or fail section to any file handler it
 * was given. Certificate and CertificateFiles generate a two-test certificate from the collected
 * report and export it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.CustomerReportFunctions.CustomerReportItems;
using PRIRONOR.Calralio.CustomerReportFunctions.Interfaces;
using PRIRONOR.Calralio.CustomerReportGenerators;
using PRIRONOR.Calralio.CustomerReportGenerators.StdSerializer;
using PRIRONOR.Calralio.DSM;
using PRIRONOR.Calralio.DSM.Arm.V1;
using PRIRONOR.Calralio.Tests;
using PRIRONOR.Calralio.WorkflowBase.CustomerReportFileHandler;
using PRIRONOR.Calralio.WorkflowBase.CustomerReportXmlGenerators.CertificateReport;
using PRIRONOR.Calralio.WorkflowBase.WorkflowPro.Report;
using Xunit;

// The file handlers keep the device and the report type in static fields, as the program does; the
// tests therefore run one after the other.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PRIRONOR.Calralio.WorkflowBase.Tests
{
    /// <summary>
    /// The connected device, the DSM session and the arm service the handlers and dashboards talk to.
    /// </summary>
    public class Dsm
    {
        /// <summary>
        /// The one faked device; BinPath uses DeviceId in the bin file name.
        /// </summary>
        public const long DeviceId = 42;
        public const string SerialNumber = "B123456789";

        /// <summary>
        /// The fakes close over these properties, so a test can change them after construction and
        /// later calls see the new values.
        /// </summary>
        public CoreState CoreState { get; set; } = CoreState.Connected;

        /// <summary>
        /// Returned by GetRightsManagementDataAsync. Under Rights it has a Certificate element but
        /// no Report element.
        /// </summary>
        public string Rights { get; set; } = "<DRM><UserDetails><SignatureFile>c2lnbg==</SignatureFile></UserDetails><Rights><Certificate>True</Certificate></Rights></DRM>";

        /// <summary>
        /// Returned by GetDsmDevices; it starts as the single device built below.
        /// </summary>
        public IDsmDevice[] DevicesInDsm { get; set; }

        public ServiceDocumentType DocumentType { get; set; } = new ServiceDocumentType { Name = "Certificate" };

        /// <summary>
        /// The upload fake returns this value; the file name is logged whether or not the upload
        /// succeeds.
        /// </summary>
        public bool UploadSucceeds { get; set; } = true;

        /// <summary>
        /// Holds the fourth argument of each AddServiceFileAsync call, which the tests compare with
        /// the report path.
        /// </summary>
        public List<string> Uploads { get; } = new List<string>();

        public ICore Core { get; }

        public IArmService Arm { get; }

        public IDsmService DsmService { get; }

        public Dsm()
        {
            // Touching the test folder first points the export folder of the handlers at it.
            Assert.True(Directory.Exists(TestEnvironment.AppData));
            // Fakes are built from maps of member names, with property getters keyed as get_Name.
            // The customer, device, context, user and session are chained so that
            // Core.Context.DsmDevice and Core.Session.User reach them.
            var customer = Fake<IDsmCustomer>.Create(new Dictionary<string, Func<object[], object>> { { "get_Id", a => "C-7" } });
            var device = Fake<IDsmDevice>.Create(new Dictionary<string, Func<object[], object>>
            {
                { "get_Id", a => DeviceId }, { "get_SerialNumber", a => SerialNumber }, { "get_ModelName", a => "XPR" }, { "get_DsmCustomer", a => customer },
            });
            DevicesInDsm = new[] { device };
            var context = Fake<IContext>.Create(new Dictionary<string, Func<object[], object>> { { "get_DsmDevice", a => device } });
            var user = Fake<IDsmUser>.Create(new Dictionary<string, Func<object[], object>> { { "get_TechnicianId", a => "T-1" } });
            var session = Fake<IDsmSession>.Create(new Dictionary<string, Func<object[], object>> { { "get_User", a => user } });
            Core = Fake<ICore>.Create(new Dictionary<string, Func<object[], object>>
            {
                { "get_Context", a => context }, { "get_Session", a => session }, { "get_CoreState", a => CoreState },
            });
            // Each async member returns an already completed task.
            Arm = Fake<IArmService>.Create(new Dictionary<string, Func<object[], object>>
            {
                { "GetRightsManagementDataAsync", a => Task.FromResult(Rights) },
                { "GetUserInformationAsync", a => Task.FromResult(new UserInformation { TechnicianID = "T-1" }) },
                { "GetServiceDocumentTypeAsync", a => Task.FromResult(DocumentType) },
                { "AddServiceFileAsync", a => { Uploads.Add((string)a[3]); return Task.FromResult(UploadSucceeds); } },
            });
            DsmService = Fake<IDsmService>.Create(new Dictionary<string, Func<object[], object>> { { "GetDsmDevices", a => Task.FromResult(DevicesInDsm) } });
        }
    }

    /// <summary>
    /// Creates the activities of workflow items by their type, as the program's container does.
    /// </summary>
    public class Activities : IActivityFactory
    {
        /// <summary>
        /// One creator per type; calling Add again for the same type replaces the earlier creator.
        /// </summary>
        private readonly Dictionary<Type, Func<IActivity>> _creators = new Dictionary<Type, Func<IActivity>>();

        public List<IActivity> Created { get; } = new List<IActivity>();

        /// <summary>
        /// Returns this so that registrations can be chained.
        /// </summary>
        public Activities Add<T>(Func<IActivity> create)
        {
            _creators[typeof(T)] = create;
            return this;
        }

        public IActivity CreateActivity(Type type)
        {
            // Types without a creator get a Step named after the type. WorkflowProTests relies on
            // this for its plain Leveling, Calibration and Linearity classes.
            var activity = _creators.TryGetValue(type, out var create) ? create() : new Step(type.Name);
            // Every built activity is kept in creation order, which Last<T> reads.
            Created.Add(activity);
            return activity;
        }

        public string GetActivityDisplayName(Type type) => type.Name;

        /// <summary>
        /// Enumerable.Last throws InvalidOperationException when no activity of type T was built.
        /// </summary>
        public T Last<T>() => Created.OfType<T>().Last();
    }

    /// <summary>
    /// A test or adjustment step of a device: when it ends it writes its outcome into the customer
    /// report under its own name, as the device parts' test activities do.
    /// </summary>
    public class Step : BaseActivity, IReportActivity
    {
        /// <summary>
        /// Stays null until SetCustomerReportFileHandler is called. Complete then writes nothing
        /// but still sets the result and raises Completed.
        /// </summary>
        private ICustomerReportFileHandler _files;

        public Step(string name)
        {
            Name = name;
        }

        public override string Name { get; }

        public void SetCustomerReportFileHandler(ICustomerReportFileHandler customerReportFileHandler)
        {
            _files = customerReportFileHandler;
        }

        /// <summary>
        /// A given reportEntry is written as it is. Otherwise a section with the step name as both
        /// id and title is written.
        /// </summary>
        public void Complete(ExecutorResult result, ICustomerReportItem reportEntry = null)
        {
            Result = result;
            // Failed maps to Fail and every other result maps to Pass; the enum name becomes the
            // section value.
            _files?.AddDataToFile(reportEntry ?? new Section(Name, Name, (result == ExecutorResult.Failed ? ExecutorResult.Fail : ExecutorResult.Pass).ToString()));
            RaiseCompleted();
        }
    }

    /// <summary>
    /// The tests a certificate covers.
    /// </summary>
    public enum CertificateTest
    {
        Eccentricity,
        Linearity
    }

    /// <summary>
    /// A certificate of the two tests, written with the certificate serializers.
    /// </summary>
    public class Certificate : CertificateBaseReport
    {
        /// <summary>
        /// Empty subclasses of the certificate serializers, registered in GetXmlGenerator.
        /// </summary>
        private class Sections : CertificateSectionSerializer
        {
        }

        private class Tables : CertificateTableSerializer
        {
        }

        public Certificate(ICustomerReport customerReport) : base(customerReport)
        {
        }

        /// <summary>
        /// The certificate base is handed this enum's type as its test list.
        /// </summary>
        protected override Type TestTypeEnum => typeof(CertificateTest);

        protected override string FrontPageTitle => "Calibration certificate";

        protected override string ProcedureText => "Tested as found & as left";

        /// <summary>
        /// Returns the as-found sections first and then the as-left ones, each in its dictionary's
        /// enumeration order. A negative index is skipped. For example, found {A:3, B:-1} and left
        /// {A:5} gives content children 3 and 5.
        /// </summary>
        protected override List<Section> GetMergedAsFoundAsLeftSections(ICustomerReportItem content, Dictionary<object, int> lastAsFoundIndex, Dictionary<object, int> lastAsLeftIndex)
        {
            return lastAsFoundIndex.Values.Concat(lastAsLeftIndex.Values).Where(i => i >= 0).Select(i => (Section)content.getChild(i)).ToList();
        }

        protected override XmlGenerator GetXmlGenerator(string filename, ICustomerReport inReport)
        {
            // Section, Table and Title items get their serializers under those keys.
            var generator = new CertificateBaseProXmlGenerator(filename, inReport);
            generator.AddSerializer("Section", new Sections());
            generator.AddSerializer("Table", new Tables());
            generator.AddSerializer("Title", new XMLSerializer());
            return generator;
        }

        protected override Section CreateSectionBeforeRemarks(int startIndexOfSection)
        {
            // The section placed before the remarks has an empty id and an empty title.
            return new Section(string.Empty, string.Empty);
        }
    }

    /// <summary>
    /// The device's certificate file handler: it writes the certificate of the collected report and
    /// hands it to DSM.
    /// </summary>
    public class CertificateFiles : CustomerReportBaseFileHandler
    {
        public CertificateFiles(ICore core, IArmService armService) : base(core, armService)
        {
        }

        public string ReportPath => GetFinalizedReportPath();

        /// <summary>
        /// Sits in the report's folder; its name joins device id 42 and the current report type
        /// with an underscore and ends in .bin.
        /// </summary>
        public string BinPath => Path.Combine(Path.GetDirectoryName(ReportPath), Dsm.DeviceId + "_" + GetActTypeOfCustomerReport() + ".bin");

        /// <summary>
        /// The typeOfReport argument is not used. The method generates the certificate of the
        /// currently held report into the finalized path and then exports it.
        /// </summary>
        public override async Task CreateDefReportXmlAsync(TypeOfReport typeOfReport)
        {
            new Certificate(GetActCustomerReport()).GenerateReport(GetFinalizedReportPath());
            await ExportReportAsync();
        }
    }
}
