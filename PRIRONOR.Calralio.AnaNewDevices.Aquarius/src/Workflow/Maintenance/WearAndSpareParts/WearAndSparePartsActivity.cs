/*
 * Workflow step that collects the parts replaced during maintenance, plus free-text remarks, and
 * writes them into the customer report. On activation it builds a new group from the parts that
 * the current maintenance report lists as replaced. The view model then edits that group. Finish
 * drops entries without a name, sets the result from what remains, appends a report section and
 * raises completion. The injected report handler serves both the read on activation and the write
 * on finish.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.CustomerReportFileHandler;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.CustomerReportXmlGenerators;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.CustomerReportFunctions.CustomerReportItems;
using PRIRONOR.Calralio.CustomerReportFunctions.ReportHelper;
using Text = PRIRONOR.Calralio.Balance.Properties.Text;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Maintenance.WearAndSpareParts
{
   public class WearAndSparePartsActivity : BaseActivity
   {
      private readonly IAquariusCustomerReportFileHandler _customerReportFileHandler;

      public override string Name => Aquarius.Properties.AquariusText.WearAndSparePartsTitle;

      public string Remarks
      {
         get => _remarks;
         set
         {
            // The value must be non-null because IndexOfAny is called on it directly; the
            // character check runs before the 300-character limit.
            if (value.IndexOfAny(new[] {'\\', '/', ':', '*', '?', '\'', '"', '|', '&', '<', '>'}) != -1)
            {
               throw new ArgumentException(Text.NotAllowedCharacters);
            }

            if(value.Length > 300)
            {
               throw new ArgumentException(string.Format(Calralio.Properties.Text.ArgumentExceptionMaxCharacters, 300));
            }

            if (value != _remarks)
            {
               _remarks = value;
               RaisePropertyChanged(nameof(Remarks));
            }
         }
      }

      /// <summary>
      /// Starts as an empty string, so Remarks reads as empty rather than null until it is first
      /// set.
      /// </summary>
      private string _remarks = string.Empty;
      private ReplacedPartsGroup _replacedParts;
      public ReplacedPartsGroup ReplacedParts
      {
         get => _replacedParts;
         set
         {
            if (value != _replacedParts)
            {
               _replacedParts = value;
               RaisePropertyChanged(nameof(ReplacedParts));
            }
         }
      }

      public WearAndSparePartsActivity(IAquariusCustomerReportFileHandler customerReportFileHandler)
      {
         // A null handler is refused here, since both activation and CreateCustomerReportEntry
         // call into it.
         if (customerReportFileHandler == null)
         {
            throw new ArgumentNullException(nameof(customerReportFileHandler));
         }
         _customerReportFileHandler = customerReportFileHandler;
      }

      protected override Task OnActivateAsync(CancellationToken cancellationToken)
      {
         // Each activation starts a fresh list, so edits made on an earlier visit are dropped.
         // The group is filled before it is assigned, so the change notice carries the parts.
         var replacedPartsGroup = new ReplacedPartsGroup();
         // Items must exist before anything is added, because the group does not create its own
         // collection.
         replacedPartsGroup.Items = new ObservableCollection<ReplacedPartsItem>();
         // Reads the active customer report and asks it for the parts whose recorded result
         // matches the Replaced text; each becomes an item with a name only.
         var aquariusMaintenanceReport = new AquariusMaintenanceReport(_customerReportFileHandler.GetActCustomerReport(), "");
         IEnumerable<string> replacedParts = aquariusMaintenanceReport.GetInspectedParts(Text.Replaced);

         foreach (var part in replacedParts)
         {
            // The initializer runs the PartName setter; with PartNumber still null the both-fields
            // rule passes, but a name over 50 characters or one with a blocked character throws
            // here and ends activation.
            replacedPartsGroup.Items.Add(new ReplacedPartsItem{PartName = part});
         }

         ReplacedParts = replacedPartsGroup;

         return base.OnActivateAsync(cancellationToken);
      }

      private void CreateCustomerReportEntry()
      {
         // Any exception raised while building or writing the section is swallowed, so Finish
         // still goes on to raise completion.
         try
         {
            // The section takes the current Result, so Finish must set Result before calling this.
            var replacedPartsSection = new Section("ReplacedParts", "", Result.ToString());

            // An empty list gives a section with no table.
            if (ReplacedParts.Items.Count > 0)
            {
               var table = TableBuilder.createTable("", "", "", "");

               foreach (var repacedPart in ReplacedParts.Items)
               {
                  // Each row leaves the first two columns blank and puts the part name and number
                  // in the third and fourth.
                  TableBuilder.addDataRowToTable((Table)table, "", "", repacedPart.PartName, repacedPart.PartNumber);
               }

               replacedPartsSection.addChild(ref table);
            }

            _customerReportFileHandler.AddDataToFile(replacedPartsSection);
         }
         catch (Exception)
         {
         }
      }

      /// <summary>
      /// Order matters: filtering runs first so that both the result and the report see only named
      /// parts, and the report entry is written before completion is raised.
      /// </summary>
      public Task Finish()
      {
         // Delete empty items so we have no null elements in the XML generated
         var xmlItems = new ObservableCollection<ReplacedPartsItem>();

         foreach (var part in ReplacedParts.Items)
         {
            // A part that has a number but no name is dropped too; with three items of which one
            // has an empty name, two rows remain and Result is ExecutedSucessfully, while
            // all-empty gives NotExecuted.
            if (!string.IsNullOrEmpty(part.PartName))
            {
               xmlItems.Add(part);
            }
         }

         // Only the group's collection is swapped, and the group raises no change notice, so
         // anything still bound to the old collection keeps that one.
         ReplacedParts.Items = xmlItems;

         Result = ReplacedParts.Items.Count > 0 ? ExecutorResult.ExecutedSucessfully : ExecutorResult.NotExecuted;

         CreateCustomerReportEntry();
         RaiseCompleted();

         // Completes synchronously; the returned task is already finished.
         return Task.FromResult(0);
      }
   }
}
