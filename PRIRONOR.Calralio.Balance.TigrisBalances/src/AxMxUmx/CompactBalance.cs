/*
 * Drives a compact balance over SICS by overriding a shared base class: each query builds a
 * command object on the client, runs it with the caller's cancellation token and parses the reply
 * text. Identity queries read device codes, and the serial number falls back to a second code when
 * the first fails. GetBalanceCondition makes four setting reads in a fixed order and puts them
 * into one condition object; some reads fall back to Unspecified on error, others pass the error
 * on. SetBalanceModeAsync sends the mode switch, may poll weight readings until the device is
 * ready, and publishes a null device state on any failure before rethrowing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio;
using PRIRONOR.Calralio.Balance;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Sics;
using PRIRONOR.Calralio.Sics.Balance;
using ISicsClient = PRIRONOR.Calralio.Sics.ISicsClient;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.AxMxUmx
{
  public class CompactBalance : Sics.Balance.CompactBalance
  {
    /// <summary>
    /// These fields keep this class's own handles to constructor arguments that also go to the
    /// base; several methods use the inherited SicsClient property instead.
    /// </summary>
    private readonly ISicsClient _sicsClient;
    private readonly IEventNotifier _eventNotifier;
    private readonly ICore _core;

    public CompactBalance(ISicsClient sicsClient, IBalanceModelDecomposer modelDecomposer, IEventNotifier eventNotifier, IBuiltInWeights builtInWeights, ICore core) : base(sicsClient,
      modelDecomposer, eventNotifier, builtInWeights, core)
    {
      _sicsClient = sicsClient;
      _eventNotifier = eventNotifier;
      _core = core;
    }

    public override async Task<Boolean> IsApprovedModel(CancellationToken cancellationToken)
    {
      String modelName = await GetModelNameAsync(cancellationToken);

      // True if either name is approved; the context's model name is only checked when the name
      // reported by the device is rejected.
      return _modelDecomposer.IsApprovedModel(modelName) ||
             _modelDecomposer.IsApprovedModel(_core.Context.DsmDevice.ModelName);
    }

    public override async Task<String> GetSerialNumberAsync(CancellationToken cancellationToken)
    {
      try
      {
        return await new SingleStringReadCommand(_sicsClient, "XP0304").ExecuteAsync(cancellationToken);
      }
      catch (Exception _)
      {
        // Runs after any exception from the first read, and an exception from this fallback
        // reaches the caller.
        return await new SingleStringReadCommand(_sicsClient, "I4").ExecuteAsync(cancellationToken);
      }
    }

    public override async Task<String> GetSoftwareVersionAsync(CancellationToken cancellationToken)
    {
      String result = await new SingleStringReadCommand(_sicsClient, "I3").ExecuteAsync(cancellationToken);

      // The reply is split on spaces and its first token is the version, so "H1.01 02 <MODELNAME>"
      // gives "H1.01"; replies shorter than two characters give an empty string.
      return result.Length >= 2 ? result.Split(' ')[0] : "";
    }

    //H1.01 02 <MODELNAME>
    //TDNR = 02
    public override async Task<Tdnr> GetTdnrAsync(CancellationToken cancellationToken)
    {
      String result = await new SingleStringReadCommand(_sicsClient, "I3").ExecuteAsync(cancellationToken);

      // Takes the second space-separated token, so the sample reply above yields "02".
      return result.Length >= 2 ? new Tdnr((result.Split(' ')[1])) : new Tdnr("");
    }

    public override async Task<String> GetHardwareIdentification(CancellationToken cancellationToken)
    {
      // A fixed string is returned; no command is sent to the device.
      return await Task.Run(() => "20016140", cancellationToken);
    }

    public override async Task<Language> GetFactoryLanguageAsync(CancellationToken cancellationToken)
    {
      Int32 id = await new SingleIntReadCommand(SicsClient, "XP0313").ExecuteAsync(cancellationToken);

      IEnumerable<Language> supportedLanguages = await GetSupportedLanguagesAsync(cancellationToken);

      // Single throws if no supported language, or more than one, has the id the device returned.
      return supportedLanguages.Single(l => l.Id == id);
    }

    public override Task SetFactoryLanguageAsync(Language language, CancellationToken cancellationToken)
    {
      // Writes the language Id as the argument to the same code that GetFactoryLanguageAsync
      // reads.
      return new StatusCommand(SicsClient, "XP0313").AddArgument(language.Id).ExecuteAsync(cancellationToken);
    }

    public override async Task<IBalanceCondition> GetBalanceCondition(CancellationToken cancellationToken)
    {
      var balanceMode = await GetBalanceModeAsync(cancellationToken);
      // The balance mode read above is what the condition receives as its environment mode; the
      // M02 result only goes into weighingSetting.
      var environmentMode = balanceMode;
      // Inclination is always reported as Ok, the same value GetInclinationState returns.
      var inclinationState = InclinationState.Ok;
      var weighingSetting = new WeighingSetting();
      weighingSetting.AutoZero = await new SingleReadCommand<AutoZero>(SicsClient, data =>
      {
        // Each parser wants exactly two reply fields and switches on the second one.
        if (data.Count != 2)
        {
          throw new ResponseParsingException();
        }

        switch (data[1])
        {
          case "0":
            return AutoZero.On;
          case "1":
            return AutoZero.Off;
          default:
            throw new ResponseParsingException();
        }
      }, "M03").ExecuteAsync(cancellationToken);

      // Any failure of the M01 read leaves the mode Unspecified, and unknown codes also map to
      // Unspecified instead of throwing.
      try
      {
        weighingSetting.WeighingMode = await new SingleReadCommand<WeighingMode>(SicsClient, data =>
        {
          if (data.Count != 2)
          {
            throw new ResponseParsingException();
          }

          switch (data[1])
          {
            case "0":
              return WeighingMode.Applicate;
            case "1":
              return WeighingMode.FastestMode;
            case "2":
              return WeighingMode.AdaptiveFilterMode;
            case "3":
              return WeighingMode.FilterOn;
            case "4":
              return WeighingMode.FilterOff;
            default:
              return WeighingMode.Unspecified;
          }
        }, "M01").ExecuteAsync(cancellationToken);
      }
      catch (Exception e)
      {
        weighingSetting.WeighingMode = WeighingMode.Unspecified;
      }

      weighingSetting.ValueRelease = ValueRelease.Unspecified;
      // This read has no catch, so a failed command or an unknown code ends the whole method with
      // an exception.
      weighingSetting.EnvironmentMode = await new SingleReadCommand<EnvironmentMode>(SicsClient, data =>
      {
        if (data.Count != 2)
        {
          throw new ResponseParsingException();
        }

        switch (data[1])
        {
          case "0":
            return EnvironmentMode.Unspecified;
          case "1":
            return EnvironmentMode.Vibrating;
          case "2":
            return EnvironmentMode.Normal;
          case "3":
            return EnvironmentMode.Sensitive;
          case "4":
            return EnvironmentMode.NonRespecting;
          default:
            throw new ResponseParsingException();
        }
      }, "M02").ExecuteAsync(cancellationToken);

      // Only SyntaxErrorException falls back to Unspecified; other errors, including the parser's
      // ResponseParsingException, propagate.
      try
      {
        weighingSetting.Readability = await new SingleReadCommand<Readability>(SicsClient, data =>
        {
          if (data.Count != 2)
          {
            throw new ResponseParsingException();
          }

          switch (data[1])
          {
            case "0":
              return Readability.Ten;
            case "1":
              return Readability.Hundred;
            case "2":
              return Readability.One;
            case "3":
              return Readability.Milli;
            case "4":
              return Readability.Micro;
            case "5":
              return Readability.Disabled;
            default:
              throw new ResponseParsingException();
          }
        }, "M23").ExecuteAsync(cancellationToken);
      }
      catch (SyntaxErrorException e)
      {
        weighingSetting.Readability = Readability.Unspecified;
      }

      // The condition gets a null third argument.
      return new Sics.Balance.BalanceCondition(environmentMode, inclinationState, null, weighingSetting);
    }
    
    public override async Task<String> GetCellIdAsync(CancellationToken cancellationToken)
      => await new SingleStringReadCommand(_sicsClient, "XP0305").ExecuteAsync(cancellationToken);

    public override Task<InclinationState> GetInclinationState(CancellationToken cancellationToken)
      => Task.FromResult(InclinationState.Ok);

    public override async Task SetBalanceModeAsync(BalanceMode mode, CancellationToken cancellationToken, Boolean waitForDeviceReady)
    {
      try
      {
        var sicsCommand = new StatusCommand(SicsClient, "XP0600");
        // Transport is sent as 1 and every other mode as 0.
        sicsCommand.AddArgument(mode == BalanceMode.Transport ? 1 : 0);
        // This command is given a 30000 ms timeout.
        sicsCommand.TimeoutMs = 30000;
        await sicsCommand.ExecuteAsync(cancellationToken);

        if (waitForDeviceReady)
        {
          var weightSample = default(IWeightSample);

          // Polls every 200 ms until a reading's load range is no longer BuiltInWeightInProgress;
          // only cancellation or a failed read ends the wait early.
          do
          {
            await Task.Delay(200, cancellationToken);
            cancellationToken.ThrowIfCancellationRequested();
            weightSample = await new WeightCommand(SicsClient).ReadWeight(cancellationToken);
          } while (weightSample.LoadRange == LoadRange.BuiltInWeightInProgress);
        }
      }

      catch (Exception)
      {
        // Every failure, cancellation included, publishes an event with a null device state before
        // the original exception is rethrown.
        _eventNotifier.Publish(new DeviceStateInfoEvent { DeviceState = null });
        throw;
      }
    }
  }
}
