/*
 * Base view model for multiple-checklist activities. It exposes the activity's checklists and an
 * instruction built from the derived class's InstructionText. It also offers a command that opens
 * the service manual whose number the derived class supplies, through IMediaManager.
 */
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.Style.Controls;
using Prism.Commands;
using System;
using System.Collections.Generic;
using System.Windows;

namespace PRIRONOR.Calralio.Activity.MultipleChecklist
{
    public abstract class MultipleChecklistBaseActivityViewModel : ChecklistActivityViewModel
    {
        private readonly MultipleChecklistBaseActivity _activity;
        private readonly IMediaManager _mediaManager;

        protected virtual string ChecklistServiceManualNumber { get; } = string.Empty;

        public virtual string ServiceManualText { get; } = string.Empty;

        protected abstract string InstructionText { get; }

        public DelegateCommand OpenServiceManualCommand { get; }

        public IEnumerable<ISingleBaseChecklist> ChecklistList => _activity.ChecklistList;

        /// <summary>
        /// A new Instruction is created on every read.
        /// </summary>
        public override Instruction Instruction => new Instruction(InstructionText);

        public MultipleChecklistBaseActivityViewModel(MultipleChecklistBaseActivity activity,
            IMediaManager mediaManager) : base(activity)
        {
            if (mediaManager == null)
            {
                throw new ArgumentNullException(nameof(mediaManager));
            }

            _activity = activity;
            _mediaManager = mediaManager;
            OpenServiceManualCommand = new DelegateCommand(OpenServiceManual);
        }

        private void OpenServiceManual()
        {
            _mediaManager.OpenDocument(ChecklistServiceManualNumber);
        }

        /// <summary>
        /// The media manager is queried on every read; the result is not cached.
        /// </summary>
        public bool HasServiceManual => _mediaManager.IsDocumentAvailable(ChecklistServiceManualNumber);
    }
}
