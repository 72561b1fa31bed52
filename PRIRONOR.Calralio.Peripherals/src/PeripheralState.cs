namespace PRIRONOR.Calralio.Peripherals
{
    using PRIRONOR.Calralio.Record;
    using PRIRONOR.Calralio.Sics.Balance;
    using PRIRONOR.Calralio.Balance.Properties;
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// Class that defines common peripheral states.
    /// </summary>
    public abstract class PeripheralState
    {
        /// <summary>
        /// Holds the I14 Reader.
        /// </summary>
        private readonly I14Reader _i14Reader;

        /// <summary>
        /// The core.
        /// </summary>
        protected readonly ICore Core;

        /// <summary>
        /// Gets or sets the InstrumentData.
        /// </summary>
        protected readonly IPeripheralInstrumentData InstrumentData;

        /// <summary>
        /// Gets or sets the instrument type.
        /// </summary>
        public string InstrumentType { get; set; }

        /// <summary>
        /// Gets or sets the software version.
        /// </summary>
        public string SwVersion { get; set; }

        /// <summary>
        /// Gets or sets the instrument type name.
        /// </summary>
        public string Tdnr { get; set; }

        /// <summary>
        /// Gets or sets the balance's serial number.
        /// </summary>
        public string SrNumber { get; set; }

        /// <summary>
        /// Initializes a new instance of the PeripheralState class.
        /// </summary>
        /// <param name="core">
        /// The core.
        /// </param>
        /// <param name="instrumentData">
        /// The instrument Data.
        /// </param>
        /// <param name="i14Reader">
        /// The i14Reader.
        /// </param>
        public PeripheralState(ICore core, IPeripheralInstrumentData instrumentData, I14Reader i14Reader)
        {
            this._i14Reader = i14Reader;
            this.Core = core;
            this.InstrumentData = instrumentData;
        }

        /// <summary>
        /// Updates peripherals instrument data state.
        /// </summary>
        /// <param name="cancellationToken">
        /// The cancellationToken.
        /// </param>
        /// <returns>
        /// The task if successful.
        /// </returns>
        public virtual async Task UpdateState(CancellationToken cancellationToken)
        {
            // The four values are read one after another; if one read throws, the later properties
            // keep their previous values.
            string instrumentType = await this.InstrumentData.GetInstrumentType(cancellationToken);
            this.InstrumentType = instrumentType;

            string swVersion = await this.InstrumentData.GetSwVersion(cancellationToken);
            this.SwVersion = swVersion;

            string tdnr = await this.InstrumentData.GetTdnr(cancellationToken);
            this.Tdnr = tdnr;

            string srNumber = await this.InstrumentData.GetSerialNumberAsync(cancellationToken);
            this.SrNumber = srNumber;
        }

        /// <summary>
        /// Creates the record.
        /// </summary>
        /// <param name="taskName">
        /// The task name.
        /// </param>
        public virtual void CreateRecord(string taskName)
        {
        }

        /// <summary>
        /// Add the I14 data to the FormattedResult.
        /// </summary>
        /// <param name="formattedResult">
        /// The formatted result to be filled.
        /// </param>
        public virtual void AddI14ContentToRecord(ref FormattedResult formattedResult)
        {
            List<List<string>> list = _i14Reader.GetAllI14Entries();
            // Six lists are needed because each table row takes one value from each of the first
            // six lists.
            if (formattedResult == null || list == null || list.Count < 6)
            {
                return;
            }

            // Empty entries become the localized not-available text so the table shows no blank
            // cells; this edits the lists the reader returned.
            foreach (List<string> item in list)
            {
                for (int i = 0; i < item.Count; i++)
                {
                    if (item[i].Length == 0)
                    {
                        item[i] = Text.NAbig;
                    }
                }
            }

            formattedResult.AppendTitle(new Title { Key = "Balance:ComponentInformation" });
            formattedResult.AppendTableHeader(new TableHeader
                {
                    Keys = new[]
                        {
                           "Balance:Component" ,
                           "Balance:Name" ,
                           "Balance:SoftwareId" ,
                           "Balance:SoftwareVersion" ,
                           "Balance:SerialNumber" ,
                           "Balance:Tdnr"
                        }
                });
            // The row count comes from the first list alone, so any of the other five lists that
            // is shorter throws on indexing.
            for (int i = 0; i < list[0].Count; i++)
            {
                formattedResult.AppendTableRow(
                    new TableRow
                        {
                            Values = new[]
                                {
                                  list[0][i] ,
                                  list[1][i] ,
                                  list[2][i] ,
                                  list[3][i] ,
                                  list[4][i] ,
                                  list[5][i]
                                }
                        });
            }
        }

        /// <summary>
        /// Method to get the actual <see cref="PeripheralState"/>.
        /// </summary>
        /// <returns>
        /// The actual <see cref="PeripheralState"/>.
        /// </returns>
        public PeripheralState GetState()
        {
            return this;
        }
    }
}
