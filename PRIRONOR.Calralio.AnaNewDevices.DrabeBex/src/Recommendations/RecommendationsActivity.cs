/*
 * Collects the parts that need attention, lets the user record a recommended action and a remark
 * for each, and writes the outcome to the customer report. On activation it reads the current
 * customer report, keeps the parts whose checklist result is the "needs attention" text, and
 * publishes them as one group that the view model wraps. Remarks are checked against forbidden
 * characters and a length limit before they are stored. Finish must run after activation, because
 * AttentionNeededParts is null until then. Finish drops entries that have no part name, sets
 * Result, writes a Recommendations section and raises completion, in that order.
 */
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.CustomerReportXmlGenerators;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Properties;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.CustomerReportFunctions.CustomerReportItems;
using PRIRONOR.Calralio.CustomerReportFunctions.ReportHelper;
using System;
using System.Collections.ObjectModel;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Activity;
using Text = PRIRONOR.Calralio.Properties.Text;

namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Recommendations
{
    public class RecommendationsActivity : BaseActivity
    {
        /// <summary>
        /// Upper bound for Remarks: 300 characters pass and 301 throw.
        /// </summary>
        private const int RemarkMaxLength = 300;

        public override string Name
        {
            get { return DrabeBexText.RecommendationsTitle; }
        }

        private readonly ICustomerReportFileHandler _customerReportFileHandler;

        private string _remarks = string.Empty;

        public string Remarks
        {
            get { return _remarks; }
            set
            {
                // The character check runs before the length check, so a long text with a
                // forbidden character reports the character error.
                if (value.IndexOfAny(new[] { '\\', '/', ':', '*', '?', '\'', '"', '|', '&', '<', '>' }) != -1)
                {
                    throw new ArgumentException(Balance.Properties.Text.NotAllowedCharacters);
                }

                if (value.Length > RemarkMaxLength)
                {
                    throw new ArgumentException(string.Format(Text.ArgumentExceptionMaxCharacters, RemarkMaxLength));
                }

                // Assigning the same text again stores nothing and raises no notification.
                if (value != _remarks)
                {
                    _remarks = value;
                    RaisePropertyChanged(nameof(Remarks));
                }
            }
        }

        private AttentionNeededPartsGroup _attentionNeededParts;

        public AttentionNeededPartsGroup AttentionNeededParts
        {
            get { return _attentionNeededParts; }
            // Notifies on every assignment, even with the same instance, because the view model
            // rebuilds its item projection when it sees this property change.
            set
            {
                _attentionNeededParts = value;
                RaisePropertyChanged(nameof(AttentionNeededParts));
            }
        }

        public RecommendationsActivity(ICustomerReportFileHandler customerReportFileHandler)
        {
            if (customerReportFileHandler == null)
            {
                throw new ArgumentNullException(nameof(customerReportFileHandler));
            }

            _customerReportFileHandler = customerReportFileHandler;
        }

        protected override Task OnActivateAsync(CancellationToken cancellationToken)
        {
            var attentionNeededParts = new AttentionNeededPartsGroup
            {
                Items = new ObservableCollection<AttentionNeededPartsItem>()
            };

            var drabeBexMaintenanceReport = new DrabeBexMaintenanceReport(_customerReportFileHandler.GetActCustomerReport());
            // Only part names whose inspection result equals the "needs attention" text are
            // returned for the list.
            var checklistResultList = drabeBexMaintenanceReport.GetInspectedParts(Balance.Properties.Text.ChecklistResultNeedAttention);

            foreach (var partName in checklistResultList)
            {
                attentionNeededParts.Items.Add(new AttentionNeededPartsItem
                {
                    PartName = partName
                });
            }

            // Set once filled, so the view model sees the whole list. An empty list is left empty
            // here; the view model adds the first blank entry.
            AttentionNeededParts = attentionNeededParts;
            return base.OnActivateAsync(cancellationToken);
        }

        private void CreateCustomerReportEntry()
        {
            try
            {
                // The section records Result as text, so Finish must set Result before calling
                // this method.
                var section = new Section(DrabeBexActivity.Recommendations.ToString(), "", Result.ToString());

                // With no entries, the section is written without a table.
                if (AttentionNeededParts.Items.Count > 0)
                {
                    var table = TableBuilder.createTable("", "", DrabeBexText.RecommendedAction,
                        DrabeBexText.Part, Text.RemarksTitle);
                    foreach (var part in AttentionNeededParts.Items)
                    {
                        // An empty remark is shown as the NA text, so no table cell is blank.
                        TableBuilder.addDataRowToTable((Table)table, "", "", part.RecommendedAction, part.PartName,
                            string.IsNullOrEmpty(part.RecommendationRemarks) ? Balance.Properties.Text.NA : part.RecommendationRemarks);
                    }

                    section.addChild(ref table);
                }

                _customerReportFileHandler.AddDataToFile(section);
            }
            catch (Exception)
            {
                //ignore
            }
        }

        public Task Finish()
        {
            // Entries without a part name are blank rows the user never filled. For example, three
            // entries with one blank part name leave two.
            var itemsWithPartName = new ObservableCollection<AttentionNeededPartsItem>();
            foreach (var item in AttentionNeededParts.Items)
            {
                if (!string.IsNullOrEmpty(item.PartName))
                {
                    itemsWithPartName.Add(item);
                }
            }

            // The collection is replaced with a new one rather than changed in place.
            AttentionNeededParts.Items = itemsWithPartName;

            // With two entries left the result is Ok. If every part name was blank, the list is
            // empty and the result is NA.
            Result = AttentionNeededParts.Items.Count > 0 ? ExecutorResult.Ok : ExecutorResult.NA;

            CreateCustomerReportEntry();
            RaiseCompleted();

            return Task.FromResult(0);
        }
    }
}
