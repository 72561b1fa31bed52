/*
 * Runs a Cellula test on a connected device and turns the device's result files into an
 * ExecutorResult and slide collections. ExecuteMethod checks the core state and connection,
 * cancels any earlier method, starts a polling loop and then starts the device method, whose state
 * events drive MethodExecutorState. The loop, pausing 50 ms between passes, reacts to that state:
 * on cancellation it cleans up, and on ReadingResultState it pulls the result files into the
 * certificate temp folder and evaluates them. Several files are read as six slide XML files by
 * GenerateResultData; a single file is judged by CellulaTableHelper. _method, _stopWorker and
 * _workerGeneration are shared between the caller and the loop's thread-pool task.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Linq;
using Newtonsoft.Json;
using System.Linq;
using System.IO;

using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.AnaNewDevices.Cellula.BaseClasses.Util;
using PRIRONOR.Calralio.AnaNewDevices.Cellula.CustomerReportXmlGenerators;
using PRIRONOR.Calralio.AnaNewDevices.Cellula.PerformanceTests.TestWithSlides;
using PRIRONOR.Calralio.AnaNewDevices.Cellula.Properties;
using PRIRONOR.Calralio.Logging;
using PRIRONOR.Calralio.Record;
using ServiceInterface;
using ILogger = PRIRONOR.Calralio.Logging.ILogger;

namespace PRIRONOR.Calralio.AnaNewDevices.Cellula.BaseClasses.Executor
{
  /// <summary>
  /// State and result changes raise property-changed notifications, and they can come from the
  /// polling task's thread as well as the caller's.
  /// </summary>
  public class MethodExecutor : ObservableObject, IMethodExecutor
  {
    private static readonly ILogger Logger = new Logger();

    private readonly ICore _core;
    private readonly IDeviceCommunication _deviceCommunication;
    private readonly IRecordService _recordService;
    private IMethod _method;

    /// <summary>
    /// Set true by CancelMethod, CleanupMethod and the loop itself on reaching ReadingResultState;
    /// the loop leaves at its next condition check.
    /// </summary>
    private bool _stopWorker;
    /// <summary>
    /// Each loop captures this value and stops when it differs. Example: a first loop captures 1, a
    /// later StartBackgroundWorker makes it 2, and the first loop exits at its next check.
    /// </summary>
    private volatile int _workerGeneration;
    private string _errorMessageFromDevice;
    private MethodExecutorState _methodExecutorState = MethodExecutorState.InitializeState;
    private ExecutorResult _result;
    /// <summary>
    /// For a single result file this becomes that file's full path; for several files it stays the
    /// folder holding them.
    /// </summary>
    private string actTestResultPath = "";
    /// <summary>
    /// Folder that GenerateResultData reads the six slide files from; set while files are pulled.
    /// </summary>
    private string PerformanceTestPath = "";
    /// <summary>
    /// Indexed by the numeric value of TestType when slides are checked, so CellulaTest values 0, 1
    /// and 2 expect these names in that order.
    /// </summary>
    private List<string> TestSlideName = new List<string>() { "PV_Test_Slide_1E5", "PV_Test_Slide_1E6", "PV_Test_Slide_5E6" };

    public CellulaTest TestType { get; private set; }

    public string ResultFilename { get; private set; }

    public string ErrorMessageFromDevice => _errorMessageFromDevice;

    public ObservableCollection<ISlideTestResults> SlideTestResultsCollection { get; set; } = new ObservableCollection<ISlideTestResults>();

    public ObservableCollection<ISlideTestData> SlideTestDataCollection { get; set; } = new ObservableCollection<ISlideTestData>();

    public MethodExecutorState MethodExecutorState
    {
      get => _methodExecutorState;
      set
      {
        // The getter is read before the field is assigned, so the log shows the old and new
        // values.
        Logger.Debug(string.Format("MethodExecutorState changed from {0} to {1}.", MethodExecutorState, value));
        _methodExecutorState = value;
        // Raised on every set, even when the value does not change.
        RaisePropertyChanged("MethodExecutorState");
      }
    }

    public ExecutorResult Result
        {
      get => _result;
      private set
      {
        _result = value;
        RaisePropertyChanged("Result");
      }
    }

    public MethodExecutor(ICore core, IDeviceCommunication deviceCommunication, IRecordService recordService)
    {
      _core = core;
      _deviceCommunication = deviceCommunication;
      _recordService = recordService;
      // Goes through the property so the initial state is logged and announced.
      MethodExecutorState = MethodExecutorState.InitializeState;
    }

    /// <summary>
    /// The core-state check and the connection check sit outside the try, so
    /// ConnectionRequiredException and connection errors reach the caller; only failures from
    /// starting the method are turned into a state and a Failed result.
    /// </summary>
    public async Task ExecuteMethod(CellulaTest testType, List<string> configFileFullPathList, CancellationToken cancellationToken)
    {
      Result = ExecutorResult.None;
      if (_core.CoreState != CoreState.PluginLoaded)
      {
        throw new ConnectionRequiredException();
      }
      this.MethodExecutorState = MethodExecutorState.PreparingDeviceBeforeExecuting;
      await _deviceCommunication.PerformConnectionCheck(cancellationToken);

      // Disposes of any earlier method so its events stop and its loop's _stopWorker check ends it
      // before a new one starts.
      CancelMethod();
      
      try
      {
        _method = null;
        TestType = testType;
        _recordService.StartRecord(this.GetType().FullName);

        MethodExecutorState = MethodExecutorState.InitializeState;
        // The loop is started before _method is assigned; its passes do nothing while _method is
        // null, so it begins working once the next line returns the method.
        StartBackgroundWorker(cancellationToken);
        _method = await _deviceCommunication.ExecuteMethodAsync(cancellationToken, CellulaConstants.MethodName[testType], string.Empty);
        _method.RegisterEventHandler(Method_StateChanged);

      }
      catch (Exception exception)
      {
        Logger.Error(exception.Message);
        _errorMessageFromDevice = exception.Message;
        // If the method crashed..
        if (exception.Message == "The operation failed on the device")
        {
          MethodExecutorState = MethodExecutorState.ExecuteMethodErrorState;
          Result = ExecutorResult.Failed;
        }
        else
        {
          MethodExecutorState = MethodExecutorState.ErrorState;
          Result = ExecutorResult.Failed;
        }
      }

    }

    /// <summary>
    /// Shares ExecuteMethod's checks and cancellation but starts a software update with the given
    /// file instead of a method: no polling loop and no event handler, so on success the state
    /// stays RunningState and Result stays None.
    /// </summary>
    public async Task InitiatBackup(CancellationToken cancellationToken, string fileName)
    {
      Result = ExecutorResult.None;
      if (_core.CoreState != CoreState.PluginLoaded)
      {
        throw new ConnectionRequiredException();
      }
      this.MethodExecutorState = MethodExecutorState.PreparingDeviceBeforeExecuting;
      await _deviceCommunication.PerformConnectionCheck(cancellationToken);
      CancelMethod();

      try
      {
        _method = null;
        _recordService.StartRecord(this.GetType().FullName);

        MethodExecutorState = MethodExecutorState.RunningState;
        await _deviceCommunication.StartSoftwareUpdate(cancellationToken, fileName);
      }
      catch (Exception exception)
      {
        Logger.Error(exception.Message);
        _errorMessageFromDevice = exception.Message;
        if (exception.Message == "The operation failed on the device")
        {
          MethodExecutorState = MethodExecutorState.ExecuteMethodErrorState;
          Result = ExecutorResult.Failed;
        }
        else
        {
          MethodExecutorState = MethodExecutorState.ErrorState;
          Result = ExecutorResult.Failed;
        }
      }

    }

    public void Cancel()
    {
      CancelMethod();
    }

    /// <summary>
    /// Does nothing when no method is running. Errors from the device-side Cancel are swallowed so
    /// that cleanup still runs.
    /// </summary>
    private void CancelMethod()
    {
      Logger.Debug("Cancel started.");
      if (_method != null)
      {
        _stopWorker = true;

        try
        {
          Logger.Debug("_method.Cancel() started.");
          _method.Cancel();
          Logger.Debug("_method.Cancel() finished.");
        }
        catch
        {
          Logger.Debug("_method.Cancel() error encountered!");
        }

        CleanupMethod();
        _method = null;
      }
      Logger.Debug("Cancel finished.");
    }

    public void Cleanup()
    {
      CleanupMethod();
    }

    /// <summary>
    /// The handler is removed before Cleanup so no further state events change MethodExecutorState;
    /// _stopWorker ends the polling loop. Errors from the device-side Cleanup are logged and
    /// swallowed.
    /// </summary>
    private void CleanupMethod()
    {
      Logger.Debug("Cleanup started.");
      if (_method != null)
      {
        _stopWorker = true;
        _method.DeregisterEventHandler(Method_StateChanged);

        try
        {
          Logger.Debug("_method.Cleanup() started.");
          _method.Cleanup();
          Logger.Debug("_method.Cleanup() finished.");
        }
        catch
        {
          Logger.Debug("_method.Cleanup() error encountered!");
        }
        _method = null;
      }

      Logger.Debug("Cleanup finished.");
    }

    /// <summary>
    /// Maps device method states onto MethodExecutorState. Done moves to ReadingResultState only
    /// from RunningState, which is what makes the loop read results; any state other than Running,
    /// Done and Null cancels. Exceptions are logged, not rethrown.
    /// </summary>
    private void Method_StateChanged(object sender, MethodStateEventArgs e)
    {
      try
      {
        var state = e.State;
        Logger.Debug(string.Format("Method state changed to: {0}", e.State));
        switch (state)
        {
          case MethodState.Running:
            MethodExecutorState = MethodExecutorState.RunningState;
            break;
          case MethodState.Done:
            if (MethodExecutorState == MethodExecutorState.RunningState)
            {
              MethodExecutorState = MethodExecutorState.ReadingResultState;
            }
            break;
          case MethodState.Null:
            // For these five check tests a Null state counts as running; for other tests Null
            // cancels only a running method.
            if (TestType == CellulaTest.WiFiModuleCheck || TestType == CellulaTest.BatteryStateReadout
              || TestType == CellulaTest.FanCheck || TestType == CellulaTest.MicroscopeSensorCheck
               || TestType == CellulaTest.LightSourceCheck)
            {
              MethodExecutorState = MethodExecutorState.RunningState;
              break;
            }
            if (MethodExecutorState == MethodExecutorState.RunningState)
            {
              MethodExecutorState = MethodExecutorState.MethodCancelledState;
            }
            break;
          default:
            MethodExecutorState = MethodExecutorState.MethodCancelledState;
            break;
        }
      }
      catch (Exception exception)
      {
        Logger.Error(exception);
      }
    }

    /// <summary>
    /// while Backgroundworker is active, the device is busy,
    /// disable certain command
    /// </summary>
    /// <param name="cancellationToken"></param>
    private void StartBackgroundWorker(CancellationToken cancellationToken)
    {
      // Incrementing first makes any earlier loop see a changed generation; _stopWorker is reset
      // because a preceding cancel set it.
      _workerGeneration++;
      _stopWorker = false;

      // Returns as soon as the task is scheduled; the task is not awaited.
      BackgroundWorker(50, cancellationToken);
    }

    /// <summary>
    /// Validates against the file's DTD. Only an XmlSchemaException turns into null; any other
    /// error, such as a missing file, propagates to the caller.
    /// </summary>
    private XmlDocument LoadAndValidate(string fileName)
    {
      // set the validation settings.
      XmlReaderSettings settings = new XmlReaderSettings();
      settings.IgnoreComments = true;
      settings.ValidationType = ValidationType.DTD;

      // create the reader.
      using (XmlReader reader = XmlReader.Create(fileName, settings))
      {
        // read the file into the XmlDocument.
        try
        {
          XmlDocument document = new XmlDocument();
          document.Load(reader);
          return document;
        }
        catch (System.Xml.Schema.XmlSchemaException)
        {
          // exception -> return null
          return null;
        }
      }
    }

    private void EvaluateMainResult()
    {
      // reader settings
      XmlReaderSettings settings = new XmlReaderSettings();
      settings.IgnoreWhitespace = true;
      settings.IgnoreComments = true;
      // Cleared first so a repeated evaluation does not add to the previous run's entries.
      SlideTestDataCollection.Clear();
      SlideTestResultsCollection.Clear();

      try
      {
        GenerateResultData();
      }
      catch (Exception)
      {
        // Any exception from GenerateResultData, including a missing slide file, ends here as
        // MethodCancelledState; Result keeps whatever value it had.
        MethodExecutorState = MethodExecutorState.MethodCancelledState;
      }
    }

    /// <summary>
    /// Reads SANCACDPVKSlide_0.xml to SANCACDPVKSlide_5.xml, records each file's overall_status and
    /// the slide and device details stored as JSON in its parameters, and sets Result to Passed
    /// only if every recorded status is "1" and every recorded test name matches the expected
    /// slide.
    /// </summary>
    private void GenerateResultData()
    {

      List<string> overallResults = new List<string>();
      List<string> selectedSlideTests = new List<string>();

      for (int i = 0; i < 6; i++)
      {
        ISlideTestData slideTestData = new SlideTestData();

        ISlideTestResults slideTestResults = new SlideTestResults();

        // Example: for i = 2 the file is "SANCACDPVKSlide_2.xml" inside PerformanceTestPath.
        string fileName = PerformanceTestPath + "\\SANCACDPVKSlide_" + i + ".xml";

        // A missing file throws here, outside the inner try, which aborts the whole loop.
        XmlDocument document = LoadAndValidate(fileName);

        XmlNode node = document?.SelectSingleNode("//param[@name='overall_status']");

        // Repetitions are 1-based: file 0 is repetition "1".
        slideTestResults.Repetition = (i + 1).ToString();

        // A valid file without overall_status adds nothing to overallResults, so it cannot fail the run
        // on its own.
        if (node != null)
        {
          overallResults.Add(node.InnerText);
          // Only the exact text "1" passes; "1.0" or " 1" fail.
          slideTestResults.OverallStateString = (node.InnerText == "1") ? CellulaText.Passed : CellulaText.Failed;
          slideTestResults.OverallState = node.InnerText == "1";
        }
        else if (document == null)
        {
          // An empty entry never equals "1", so a file that failed validation fails the run.
          overallResults.Add(string.Empty);
          slideTestResults.OverallStateString = CellulaText.Failed;
          slideTestResults.OverallState = false;
        }
        try
        {
          // With a null document the list is null and the block is skipped. With fewer than three
          // matches the indexer returns null, and the exception from reading its text is caught
          // below, setting MethodCancelledState while the slide's partial results are still added.
          XmlNodeList PVKResultNode = document?.SelectNodes("/pdk-db/resources/record/param-list/param/item/record/param-list/param");

          if (PVKResultNode != null)
          {
            // The second matched parameter holds JSON, converted to XML so its values can be found
            // by XPath.
            XmlDocument json = JsonConvert.DeserializeXmlNode(PVKResultNode[1].InnerText);

            XmlNode item = json?.SelectSingleNode("//test_name");
            if (item != null)
            {
              selectedSlideTests.Add(item.InnerText);
              slideTestData.Id = item.InnerText;
            }

            // All fields from here on come from the third parameter; its test_name overrides the
            // Id set above, and both names are added to the slide check.
            json = JsonConvert.DeserializeXmlNode(PVKResultNode[2].InnerText);

            item = json?.SelectSingleNode("//test_name");
            if (item != null)
            {
              selectedSlideTests.Add(item.InnerText);
              slideTestData.Id = item.InnerText;
            }

            item = json?.SelectSingleNode("//SERIAL_NUMBER");
            if (item != null)
            {
              slideTestData.SerialNumber = item.InnerText;
            }

            item = json?.SelectSingleNode("//LOT_NUMBER");
            if (item != null)
            {
              slideTestData.LotNumber = item.InnerText;
            }

            item = json?.SelectSingleNode("//NOMINAL_REFERENCE_CONCENTRATION");
            if (item != null)
            {
              slideTestData.NominalReferenceConcentration = item.InnerText;
            }

            // XPath names match whole element names, so "//REFERENCE_CONCENTRATION" does not hit
            // NOMINAL_REFERENCE_CONCENTRATION, nor "//TOLERANCE" RFID_TOLERANCE; the first match
            // in document order is used.
            item = json?.SelectSingleNode("//REFERENCE_CONCENTRATION");
            if (item != null)
            {
              slideTestData.ReferenceConcentration = item.InnerText;
            }

            item = json?.SelectSingleNode("//RFID_TOLERANCE");
            if (item != null)
            {
              slideTestData.RfidTolerance = item.InnerText;
            }

            item = json?.SelectSingleNode("//TOTAL");
            if (item != null)
            {
              // Rounded to a whole number, for example "1234.6" becomes "1235".
              slideTestResults.Total = ConvertDoubleToIntString(item.InnerText);
            }

            item = json?.SelectSingleNode("//DIFFERENCE_CONCENTRATION");
            if (item != null)
            {
              slideTestResults.DifferenceConcentration = ConvertDoubleToIntString(item.InnerText);
            }

            item = json?.SelectSingleNode("//TOLERANCE");
            if (item != null)
            {
              slideTestResults.Tolereance = item.InnerText;
            }

            item = json?.SelectSingleNode("//TIMESTAMP_COMPLETE");
            if (item != null)
            {
              slideTestResults.TimeStamp = item.InnerText;
            }

            item = json?.SelectSingleNode("//APP_ALGO_VERSION");
            if (item != null)
            {
              slideTestResults.AppAlgoVersion = item.InnerText;
            }

            item = json?.SelectSingleNode("//APP_VERSION");
            if (item != null)
            {
              slideTestResults.AppVersion = item.InnerText;
            }

            item = json?.SelectSingleNode("//DEVICE_HARDWARE_VERSION");
            if (item != null)
            {
              slideTestResults.DeviceHardwareVersion = item.InnerText;
            }

            item = json?.SelectSingleNode("//DEVICE_SERIAL_NUMBER");
            if (item != null)
            {
              slideTestResults.DeviceSerialnumber = item.InnerText;
            }

            item = json?.SelectSingleNode("//PLATFORM_VERSION");
            if (item != null)
            {
              slideTestResults.DevicePlatformVersion = item.InnerText;
            }
            try
            {
              // Takes the first PVK element; casting a missing YEAR or MONTH to int throws, as
              // does reading a missing PVK, and both end in "N/A" through the catch.
              var expiryDate = XElement.Parse(json.OuterXml).Descendants("PVK").Select(pvk => new { Year = (int)pvk.Element("EXPIRY_DATE")?.Element("YEAR"), Month = (int)pvk.Element("EXPIRY_DATE")?.Element("MONTH") }).FirstOrDefault();

              // Month first, unpadded, as in "7 - 2031".
              slideTestData.ExpiryDate = $"{expiryDate.Month} - {expiryDate.Year}";
            }
            catch (Exception)
            {
              slideTestData.ExpiryDate = CellulaText.NA;
            }
          }
        }
        catch (Exception)
        {
          MethodExecutorState = MethodExecutorState.MethodCancelledState;
        }

        // Add slide test data only if its not already added 
        if (i == 0)
        { 
          SlideTestDataCollection.Add(slideTestData); 
        }

        SlideTestResultsCollection.Add(slideTestResults);
      }
      // All returns true on an empty list, so a run where no file yielded a test name passes this
      // check.
      bool isCorrectSlideUsed = selectedSlideTests.All(o => o == TestSlideName[(int)this.TestType]);
      // && binds tighter than ?:, so both conditions must hold for Passed; an empty overallResults
      // also counts as all "1".
      Result = overallResults.All(x => x == "1") && isCorrectSlideUsed ? ExecutorResult.Passed : ExecutorResult.Failed;

      if (!isCorrectSlideUsed)
      {
        // A wrong slide gives Result Failed and this state together.
        this.MethodExecutorState = MethodExecutorState.WrongTestSlideUsed;
      }
    }

    /// <summary>
    /// Example: "12.5" rounds to "12" and "13.5" to "14", because Math.Round rounds halves to even.
    /// The invariant culture decides the decimal separator.
    /// </summary>
    private string ConvertDoubleToIntString(string input)
    {
      // NumberStyles.Any also accepts thousands separators and exponents, so "1,234.5" parses to
      // 1234.5 and rounds to "1234". Text that fails to parse yields the literal message, which is
      // stored as the field's value.
      if (double.TryParse(input, NumberStyles.Any, CultureInfo.InvariantCulture, out var doubleValue))
      {
        // Round to the nearest whole number
        doubleValue = Math.Round(doubleValue, 0);

        // Convert double to int and then to string
        return ((int)doubleValue).ToString();
      }

      // Handle invalid input
      return "Invalid number format";
    }


    /// <summary>
    /// Polls the shared state until cancelled, stopped or superseded. Cancelling the token during
    /// either delay throws: inside the try it first sets ErrorState and Result Error, and the
    /// following delay then ends the task.
    /// </summary>
    private void BackgroundWorker(int milliseconds, CancellationToken cancellationToken)
    {
      int generation = _workerGeneration;
      Task.Run(async () =>
      {
        while ((!cancellationToken.IsCancellationRequested) && (!_stopWorker) && (generation == _workerGeneration))
        {
          IMethodResult[] methodResults = null;
          try
          {
            if (_method != null)
            {
              // Read once per pass so both checks see the same value while events may change it
              // concurrently.
              var state = MethodExecutorState;
              if (state == MethodExecutorState.MethodCancelledState)
              {
                // Cleanup comes before the state reset, and the break ends this loop for good.
                CleanupMethod();
                MethodExecutorState = MethodExecutorState.InitializeState;
                break;
              }

              if (state == MethodExecutorState.ReadingResultState)
              {
                // Makes this the last pass: every branch below breaks or falls through to the loop
                // condition, which then fails.
                _stopWorker = true;
                // Waits two seconds so the device has finished writing its result files.
                await Task.Delay(2000, cancellationToken); // wait for 2 secoond so the device has wrote the result on the file system.
                if ((_method != null) && (_method.GetError() != MethodError.NoError))
                {
                  CleanupMethod();
                  Result = ExecutorResult.Error;
                  MethodExecutorState = MethodExecutorState.MethodCancelledState;
                  break;
                }

                IMethodResult[] results = null;
                if (_method != null)
                {
                  results = _method.GetResults().ToArray();
                  methodResults = results;
                }

                string destinationPath = CommonBaseConstants.CertificateTempPath;

                if (!Directory.Exists(destinationPath))
                {
                  Directory.CreateDirectory(destinationPath);
                }

                // Null only when _method was cleared while the results were being read; an empty
                // array passes here and fails at the None check below.
                if (results == null)
                {
                  _errorMessageFromDevice = AquariusText.NoResultFilesFound;
                  Result = ExecutorResult.Error;
                  MethodExecutorState = MethodExecutorState.ErrorState;
                  CleanupMethod();
                  break;
                }

                Logger.Debug($"Total files: {methodResults.Length}");
                string fileNameWithResult = string.Empty;

                for (int i = 0; i < methodResults.Length; i++)
                {
                  var fileName = methodResults[i].FileName;
                  string dynamicPath = destinationPath;
                  // Example: TestType FanCheck and "x.xml" give "FanCheck.xml"; ResultFilename
                  // gets this name while the pulled copy keeps the device's own file name.
                  string fileNameForTransfer = $"{TestType.ToString()}{Path.GetExtension(fileName)}";

                  // With several files they go into a subfolder named after the test type.
                  if (methodResults.Length > 1)
                  {
                    dynamicPath = Path.Combine(destinationPath, TestType.ToString());
                  }
                  // Case-sensitive match anywhere in the name; the last matching file wins.
                  if (fileName.Contains(".xml"))
                  {
                    fileNameWithResult = fileNameForTransfer;
                    ResultFilename = fileNameForTransfer;
                  }
                  if (!Directory.Exists(dynamicPath))
                  {
                    Directory.CreateDirectory(dynamicPath);
                    // Deleting all unnecessary old results files so they won't cause problems in the performanceTest form
                  }
                  else if (i == 0 && methodResults.Length > 1)
                  {
                    // Done only for the first file so stale results from earlier runs are removed
                    // without deleting files pulled in this same loop.
                    Directory.Delete(dynamicPath, true);
                    Directory.CreateDirectory(dynamicPath);
                  }

                  PerformanceTestPath = dynamicPath;
                  actTestResultPath = dynamicPath;

                  string newFullPath = $"{Path.Combine(dynamicPath, results[i].FileName)}";

                  await _deviceCommunication.PullFile(cancellationToken, DeviceFileSystem.Results,
                           results[i].FileName, newFullPath);

                  if (methodResults.Length == 1)
                  {
                    // For a single file CellulaTableHelper reads this file path; for several it is
                    // never reached and the folder remains.
                    actTestResultPath = newFullPath;
                  }
                }
                if (methodResults.Length > 1)
                {
                  // Runs only for several files; it sets Result itself, so the helper below is
                  // skipped unless it left Result None.
                  EvaluateMainResult();
                }

                try
                {
                  // Without an .xml result file neither the helper nor cleanup runs here, and the
                  // None check below reports the error.
                  if (fileNameWithResult != string.Empty)
                  {
                    if (Result == ExecutorResult.None)
                    {
                      Result = CellulaTableHelper.GetExecutorResultFromResultFile(actTestResultPath);
                    }
                    CleanupMethod();
                  }
                }
                catch
                {
                  _errorMessageFromDevice = AquariusText.ErrorReadingResultFile;
                  Result = ExecutorResult.Error;
                  CleanupMethod();
                  MethodExecutorState = MethodExecutorState.ReadingResultError;
                  break;
                }
                // None here means no .xml file was pulled or the helper produced no result.
                if (Result == ExecutorResult.None)
                {
                  _errorMessageFromDevice = AquariusText.ErrorReadingResultFile;
                  Result = ExecutorResult.Error;
                  MethodExecutorState = MethodExecutorState.ErrorState;
                  CleanupMethod();
                  break;
                }

                // Reached after cleanup; the loop ends at the next condition check because
                // _stopWorker is set.
                MethodExecutorState = MethodExecutorState.MethodFinishedState;
              }
              else if (MethodExecutorState == MethodExecutorState.InitializeState)
              {
                Logger.Debug("Init .... ");
              }
            }
          }
          catch (Exception exception)
          {
            // A failure before the result stage leaves _stopWorker false, so polling continues
            // after this; one inside it ends the loop.
            _errorMessageFromDevice = exception.Message;
            MethodExecutorState = MethodExecutorState.ErrorState;
            Result = ExecutorResult.Error;
          }

          // This delay is outside the try, so cancelling the token here ends the task.
          await Task.Delay(TimeSpan.FromMilliseconds(milliseconds), cancellationToken);
          methodResults = null;
        }
      }, cancellationToken);
    }
  }
}
