/*
 * Exposes a MultipleChecklistBaseActivity to its view. ChecklistList passes straight through to
 * the activity, and derived view models supply the instruction text and, optionally, a service
 * manual number. The media manager resolves that number both for HasServiceManual and for
 * OpenServiceManualCommand.
 */
using System;
using System.Collections.Generic;
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ModuleManager;
using PRIRONOR.Calralio.Style.Controls;
using Prism.Commands;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.MultipleChecklist
{
    public abstract class MultipleChecklistBaseActivityViewModel : ChecklistActivityViewModel
    {
        private readonly MultipleChecklistBaseActivity _activity;
        private readonly IMediaManager _mediaManager;

        public DelegateCommand OpenServiceManualCommand { get; }
        public IEnumerable<ISingleChecklist> ChecklistList
        {
            get { return _activity.ChecklistList; }
        }
        public override Style.Controls.Instruction Instruction
        {
            // A new Instruction is built on every read from the derived InstructionText.
            get { return new Instruction(InstructionText); }
        }

        protected abstract string InstructionText { get; }
        /// <summary>
        /// Empty by default; the same value drives both the availability check and the opening of
        /// the document.
        /// </summary>
        protected virtual string ChecklistServiceManualNumber { get; } = string.Empty;
        public virtual string ServiceManualText { get; } = string.Empty;

        public MultipleChecklistBaseActivityViewModel(MultipleChecklistBaseActivity activity, IMediaManager mediaManager)
            : base(activity)
        {
            if (mediaManager == null)
            {
                throw new ArgumentNullException("mediaManager");
            }
            // Only mediaManager is checked for null here; activity is passed to the base
            // constructor as it is.
            _activity = activity;
            _mediaManager = mediaManager;
            OpenServiceManualCommand = new DelegateCommand(OpenServiceManual);
        }

        private void OpenServiceManual()
        {
            _mediaManager.OpenDocument(ChecklistServiceManualNumber);
        }

        public bool HasServiceManual
        {
            get
            {
                return _mediaManager.IsDocumentAvailable(ChecklistServiceManualNumber);
            }
        }
    }
}
