/*
 * Sends five fixed tolerance profiles to the balance as XM1071 status commands, then finishes with
 * an empty record. A caller drives it by calling Proceed twice. The first call sends the profiles
 * in order and moves to ReadyToFinish; the second sets Finished, marks the result successful,
 * writes the record and raises completion. Each State change raises PropertyChanged, which lets a
 * view model update its text and buttons. Initialization fails unless the core reports a connected
 * balance.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.Balance.DaVinci.Properties;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.Sics;


#nullable disable

namespace PRIRONOR.Calralio.Balance.DaVinci.Analytical.McpToleranceProfile;

public class LoadMcpToleranceProfileSettingsActivity : BaseActivity
{
    private readonly IRecordService _recordService;
    private IEventNotifier _eventNotifier;
    private ISicsClient _sicsClient;
    private LoadMcpToleranceProfileSettingsState _state;
    private readonly ICore _core;

    public override string Name => DaVinciText.LoadMcpToleranceProfile;
    

    public LoadMcpToleranceProfileSettingsState State
    {
        get => _state;
        set
        {
            // Setting an equal value raises no notification.
            if (value != _state)
            {
                _state = value;
                RaisePropertyChanged(nameof(State));
            }
        }
    }

    public LoadMcpToleranceProfileSettingsActivity(ICore core,
        IRecordService recordService, IEventNotifier eventNotifier, ISicsClient sicsClient)
    {
        // All four dependencies are required, so a null one fails at construction.
        _core = core ?? throw new ArgumentNullException(nameof(core));;
        _sicsClient = sicsClient ?? throw new ArgumentNullException(nameof(sicsClient));
        _recordService = recordService ?? throw new ArgumentNullException(nameof(recordService));
        _eventNotifier = eventNotifier ??  throw new ArgumentNullException(nameof(eventNotifier));
    }

    protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
    {
        if (_core.CoreState != CoreState.BalanceConnected) throw new ConnectionRequiredException();
        await base.OnInitializeAsync(cancellationToken);
    }

    /// <summary>
    /// Async void, so callers cannot await it, and the state changes only after all five sends
    /// return.
    /// </summary>
    public async void Proceed()
    {
        switch (State)
        {
            
            case LoadMcpToleranceProfileSettingsState.AwaitingLoadServiceToleranceProfileSettingsConfirmation:
                // Each send handles its own failures, so the activity reaches ReadyToFinish even
                // when nothing reached the balance.
                await SendSingleProfile("6-Place-MCP-R", " 0 1 268558137 0 2 2 1 0");
                await SendSingleProfile("4-Place-MCP-R", " 0 0 268558137 0 2 0 1 7");
                await SendSingleProfile("5-Place-MCP-R", " 0 0 268558137 0 2 1 1 5");
                await SendSingleProfile("6-Place-Manual", " 0 0 268558137 0 2 3 1 0");
                await SendSingleProfile("6-Place-Service", " 0 0 268558137 0 2 4 1 0");
                 
                State = LoadMcpToleranceProfileSettingsState.ReadyToFinish;
                break;
            case LoadMcpToleranceProfileSettingsState.ReadyToFinish:
                State = LoadMcpToleranceProfileSettingsState.Finished;
                Finish();
                break;
        }
    }
    
    private async Task SendSingleProfile(string part1, string part2)
    {
        try
        {
            // The profile name goes through AddArgument, while both parameter strings are added
            // unquoted.
            await new StatusCommand(_sicsClient, "XM1071", null)
                .AddArgumentNoQuotes(" 0")
                .AddArgument(part1)
                .AddArgumentNoQuotes(part2)
                .ExecuteAsync(CancellationTokenSource.Token);
        }
        catch (CommandFailedException)
        {
            // Swallow the exception.
        }
        catch (ConnectorException)
        {
            // A lost connection is reported through the notifier but does not stop the remaining
            // sends.
            _eventNotifier.Publish(new ConnectionRequiredEvent());
        }
        catch (Exception)
        {
            //Aktivitet fungerar oavsett om inget skickas till vågen
                
        }
        
    }

    /// <summary>
    /// Writes a record under this class's full type name that contains one empty formatted result.
    /// </summary>
    private void CreateRecord()
    {
        _recordService.StartRecord(GetType().FullName);

        var result = new FormattedResult();
        _recordService.AppendPart(result);

        _recordService.FinishRecord();
    }

    private void Finish()
    {
        // Result is set before the record is written, and completion is raised last.
        Result = ExecutorResult.Successful;
        CreateRecord();
        RaiseCompleted();
    }
    
}
