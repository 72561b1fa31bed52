/*
 * Balance state extension that reads identity strings directly over SICS, each method sending its
 * own command with no caching. I2 serves both instrument type and model name. I3 is sent
 * separately for TDNR and software version, so HomeActivity sends it twice. I4 gives the serial
 * number.
 */
namespace PRIRONOR.Calralio.Balance.IndustryBalances
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;

    using BaseClasses.TypeData;

    using Sics;

    using Weighing;

    public class IndustryBalancesState : BalanceState, ISharedExtension
    {
        #region Constructor

        public IndustryBalancesState(ICore core, IBalance balance, IBalanceMaintenanceInfo balanceMaintenanceInfo, IBalanceModelDecomposer modelDecomposer, ITypeDataStore typeDataStore, ISicsClient sicsClient)
            : base(core, balance, balanceMaintenanceInfo, modelDecomposer, typeDataStore)
        {            
            _sicsClient = sicsClient;
        }

        #endregion

        public virtual async Task<string> GetInstrumentType(CancellationToken cancellationToken)
        {
            return await new SingleStringReadCommand(_sicsClient, "I2").ExecuteAsync(cancellationToken);
        }

        public async Task<string> GetTdnr(CancellationToken cancellationToken)
        {
            string data = await new SingleStringReadCommand(_sicsClient, "I3").ExecuteAsync(cancellationToken);
            // The I3 text is split on single spaces and the second token is taken. For example,
            // "V1 T2" gives "T2". A response with no space throws IndexOutOfRangeException.
            return data.Split(' ')[1];
        }

        public async Task<string> GetSwVersion(CancellationToken cancellationToken)
        {
            string data = await new SingleStringReadCommand(_sicsClient, "I3").ExecuteAsync(cancellationToken);
            // Takes the first space-separated token, so "V1 T2" gives "V1".
            return data.Split(' ')[0];
        }

        public async Task<string> GetModelNameAsync(CancellationToken cancellationToken)
        {
            return await new SingleStringReadCommand(_sicsClient, "I2").ExecuteAsync(cancellationToken);
        }

        public async Task<string> GetSerialNumberAsync(CancellationToken cancellationToken)
        {
            return await new SingleStringReadCommand(_sicsClient, "I4").ExecuteAsync(cancellationToken);
        }

        private readonly ISicsClient _sicsClient;
    }
}
