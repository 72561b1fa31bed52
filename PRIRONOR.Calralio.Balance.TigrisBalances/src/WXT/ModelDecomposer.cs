/*
 * Checks a balance model name and maps every accepted one to the same two terminal model names, so
 * the input only decides whether an exception is thrown.
 */
namespace PRIRONOR.Calralio.Balance.TigrisBalances.WXT {
    using PRIRONOR.Calralio;

    /// <summary>
    /// Декомпозер моделей
    /// </summary>
    public class ModelDecomposer : XP.ModelDecomposer {
        /// <summary>
        /// Конструктор декомпозера
        /// </summary>
        /// <param name="core">Ядро</param>
        public ModelDecomposer(ICore core): base(core) {
        }

        public override System.Collections.Generic.List<string> GetTerminalModelsByBalanceModel(string systemModel) {
            if(string.IsNullOrEmpty(systemModel)) {
                throw new System.ArgumentNullException();
            }

            // A name must be longer than three characters and start with W: "WXTA" passes, while
            // "WXT" fails on length.
            if(systemModel.Length <= 3 || !systemModel.StartsWith("W")) {
                throw new System.ArgumentException($"Unknown model {systemModel}");
            }

            // A new list is built on each call, so a caller may change it without affecting later
            // results.
            return new System.Collections.Generic.List<string>(new string[] {"SWT", "PWT"});
        }
    }
}
