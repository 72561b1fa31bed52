/*
 * Runs the recommendations step of the maintenance workflow. On activation it reads the current
 * customer report and collects the inspected parts whose checklist result is the need-attention
 * text. It then publishes them as an AttentionNeededPartsGroup for the view model to edit,
 * alongside free-text remarks of up to 300 characters. Finish drops rows without a part name and
 * completes with Proceed if any remain, otherwise Cancel.
 */
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.CustomerReportFileHandler;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.CustomerReportXmlGenerators;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;
using System;
using System.Collections.ObjectModel;
using System.Threading;
using System.Threading.Tasks;

using BalanceText = PRIRONOR.Calralio.Balance.Properties.Text;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Maintenance.Recommendations
{
    public class RecommendationsActivity : BaseActivity
    {
        /// <summary>
        /// Starts empty rather than null, so the getter does not return null before the first set.
        /// </summary>
        private string _remarks = string.Empty;
        private readonly IAquariusCustomerReportFileHandler _customerReportFileHandler;

        public RecommendationsActivity(IAquariusCustomerReportFileHandler customerReportFileHandler)
            : base()
        {
            if (customerReportFileHandler == null)
            {
                throw new ArgumentNullException(nameof(customerReportFileHandler));
            }

            _customerReportFileHandler = customerReportFileHandler;
        }

        public override string Name
        {
            get
            {
                return AquariusText.RecommendationsTitle;
            }
        }

        public string Remarks
        {
            get
            {
                return _remarks;
            }
            set
            {
                // The value must not be null, since IndexOfAny is called on it directly; the
                // character check runs before the length check.
                if (value.IndexOfAny(new char[] { '\\', '/', ':', '*', '?', '\'', '\"', '|', '&', '<', '>' }) != -1)
                {
                    throw new ArgumentException(BalanceText.NotAllowedCharacters);
                }

                // Exactly 300 characters is still accepted, while 301 is refused.
                if (value.Length > 300)
                {
                    throw new ArgumentException(string.Format(PRIRONOR.Calralio.Properties.Text.ArgumentExceptionMaxCharacters, 300));
                }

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
            get
            {
                return _attentionNeededParts;
            }
            set
            {
                if (value != _attentionNeededParts)
                {
                    _attentionNeededParts = value;
                    RaisePropertyChanged(nameof(AttentionNeededParts));
                }
            }
        }

        protected override Task OnActivateAsync(CancellationToken cancellationToken)
        {
            // The report is read again on each activation, so re-entering the step rebuilds the
            // list and discards earlier edits.
            var xmlGen = new AquariusMaintenanceReport(_customerReportFileHandler.GetActCustomerReport(), "");

            // The group is filled before it is assigned, so the change notice carries the parts.
            var attentionNeededParts = new AttentionNeededPartsGroup
            {
                Items = new ObservableCollection<AttentionNeededPartsItem>()
            };

            foreach (var part in xmlGen.GetInspectedParts(BalanceText.ChecklistResultNeedAttention))
            {
                // Each name goes through the PartName setter, so a name over 50 characters or
                // containing a listed character throws out of activation.
                attentionNeededParts.Items.Add(new AttentionNeededPartsItem { PartName = part });
            }

            AttentionNeededParts = attentionNeededParts;

            return base.OnActivateAsync(cancellationToken);
        }


        public Task Finish()
        {
            ObservableCollection<AttentionNeededPartsItem> validParts = new ObservableCollection<AttentionNeededPartsItem>();

            foreach (AttentionNeededPartsItem part in AttentionNeededParts.Items)
            {
                if (!string.IsNullOrEmpty(part.PartName))
                {
                    validParts.Add(part);
                }
            }

            // Rows with a filled action or remarks but an empty part name are dropped too; for
            // example, three rows with one blank name leave two and give Proceed.
            AttentionNeededParts.Items = validParts;
            Result = AttentionNeededParts.Items.Count > 0 ? ExecutorResult.Proceed : ExecutorResult.Cancel;
            RaiseCompleted();

            return Task.FromResult(0);
        }
    }
}
