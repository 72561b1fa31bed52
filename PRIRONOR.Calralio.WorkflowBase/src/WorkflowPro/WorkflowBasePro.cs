/*
 * Holds the ordered chapters of a workflow and drives them forward. UpdateIsNext closes active
 * chapters in order, finalizes those whose tasks are done, opens the first upcoming one and
 * reports whether the workflow is complete. Item start checks, configuration requests and restart
 * setup are routed to the owning ChapterBasePro, and several paths throw for any other chapter
 * type. It also keeps the media list, the visible instruction and proceed label for the dashboard,
 * a flag that stops the workflow report section being written twice, and a permission flag that
 * ends the workflow once cleared.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.Workflow;
using System.Linq;
using System.Runtime.CompilerServices;
using PRIRONOR.Calralio.Properties;
using PRIRONOR.Calralio.Style.Controls;
using PRIRONOR.Calralio.WorkflowBase.WorkflowPro.Report;

namespace PRIRONOR.Calralio.WorkflowBase.WorkflowPro
{
    /// <summary>
    /// This class provides the workflow of a standard calibration.
    /// </summary>
    public abstract class WorkflowBasePro : ObservableObject, IWorkflowBaseProHandle
    {
        #region Variables
        /// <summary>
        /// Marker value for "no chapter", which the index helpers below return.
        /// </summary>
        public const int NO_CHAPTER_INDEX = -1;
        protected IMediaManager _MediaManager;
        /// <summary>
        /// Wraps _MediaManager and backs MediaItems, MediaInstructionTitle and
        /// IsMediaItemsListVisible.
        /// </summary>
        protected MediaItemList _MediaItemList;
        [SuppressMessage("ReSharper", "RedundantDefaultMemberInitializer")]
        private string _name;
        /// <summary>
        /// The report id is simply the workflow name given to the constructor.
        /// </summary>
        protected string _ReportId => Name;
        protected string _workflowTitle;
        /// <summary>
        /// _workflowInstruction is the base instruction. _workflowInstructionUpdate is what
        /// WorkflowInstruction shows; updateWorkflowInstruction can replace it for a time, until
        /// rollbackWorkflowInstruction copies the base back.
        /// </summary>
        protected Style.Controls.Instruction _workflowInstruction;
        protected Style.Controls.Instruction _workflowInstructionUpdate;
        /// <summary>
        /// True from a start-type section until the next Closed or Paused section written by
        /// writeWorkflowStateInBinFile.
        /// </summary>
        private bool _isReportStarted;
        private ExecutorResult _result;
        public ExecutorResult Result
        {
            get => _result;
            // Raises PropertyChanged on every set, even when the value is unchanged.
            protected set
            {
                _result = value;
                RaisePropertyChanged(nameof(Result));
            }
        }

        protected IActivityFactory _activityFactory;
        #endregion Variables
        
        #region Properties - Interface IWorkflowBaseProHandle
        public bool IsReportStarted => _isReportStarted;
        public IReadOnlyList<IMediaItem> MediaItems => _MediaItemList.MediaItems;
        public string MediaInstructionTitle => _MediaItemList.MediaInstructionTitle;
        public bool IsMediaItemsListVisible => _MediaItemList.IsVisibleList;
        public string WorkflowTitle => _workflowTitle;
        public string Name => _name;
        public string ReportId => _ReportId;
        public Style.Controls.Instruction WorkflowInstruction => _workflowInstructionUpdate;
        public virtual string ProceedLabel => _proceedLabel;

        public event EventHandler Completed;
        #endregion Properties - Interface IWorkflowBaseProHandle

        #region Properties
        /// <summary>
        /// Default label. updateProceedButton replaces it, for example with Text.Cancel when
        /// permission is missing.
        /// </summary>
        protected string _proceedLabel = Text.Finish;

        /// <summary>
        /// Collection of chapters of the workflow.
        /// Every ActivityWorkflowItem will be mapped to a chapter, the ActivityWorkflowItemView (View).
        /// Chapters can contains 
        /// 1. instructions
        /// 2. multiple ActivityWorkflowItems.
        /// This can be used to divide the worklfow into several visual sub-steps.
        /// </summary>
        public ObservableCollection<Chapter> Chapters { get; } = new ObservableCollection<Chapter>();

        /// <summary>
        /// Status information set from outside, indicating whether the user has permissions to create the final result (e.g. create the 
        /// calibration certificate (calibrator). If the permissions are missing this information is stored in the result of the
        /// workflow.
        /// </summary>
        private bool _hasPermissionToCreateFinalResult = true;

        #endregion Properties

        /// <summary>
        /// Creates the workflow with the given name.
        /// </summary>
        /// <param name="Name"></param>
        /// <param name="activityFactory"></param>
        /// <param name="mediaManager"></param>
        public WorkflowBasePro(string Name, IActivityFactory activityFactory, IMediaManager mediaManager)
        {
            _name = Name;
            // The title starts equal to the name; derived classes can overwrite _workflowTitle.
            _workflowTitle = Name;
            _activityFactory = activityFactory;
            _MediaManager = mediaManager;
            _MediaItemList = new MediaItemList(_MediaManager);
            
            // Default instruction. The rollback right after makes it the visible one, so
            // WorkflowInstruction has a value as soon as construction ends.
            _workflowInstruction = new Style.Controls.Instruction(Text.PerformTasksStepByStep);
            rollbackWorkflowInstruction();
        }

        protected void AddMediaInstruction(string documentName, string documentKey, bool isVisible = true, bool isOnlyVisibleIfHyperLinkIsPresent = false)
        {
            // Every media item is given the same media manager the workflow holds.
            _MediaItemList.AddMediaItem(new MediaItem(
                documentName,
                documentKey,
                _MediaManager,
                isVisible,
                isOnlyVisibleIfHyperLinkIsPresent));
        }

        protected void SetMediaInstructionTitle(string title)
        {
            _MediaItemList.SetMediaInstructionTitle(title);
        }

        protected void SetMediaInstructionsTitle(string title)
        {
            _MediaItemList.SetMediaInstructionsTitle(title);
        }

        protected void AddChapter(ChapterBasePro chapter)
        {
            // Chapters are visited and opened by UpdateIsNext in the order they are added here.
            // The parameter type keeps chapters added this way ChapterBasePro, which the index
            // helpers require.
            Chapters.Add(chapter);
        }

        protected void AddWorkflowInstruction(Style.Controls.Instruction workflowInstruction)
        {
            // Sets both the base and the visible instruction, so a later rollback returns to this
            // one.
            _workflowInstruction = workflowInstruction;
            _workflowInstructionUpdate = workflowInstruction;
        }

        private void rollbackWorkflowInstruction()
        {
            _workflowInstructionUpdate = _workflowInstruction;
        }

        /// <summary>
        /// Constant false at this level; the executable's CanFinish comes from its own flag
        /// instead.
        /// </summary>
        public bool CanFinish => false;

        /// <summary>
        /// Checks if the workflow has data that are not saved
        /// </summary>
        public bool HasUnsavedData
        {
            get
            {
                foreach (var chapter in Chapters)
                {
                    // Each item is cast to IDataProducer, so an item that does not implement it
                    // makes the cast throw InvalidCastException. The first item with unsaved data
                    // ends the search, and an empty workflow reports false.
                    foreach (var item in chapter.Items)
                        if (((IDataProducer)item).HasUnsavedData) return true;
                }
                return false;
            }
        }

        public virtual bool CanStartItem(IWorkflowItem item)
        {
            foreach (var chapterhandle in Chapters)
            {
                // Chapters are checked in order. A chapter that is not a ChapterBasePro, met
                // before the chapter that decides, throws.
                ChapterBasePro chapter = chapterhandle as ChapterBasePro;
                if (chapter == null)
                {
                    throw new InvalidOperationException("WorkflowBasePro can only handles BaseChapters");
                }
                // Finalized and upcoming chapters are skipped, so an item whose chapter is not
                // open yet, or is already closed, can never start.
                if (!chapter.IsFinalized && !chapter.IsUpcommingChapter && chapter.HasItem(item))
                {
                    // only the chapter can start an activity, where the item 
                    // belongs to AND where the preceding steps are done (CanStartItem)
                    return chapter.CanStartItem(item);
                }                
            }
            // The logic is moved to the chapter, the workflow knows only chapters
            return false;
        }

        /// <summary>
        /// Returns the index of the first active chapter after lastIndex, or NO_CHAPTER_INDEX if
        /// there is none. Values below -1 are raised to -1 so the search starts at 0. With five
        /// chapters and lastIndex 2, only indexes 3 and 4 are checked.
        /// </summary>
        private int getIndexOfNextActiveChapter(int lastIndex = -1)
        {
            if (lastIndex < -1)
            {
                lastIndex = -1;
            }
            for (int index = lastIndex + 1; index < Chapters.Count; index++)
            {
                var chapter = Chapters[index] as ChapterBasePro;
                if (chapter == null)
                {
                    throw new InvalidOperationException("WorkflowBasePro with a none ChapterBasePro");
                }
                if (chapter.IsActivChapter)
                {
                    return index;
                }
            }
            return NO_CHAPTER_INDEX;
        }

        /// <summary>
        /// Always scans from index 0, so it finds the earliest chapter still waiting to be opened.
        /// </summary>
        private int getIndexFirstUpcommingChapter()
        {
            for (int index = 0; index < Chapters.Count; index++)
            {
                var chapter = Chapters[index] as ChapterBasePro;
                if (chapter == null)
                {
                    throw new InvalidOperationException("WorkflowBasePro with a none ChapterBasePro");
                }
                if (chapter.IsUpcommingChapter)
                {
                    return index;
                }
            }
            return NO_CHAPTER_INDEX;
        }

        /// <summary>
        /// after the last item is done, the last chapter is still marked as uncompleted
        /// In this case, the chapter set "isCompleted = true", logs the timestamp, disables add commands ....
        /// and is allowed to create the result file.
        /// </summary>
        /// <returns></returns>
        public virtual bool UpdateIsNext()
        {
            // True when the chapter about to be closed first became active during this call. It is
            // passed to the postprocess hook only if that same first chapter stops the closing
            // loop, and it is reset after the first pass.
            bool LastChapterIsOpen = false;
            // Without permission the workflow ends at once as completed and the proceed label
            // becomes Cancel; no chapter is touched.
            if (HasPermissionToExecuteWorkflow() == false)
            {
                updateProceedButton(Text.Cancel, false);
                return
                    UpdateIsNext_Postprocess(
                        indexOfOpenChapter: NO_CHAPTER_INDEX,
                        chapterWasactivated: false,
                        workflowIsCompleted: true);
            }
            // The workflow is finished, if there is no activ chapter and there 
            // is no upcomming chapter.

            if (Chapters.Count <= 0)
            {
                // No chapter, there there can be no final results
                return UpdateIsNext_Postprocess(
                    indexOfOpenChapter: NO_CHAPTER_INDEX,
                    chapterWasactivated: false,
                    workflowIsCompleted: true);
            }

            #region load the information about the workflow state
            // Passing NO_CHAPTER_INDEX as lastIndex makes the search start at index 0, so closing
            // begins at the first active chapter.
            int indexOfClosingChapter = getIndexOfNextActiveChapter(NO_CHAPTER_INDEX);
            int indexOfUpcommingChapter = getIndexFirstUpcommingChapter();

            // No active and no upcoming chapter means every chapter is done, so the workflow
            // reports completion.
            if ((indexOfClosingChapter == NO_CHAPTER_INDEX) &&
                (indexOfUpcommingChapter == NO_CHAPTER_INDEX)) 
            {
                return UpdateIsNext_Postprocess(
                    indexOfOpenChapter: NO_CHAPTER_INDEX,
                    chapterWasactivated: false,
                    workflowIsCompleted: true);
            }

            if (indexOfClosingChapter == NO_CHAPTER_INDEX)
            {
                #region Chapters are Only Upcomming
                // With no active chapter, the first upcoming one is opened. If ActivateAndOpen
                // returns true, the call ends there as not completed. If it returns false but the
                // chapter became active anyway, the loop below closes it at once. If it is still
                // not active, activation failed and an exception is thrown.
                var chapter = Chapters[indexOfUpcommingChapter] as ChapterBasePro;
                if (chapter == null)
                {
                    throw new InvalidOperationException("WorkflowBasePro with a none ChapterBasePro");
                }
                else
                {
                    indexOfClosingChapter = indexOfUpcommingChapter;
                    if (chapter.ActivateAndOpen())
                    {
                        return UpdateIsNext_Postprocess(
                            indexOfOpenChapter: indexOfUpcommingChapter,
                            chapterWasactivated: true,
                            workflowIsCompleted: false);
                    }
                    if (chapter.IsActivChapter)
                    {
                        LastChapterIsOpen = true;
                    }
                    else
                    {
                        throw new InvalidOperationException("WorkflowBasePro could not activate the ChapterBasePro");
                    }
                }
                #endregion Chapters are Only Upcomming
            }
            #endregion load the information about the workflow state

            // Walks the active chapters in index order. A chapter whose UpateIsNext returns false
            // still has open work, so the call stops there and reports it as open. Example with
            // chapter 0 finalized, 1 active and 2 upcoming: index 1 is checked first, and if it
            // returns false the result is Postprocess(1, false, false), so not completed.
            while (indexOfClosingChapter != NO_CHAPTER_INDEX)
            {
                #region loopbody Close Active Chapters
                ChapterBasePro closingChapter = Chapters[indexOfClosingChapter] as ChapterBasePro;
                if (closingChapter == null)
                {
                    throw new InvalidOperationException("WorkflowBasePro with a none ChapterBasePro");
                }
                else if (false == closingChapter.UpateIsNext())
                {
                    return UpdateIsNext_Postprocess(
                        indexOfOpenChapter: indexOfClosingChapter,
                        chapterWasactivated: LastChapterIsOpen,
                        workflowIsCompleted: false);
                }

                #region final results of the chapters
                // Only chapters whose open tasks are all done are finalized; the others stay as
                // they are and the loop moves on.
                if (closingChapter.AllOpenTasksDone)
                {
                    closingChapter.finalize();
                }
                #endregion final results of the chapters

                #region open / close chapter
                LastChapterIsOpen = false;
                // The search continues after the current index, so each active chapter is visited
                // at most once per call.
                indexOfClosingChapter = getIndexOfNextActiveChapter(indexOfClosingChapter);
                #endregion open / close chapter
                #endregion loopbody Close Active Chapters
            }

            // Once every active chapter has passed, the first upcoming chapter is opened. If
            // ActivateAndOpen returns true, the call ends with that chapter open; in the example
            // above, chapter 2 is opened and the result is false. A chapter that stays inactive
            // throws; otherwise the loop looks for the first upcoming chapter again. When none is
            // left, the workflow is complete.
            while (true) // looop for loadIsActiveChapter
            { 
                #region loadIsActiveChapter

                // the instruction is updated in the activeChapters
                rollbackWorkflowInstruction();
                // The rollback just above restores the base instruction on every pass, including
                // the last one, which finds no upcoming chapter.
                indexOfUpcommingChapter = getIndexFirstUpcommingChapter();
                if (indexOfUpcommingChapter == NO_CHAPTER_INDEX)
                {
                    break;
                }
                else
                {
                    var chapter = Chapters[indexOfUpcommingChapter] as ChapterBasePro;
                    if (chapter == null)
                    {
                        throw new InvalidOperationException("WorkflowBasePro with a none ChapterBasePro");
                    }
                    else
                    {
                        indexOfClosingChapter = indexOfUpcommingChapter;
                        if (chapter.ActivateAndOpen())
                        {
                            return UpdateIsNext_Postprocess(
                                indexOfOpenChapter: indexOfClosingChapter,
                                chapterWasactivated: true,
                                workflowIsCompleted: false);
                        }
                        if (chapter.IsActivChapter == false)
                        {
                            throw new InvalidOperationException("WorkflowBasePro could not activate next chapter");
                        }
                    }
                }
                #endregion loadIsActiveChapter
            }
            
            // no open chapter and no upcomming chapter
            return UpdateIsNext_Postprocess(
                indexOfOpenChapter: NO_CHAPTER_INDEX,
                chapterWasactivated: false,
                workflowIsCompleted: true);
        }

        /// <summary>
        /// Hook for derived workflows. The base returns workflowIsCompleted unchanged, so
        /// UpdateIsNext returns true only when the workflow is complete; the index and activation
        /// flag are there for overrides.
        /// </summary>
        protected virtual bool UpdateIsNext_Postprocess(int indexOfOpenChapter, bool chapterWasactivated, bool workflowIsCompleted)
        {
            return workflowIsCompleted;
        }

        /// <summary>
        /// Returns the index after IndexOfClosedChapter, or NO_CHAPTER_INDEX past the end. With
        /// three chapters, 1 gives 2 and 2 gives -1.
        /// </summary>
        protected virtual int getIndexOfNextChapter(int IndexOfClosedChapter)
        {
            int indexOfNexthapter = IndexOfClosedChapter + 1;
            if (indexOfNexthapter > (Chapters.Count - 1))
            {
                return NO_CHAPTER_INDEX;
            }
            return indexOfNexthapter;
        }

        /// <summary>
        /// Nothing to load at this level, so it returns an already completed task.
        /// </summary>
        public Task InitializeAsync()
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// Changes only the visible instruction. The next rollback, or AddWorkflowInstruction,
        /// replaces it.
        /// </summary>
        public void updateWorkflowInstruction(Style.Controls.Instruction workflowInstruction)
        {
            _workflowInstructionUpdate = workflowInstruction;
        }

        /// <summary>
        /// Stores the label that ProceedLabel returns.
        /// </summary>
        public void updateProceedButton(string label, bool status)
        {
            _proceedLabel = label;
        }

        /// <summary>
        /// Raises PropertyChanged with Text.CalibrationCertificatePerformed as the property name,
        /// but only when the item at itemIndex is a CertificateWorkflowItem.
        /// WorkflowBaseProExecutable listens for that name and runs UpdateIsNext.
        /// </summary>
        public void raiseCertificateItemUpdate(ChapterBasePro chapter, int itemIndex)
        {
            if (chapter.Items[itemIndex] is CertificateWorkflowItem)
                RaisePropertyChanged(Text.CalibrationCertificatePerformed); // raise changed
        }

        #region BaseReport Handling

        public void InitializeAfterRestart(IWorkflowProCustomerReportFileHandler CustomerReportFileHandler)
        {
            // A chapter that is not a ChapterBasePro is skipped here rather than causing an
            // exception.
            foreach (Chapter currentChapter in Chapters)
            {
                ChapterBasePro chapter = currentChapter as ChapterBasePro;
                if (chapter != null)
                {
                    chapter.InitializeAfterRestart(CustomerReportFileHandler);
                }
            }
        }

        public virtual void WorkflowItemIsStarted(IWorkflowItem item, IWorkflowProCustomerReportFileHandler customerReportFileHandler)
        {
            // Items whose chapter is not a ChapterBasePro are ignored.
            var chapter = (item.Chapter as ChapterBasePro);
            if (chapter != null)
            {
                // On the first start within a chapter, every earlier chapter not yet finalized is
                // finalized, and the chapter's Started state is written before the item itself is
                // recorded. If the chapter is not in Chapters, IndexOf gives -1 and no earlier
                // chapter is touched.
                if (chapter.IsReportStarted == false)
                {
                    int chapterIndex = Chapters.IndexOf(item.Chapter);
                    for (int I = 0; chapterIndex > I; I++)
                    {
                        var previousChapter = Chapters[I] as ChapterBasePro;
                        if (previousChapter != null && !previousChapter.IsFinalized)
                        {
                            previousChapter.finalize();
                        }
                    }
                    chapter.writeChapterStateInBinFile(customerReportFileHandler, BinSectionState.Started);
                }
                chapter.WorkflowItemIsStarted(item, customerReportFileHandler);
            }
        }

        public virtual object GetActivityConfiguration(IWorkflowItem workflowItem, Type activityType, object activityConfiguration)
        {
            // Returns null when the item's chapter is not a ChapterBasePro. Otherwise the chapter
            // decides, and it may return the incoming configuration unchanged.
            var chapter = (workflowItem.Chapter as ChapterBasePro);
            if (chapter != null)
            {
                return chapter.GetActivityConfiguration(workflowItem, activityType, activityConfiguration);
            }
            return null;
        }

        public virtual void writeWorkflowStateInBinFile(IWorkflowProCustomerReportFileHandler customerReportFileHandler, BinSectionState state)
        {
            // Closed and Paused write a section only if the report was started, then clear the
            // flag. Every other state writes only if the report was not started yet, then sets the
            // flag. So repeated starts produce a single section until a close or pause. A null
            // handler writes nothing but still updates the flag.
            if (state == BinSectionState.Closed ||
                state == BinSectionState.Paused )
            {
                if (customerReportFileHandler != null && _isReportStarted)
                {
                    customerReportFileHandler.AddDataToBinFile(
                        new BinSection(this,state));
                }

                _isReportStarted = false;
            }
            else
            {
                if (customerReportFileHandler != null && _isReportStarted == false)
                {
                    customerReportFileHandler.AddDataToBinFile(
                        new BinSection(this, state));
                }
                _isReportStarted = true;
            }
        }

        #endregion BaseReport Handling

        #region IWorkflowBaseProHandle

        /// <summary>
        /// Defaults to true. SetNoPermissionToCreateFinalResult is the only shown way to change it,
        /// and it can only set false.
        /// </summary>
        public bool HasPermissionToCreateFinalResult()
        {
            return _hasPermissionToCreateFinalResult;
        }

        public void SetNoPermissionToCreateFinalResult()
        {
            _hasPermissionToCreateFinalResult = false;
        }

        /// <summary>
        /// By default, execution permission follows the same flag, so clearing it makes
        /// UpdateIsNext end the workflow. Derived workflows can override this.
        /// </summary>
        protected virtual bool HasPermissionToExecuteWorkflow()
        {
            return _hasPermissionToCreateFinalResult;
        }
        #endregion IWorkflowBaseProHandle

    }
}
