using PRIRONOR.Calralio.Balance.BaseClasses.Workflow;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.Balance.MarcoPolo.Workflow
{
    /// <summary>
    /// <c>LoadTypeDataExecutable</c> is used for the first time balance use to initiate load typreclass data, 
    /// load celldata, and load Marco Polo Device configuration
    /// </summary>
    /// <seealso cref="LoadDataExecutable" />
    public class LoadTypeDataExecutable : LoadDataExecutable
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LoadTypeDataExecutable"/> class.
        /// </summary>
        /// <param name="activityFactory">The activity factory.</param>
        /// <param name="recordService">The record service.</param>
        /// <param name="core">The core.</param>
        public LoadTypeDataExecutable(IActivityFactory activityFactory, IRecordService recordService, ICore core)
            : base(activityFactory, recordService, core, true)
        {
        }

        /// <summary>
        /// Gets the workflow name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        /// <remarks>
        /// Not all implementations are required to localize this method, however it's highly recommended for many of them. Everything showing
        /// the name of the procedure uses this method including any settings logs and balance history. Logging systems are very likely to
        /// be programmed to use the English equivalent of the underlying identifier/message therefore localizing this text can make
        /// user search for logs and other operation and resulting logs easy for the user.
        /// </remarks>
        public override string Name => Text.TypeDataTitle;

    }
}
