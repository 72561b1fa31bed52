using System;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Sics;

namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer;

/// <summary>
/// One instance per device: the test chapters read HasBuiltInWeights that the balance state detected on connect.
/// </summary>
public class BuiltInWeights : Sics.Balance.BuiltInWeights, ISharedExtension
{
    private readonly ISicsClient _sicsProcessor;
    /// <summary>
    /// Null until detection has run; the result is cached for the life of this object.
    /// </summary>
    private bool? _hasBuiltInWeights;

    public BuiltInWeights(ISicsClient sicsProcessor) : base(sicsProcessor)
    {
        _sicsProcessor = sicsProcessor ?? throw new ArgumentNullException(nameof(sicsProcessor));
    }

    public async Task<bool> GetIfHasBuiltInWeights(CancellationToken cancellationToken)
    {
        // Only the first call queries the instrument; later calls return the cached answer.
        if (_hasBuiltInWeights == null)
        {
            try
            {
                var count = await GetNumberOfWeights(cancellationToken);
                // A weight count of zero means no built-in weights.
                _hasBuiltInWeights = count > 0;
            }
            catch (SyntaxErrorException)
            {
                try
                {
                    // Try this second command (PRIRONOR standard) if sartorius command results in Syntax Error (MA100e only)
                    await new StatusCommand(_sicsProcessor, "WS").ExecuteAsync(cancellationToken);
                    // Any reply other than a syntax error means the command exists, so weights are
                    // assumed present.
                    _hasBuiltInWeights = true;
                }
                catch (SyntaxErrorException)
                {
                    _hasBuiltInWeights = false;
                }
            }
        }

        return HasBuiltInWeights;
    }

    public override bool HasBuiltInWeights
    {
        get
        {
            if (_hasBuiltInWeights != null)
                return (bool) _hasBuiltInWeights;

            // Reading before GetIfHasBuiltInWeights has finished throws instead of guessing.
            throw new NullReferenceException();
        }
    }
}
