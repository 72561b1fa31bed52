using System;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.Home;

namespace PRIRONOR.Calralio.Balance.DaVinci
{
    /// <summary>
    /// Diese Klasse beinhaltet die von  <see cref="HomeActivity"/> ausgehende Aktivität, die am Anfang
    /// eines Austauschs durchgeführt wird, um Waagenmodell, Seriennummer, Adjustmentstatus etc. zu erhalten.
    /// </summary>
    public class HomeActivity : Balance.Home.HomeActivity
    {
        private readonly IModularBalance _modularBalance;
        /// <summary>
        /// Makes sure the delay and the activation notice only happen on the first activation.
        /// </summary>
        private bool _isTheFirstTime = true;

        /// <summary>
        /// Ruft den <see cref="DaVinciBalanceState"/> ab.
        /// </summary>
        public DaVinciBalanceState DaVinciBalanceState { get; }

        /// <summary>
        /// Ruft ab oder legt fest, ob der <see cref="HomeActivity"/> aktiviert ist.
        /// </summary>
        public bool IsActivated { get; set; }

        /// <summary>
        /// Ruft ab oder legt fest, ob ein PCBAC Identifier für einen Analogmodul vorhanden ist.
        /// </summary>
        public bool HasAnalogPcbacId { get; protected set; } = true;

        /// <summary>
        /// Initialisiert ein neues Objekt vom Typ <see cref="HomeActivity"/>.
        /// </summary>
        /// <param name="core">Das Kernobjekt</param>
        /// <param name="balanceState">Der Waagenzustand</param>
        /// <param name="modularBalance">Der Bridge- und Terminalmodul</param>
        public HomeActivity(ICore core, DaVinciBalanceState balanceState, IModularBalance modularBalance) : base(core, balanceState)
        {
            DaVinciBalanceState = balanceState;
            _modularBalance = modularBalance;
        }

        /// <inheritdoc />
        protected override async Task OnActivatedAsync(CancellationToken cancellationToken)
        {
            await base.OnActivatedAsync(cancellationToken);

            if (_isTheFirstTime)
            {
                _isTheFirstTime = false;
                // The 500 ms delay comes before IsActivated is set. Setting it fires the change
                // notice that makes the view model show its dialogs.
                await Task.Delay(500, cancellationToken);
                IsActivated = true;
                // IsActivated is an auto-property and raises no change notice by itself, so the
                // notice is raised here.
                RaisePropertyChanged(nameof(IsActivated));
            }
        }

        #region Methoden

        /// <summary>
        /// Formatiert die Waage.
        /// </summary>
        /// <returns>Ein Task</returns>
        public async Task FormatEarom()
        {
            try
            {
                // Every error is caught and dropped, so the caller is never told whether the
                // format worked.
                await _modularBalance.FormatCorruptEaromPages(DaVinciBalanceState.PageValues, CancellationTokenSource.Token); 
            }
            catch (Exception)
            {
            }
        }
        #endregion
    }
}
