/*
 * Builds a list of replaced parts from the current customer report on each activation; the view
 * edits that list and Remarks. Finish then drops rows without a name, sets the result, writes a
 * report section holding a name and part-number table, and only then raises completion.
 * ReplacedParts is set only by activation, so Finish needs an earlier activation.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.CustomerReportXmlGenerators;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Properties;
using PRIRONOR.Calralio.CustomerReportFunctions.CustomerReportItems;
using PRIRONOR.Calralio.CustomerReportFunctions.ReportHelper;
using Text = PRIRONOR.Calralio.Balance.Properties.Text;

namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.WearAndSpareParts
{
    /// <summary>
    /// Lists the wear and spare parts replaced during the maintenance (name and part number) and
    /// writes them into the customer report.
    /// </summary>
    public class WearAndSparePartsActivity : BaseActivity
    {
        private readonly ICustomerReportFileHandler _customerReportFileHandler;
        private string _remarks = string.Empty;

        public WearAndSparePartsActivity(ICustomerReportFileHandler customerReportFileHandler)
        {
            _customerReportFileHandler = customerReportFileHandler ?? throw new ArgumentNullException(nameof(customerReportFileHandler));
        }

        public override string Name => DrabeBexText.WearAndSparePartsTitle;

        public ReplacedPartsGroup ReplacedParts { get; set; }

        public string Remarks
        {
            get => _remarks;
            set
            {
                // The value must not be null. Path and markup characters make the setter throw
                // rather than being stripped.
                if (value.IndexOfAny(new[] { '\\', '/', ':', '*', '?', '\'', '"', '|', '&', '<', '>' }) != -1)
                {
                    throw new ArgumentException(Text.NotAllowedCharacters);
                }
                // Exactly 300 characters is accepted; 301 throws.
                if (value.Length > 300)
                {
                    throw new ArgumentException(string.Format(Calralio.Properties.Text.ArgumentExceptionMaxCharacters, 300));
                }
                // Raising only on a real change avoids repeated notifications when the same text
                // is set again.
                if (value != _remarks)
                {
                    _remarks = value;
                    RaisePropertyChanged(nameof(Remarks));
                }
            }
        }

        /// <summary>
        /// Each visit starts from the parts the visual inspection marked as replaced.
        /// </summary>
        protected override Task OnActivateAsync(CancellationToken cancellationToken)
        {
            // Edits from an earlier visit are discarded; the list is rebuilt from the parts the
            // report marks with the replaced text.
            var parts = new DrabeBexMaintenanceReport(_customerReportFileHandler.GetActCustomerReport()).GetInspectedParts(Text.Replaced);
            // ReplacedParts is an auto-property, so assigning it here raises no change
            // notification.
            ReplacedParts = new ReplacedPartsGroup
            {
                Items = new ObservableCollection<ReplacedPartsItem>(parts.Select(part => new ReplacedPartsItem { PartName = part }))
            };
            return base.OnActivateAsync(cancellationToken);
        }

        /// <summary>
        /// Rows without a name are dropped; the result says whether any part was replaced.
        /// </summary>
        public Task Finish()
        {
            // For example, three rows with one name left blank become two rows.
            ReplacedParts.Items = new ObservableCollection<ReplacedPartsItem>(ReplacedParts.Items.Where(part => !string.IsNullOrEmpty(part.PartName)));
            // The result is NotExecuted when every row was blank.
            Result = ReplacedParts.Items.Count > 0 ? ExecutorResult.ExecutedSucessfully : ExecutorResult.NotExecuted;
            // The section is written before completion is raised, so listeners see the updated
            // report.
            CreateCustomerReportEntry();
            RaiseCompleted();
            return Task.FromResult(0);
        }

        private void CreateCustomerReportEntry()
        {
            // Any failure is swallowed so Finish still completes, even if the section is lost.
            try
            {
                var section = new Section(DrabeBexActivity.ReplacedParts.ToString(), string.Empty, Result.ToString());
                // With no rows, the section carries only the result and no table.
                if (ReplacedParts.Items.Count > 0)
                {
                    var table = TableBuilder.createTable(string.Empty, string.Empty, string.Empty, string.Empty);
                    foreach (var part in ReplacedParts.Items)
                    {
                        // Each row has the part name, then the part number, written as entered,
                        // even if empty.
                        TableBuilder.addDataRowToTable((Table)table, string.Empty, string.Empty, part.PartName, part.PartNumber);
                    }
                    section.addChild(ref table);
                }
                _customerReportFileHandler.AddDataToFile(section);
            }
            catch (Exception)
            {
            }
        }
    }
}
