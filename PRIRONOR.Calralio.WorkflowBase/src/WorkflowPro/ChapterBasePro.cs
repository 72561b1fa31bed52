using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.Properties;
using PRIRONOR.Calralio.Workflow;
using PRIRONOR.Calralio.WorkflowBase.WorkflowPro.Report;
using System;
using PRIRONOR.Calralio.WorkflowBase.Properties;
using System.Linq;

namespace PRIRONOR.Calralio.WorkflowBase.WorkflowPro
{

    /// <summary>
    ///        Base class for a workflow chapter in the workflow pro application. <para />
    ///        This chapter is an extension of the normal Chapter class. <para />
    ///        <para />
    ///        --- Chapter States ---<para />
    ///        A workflow pro chapter is always in, only one of the following three states
    ///            • Upcoming: The chapter is under preparation
    ///                o The chapter is hidden
    ///            <para />
    ///            • Active: the Chapter is currently performed by the Operator
    ///                o Chapter is visible<para />
    ///                o The workflow Items can be performed step by step            <para />
    ///            <para />
    ///            • Finalized: the chapter is completed. Nothing can be done in it any more<para />
    ///                o Chapter is visible<para />
    ///                o The chapter can be opened to review<para />
    ///        <para />
    ///        The difference between "IsOpen" (Chapter base property) and active is that the chapter can be open but not active. In this case the chapter can be reviewed but no tasks can be started.<para />
    ///        <para />
    /// 
    ///         --- Chpater state transitions ---<para />
    ///          The state of the chapter can be changed by derivative classes, looking at the workflow items. The criteria can be different for each chpater, depending on<para />
    ///          the order of the world... <para />
    /// <para />
    ///         Normaly, th chapter state changes as follows: 'Upcoming' → 'Active' → 'Finalized'. The state 'Finalized' can't be exited by intention.<para />
    ///         <para />
    /// <para />
    ///        --- Essential methods ---<para />
    ///         There are a few essential methods which must be implemented by the derivatives to control the state of the chapter<para />
    ///            -> activate (This method would be an action to change between 'Upcoming' and 'Active')<para />
    ///            -> finalize (This method would be an action to change 'Active' into 'Finalized')<para />
    ///            -> open<para />
    ///            -> close
    ///            <para />
    ///            Please not the 'open' and 'close' methods are related to the '_isOpen' flag from the chapter base and have no connection to the state of the chapter (intention).
    ///            <para />
    /// 
    ///         When a chapter class is ready for use, at least the 'activate' (to change into active mode) and the 'finalized' methode has to be implemented.
    /// 
    /// </summary>
    public abstract class ChapterBasePro : Chapter
    {
        /// <summary>
        /// Sentinel for "no such item". Several index fields start at this value, and lookups
        /// return it.
        /// </summary>
        public const int NO_ITEM_INDEX = -1;

        #region Members

        protected IActivityFactory _activityFactory;
        protected IWorkflowBaseProHandle _workflowHandle;

        protected IWorkflowProCustomerReportFileHandler _customerReportFileHandler;

        private bool _isUpcommingChapter = true;
        private bool _isReportStarted = false;

        private bool _allMandatoryTaskDone = false;
        private bool _allOpenTasksDone = false;

        private bool _isFinalized = false;

        #region Certificate related

        /// <summary>
        /// CertificateWorkflowItemIndex to CertificateLastActivityWorkflowIndex is the range of
        /// items a performed certificate stands in for. Both stay -1 until a certificate is added.
        /// </summary>
        private int CertificateWorkflowItemIndex = NO_ITEM_INDEX;
        private int CertificateLastActivityWorkflowIndex = NO_ITEM_INDEX;

        #endregion

        #endregion

        #region Properties

        /// <summary>
        /// The chapter name doubles as the report id, so renaming a chapter changes its report
        /// identity.
        /// </summary>
        protected string _ReportId { get => Name; }

        #region ReportId
        public string ReportId => _ReportId;
        #endregion

        #region IsUpcommingChapter
        public bool IsUpcommingChapter => _isUpcommingChapter;
        #endregion

        #region IsReportStarted
        /// <summary>
        /// Flag which can be used write always just the first workflowitem of a chapter into the report
        /// </summary>
        public bool IsReportStarted => _isReportStarted;
        #endregion

        #region IsFinalized
        public bool IsFinalized => _isFinalized;
        #endregion

        #region IsActiv
        public bool IsActivChapter => !_isFinalized && !_isUpcommingChapter;
        #endregion

        #region AllMandatoryTaskDone
        public bool AllMandatoryTaskDone => _allMandatoryTaskDone;
        #endregion

        #region AllOpenTasksDone
        public bool AllOpenTasksDone => _allOpenTasksDone;
        #endregion

        #region CertificateItem
        protected CertificateWorkflowItem CertificateItem
        {
            get
            {
                // Only the index is checked against the sentinel. A stale index beyond Items.Count
                // would throw here.
                if (NO_ITEM_INDEX != CertificateWorkflowItemIndex && null != base.Items[CertificateWorkflowItemIndex])
                {
                    return base.Items[CertificateWorkflowItemIndex] as CertificateWorkflowItem;
                }
                return null;
            }
        }
        #endregion

        #endregion

        #region Constructors

        #region ChapterBasePro()

        /// <summary>
        /// Constructor for a chapter in the driving order
        /// </summary>
        public ChapterBasePro(string chapterName, IActivityFactory activityFactory, IWorkflowBaseProHandle workflowHandle)
        {
            _activityFactory = activityFactory;
            _workflowHandle = workflowHandle;

            base.IsOpen = false;
            base.Name = chapterName;
        }
        #endregion

        #endregion

        #region AddWorkflowItems

        #region AddActivityWorkflowItem

        /// <summary>
        /// Adds an activity item to the list of workflow items. Has to be called in the derivative constructor.
        /// </summary>
        protected void AddActivityWorkflowItem(Type typeOfActivity, bool isMandatory, string newWorkflowItemName = null)
        {
            var item = new ActivityWorkflowItem(_activityFactory, typeOfActivity, this, newWorkflowItemName);
            item.IsMandatory = isMandatory;
            base.AddItem(item);

            // Activity items added after the certificate grow the covered range by one each.
            // Example: with the certificate at 2, adding two items moves the last covered index
            // from 2 to 4.
            if (NO_ITEM_INDEX != CertificateWorkflowItemIndex )
            {
                CertificateLastActivityWorkflowIndex++;
            }
        }
        #endregion

        #region AddCertificateWorkflowItem

        /// <summary>
        /// Adds the certificate to the list of workflow items. Has to be called in the derivative constructor.
        /// <para/>
        /// This method can be called only once. The certificate will be the last item in the list of workflow items.
        /// </summary>
        protected void AddCertificateWorkflowItem()
        {
            if (NO_ITEM_INDEX == CertificateWorkflowItemIndex)
            {
                var item = new CertificateWorkflowItem(this);
                base.AddItem(item);

                item.IsFinal = true;

                item.Completed += CertificateItem_Completed;

                // The certificate's index is fixed at the moment it is added. Items must not be
                // inserted before it afterwards.
                CertificateWorkflowItemIndex = base.Items.Count - 1;
                CertificateLastActivityWorkflowIndex = CertificateWorkflowItemIndex;
            }
            else
            {
                throw new Exception("Error: only one Certificate Workflow Item allowed in ine chapter");
            }
        }
        #endregion

        #region ExcludeActivityWorkflowItemFromTheCertificate
        /// <summary>
        /// Last items of chapter should be excluded from the certificate in some cases, i.e. spring calibration. Use
        /// noOfItemsToExclude to exclude the right amount of items.
        /// </summary>
        /// <param name="noOfItemsToExclude"> Number of last items before certificate which will be exluded </param>
        /// 
        protected void ExcludeActivityWorkflowItemFromTheCertificate(int noOfItemsToExclude = 0)
        {
            // Example: 6 items with the certificate at 2, excluding 1, gives
            // indexBeforeCertificate 4, so items 3 and 4 stay covered and item 5 is not.
            int indexBeforeCertificate = (base.Items.Count - 1) - noOfItemsToExclude;

            // ExcludeFromCertificate is only allowed for ActivityWorkflowItems 
            // performed before Certificate. Warning: ExcludeFromCertificate is called AFTER AddCertificateWorkflowItem !
            if ( CertificateWorkflowItemIndex < indexBeforeCertificate )
            {
                CertificateLastActivityWorkflowIndex = indexBeforeCertificate;
            }
            else
            {
                throw new Exception("Error: can't be more than Items below the CertificateWorkflowItem!");
            }
        }
        #endregion

        #endregion

        #region CertificateItem_Completed

        /// <summary>
        /// This handler is attached only to the certificate of this chapter. The hash code
        /// comparison checks that the sender is that same item.
        /// </summary>
        protected virtual void CertificateItem_Completed(object sender, EventArgs e)
        {
            if(null != CertificateItem){
                if (sender.GetHashCode().Equals(CertificateItem.GetHashCode()))
                {
                    // A certificate completed in a closed chapter reopens it. An upcoming chapter
                    // cannot be reopened, so that case throws.
                    if (false == base.IsOpen)
                    {
                        if (false == open())
                        {
                            throw new Exception("Ups! The Certificate button was pressed in a chapter which not can be open again!");
                        }
                    }
                    ///Determining the next Item
                    if (false == CertificateItem.CertificatePerformed)
                    {
                        foreach (var item in Items)
                        {
                            item.IsNext = false;
                        }
                        CertificateItem.IsNext = true;

                        // raise Event which enable the following Items
                        _workflowHandle.raiseCertificateItemUpdate(this, CertificateWorkflowItemIndex);
                    }
                    ///Determining the next Item
                    if (true == CertificateItem.CertificatePerformed)
                    {
                        foreach (var item in Items)
                        {
                            item.IsNext = false;
                        }
                        // With the certificate done, the cursor jumps to the last covered item.
                        // UpateIsNext then treats that item as completed and moves past the range.
                        Items[CertificateLastActivityWorkflowIndex].IsNext = true;

                        // raise Event which enable the following Items
                        _workflowHandle.raiseCertificateItemUpdate(this, CertificateWorkflowItemIndex);
                    }
                }
            }
        }

        #endregion

        #region CanStartItem

        /// <summary>
        /// Items are matched by hash code, not by reference. Two items with equal hash codes would
        /// count as the same item.
        /// </summary>
        public virtual bool HasItem(IWorkflowItem item)
        {
            return base.Items.Any(listItem => listItem.GetHashCode() == item.GetHashCode());
        }

        /// <summary>
        /// Checks if activity items is part of the chapter, if the certificate is final and returns a boolean if the item can be started.
        /// </summary>
        public virtual bool CanStartItem(IWorkflowItem item)
        {
            if (false == this.IsFinalized)
            {

                if (false == this.IsUpcommingChapter)
                {
                    if (HasItem(item))
                    {
                        if (false == ItemCoveredByCertificate(item))
                        {

                            // The certificate is picked out by its display name. If no certificate
                            // was added, CertificateItem is null and this line throws for that
                            // item.
                            if ((item.Name.Equals(Text.CalibrationCertificatePerformed) && CertificateItem.IsFinal))
                            {
                                return false;
                            }

                            if (item.IsNext)
                            {
                                return true;
                            }
                            else
                            {
                                if (false == item.IsMandatory)
                                {
                                    if (AllPreviousMandatoryItemsAreCompleted(item))
                                    {
                                        return true;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Determine if all items in the list related to the selected item get skiped,failed or succsess
        /// </summary>

        protected bool AllPreviousMandatoryItemsAreCompleted(IWorkflowItem item)
        {
            for (int i = 0; i < Items.Count; i++)
            {
                if (Items[i].GetHashCode().Equals(item.GetHashCode()))
                {
                    return true;
                }
                else if (Items[i].IsMandatory && !isActItemCompleted(i))
                {
                    return false;
                }
            }
            return true;
        }
        #endregion

        #region UpateIsNext

        /// <summary>
        /// Moves the IsNext cursor forward and returns true when the chapter has no remaining
        /// mandatory item. Call it after each item finishes.
        /// </summary>
        public virtual bool UpateIsNext()
        {
            // An empty chapter finalizes at once and reports itself complete.
            if (Items.Count <= 0)
            {
                _allMandatoryTaskDone = true;
                _allOpenTasksDone = true;

                finalize();
                return UpateIsNext_Postprocess(NO_ITEM_INDEX, true);
            }

            int nextItemIndex = NO_ITEM_INDEX;

            #region Search for the next item

            for (int Index = 0; Index < Items.Count; Index++)
            {
                if (Items[Index].IsNext)
                {
                    nextItemIndex = Index;
                    break;
                }
            }
            #endregion

            // No item is marked next yet, so the search starts from the beginning of the list.
            if (NO_ITEM_INDEX == nextItemIndex)
            {
                nextItemIndex = UpateIsNext_getNextItemIndex(nextItemIndex);
                if (NO_ITEM_INDEX == nextItemIndex)
                {
                    //No more items in the list
                    update_allOpenTasksDone();
                    update_allMandatoryTaskDone();

                    // there was no item list what prevented from the finalization of the chapter, so
                    //finalize it now
                    if (_allOpenTasksDone)
                    {
                        finalize();
                    }

                    return UpateIsNext_Postprocess(NO_ITEM_INDEX, true);
                }
                else
                {
                    Items[nextItemIndex].IsNext = true;
                    return UpateIsNext_Postprocess(nextItemIndex, false);
                }
            }
            else //  item' IS Next
            {
                // Success, Failed, or sitting inside a performed certificate's range all count as
                // completed here. Skipped and Cancelled do not.
                if (isActItemCompleted(nextItemIndex))
                {
                    #region update Certificate if actual is Activity Workflow Item
                    if (null != CertificateItem)
                    {
                        // Completing a covered item without a performed certificate makes the
                        // certificate final. Completing an item past the range does so only if the
                        // certificate was performed.
                        if ((nextItemIndex > CertificateWorkflowItemIndex) && (nextItemIndex <= CertificateLastActivityWorkflowIndex) && (false == CertificateItem.CertificatePerformed))
                        {
                            CertificateItem.IsFinal = true;
                        }
                        else if (nextItemIndex > CertificateLastActivityWorkflowIndex)
                        {
                            if (true == CertificateItem.CertificatePerformed)
                            {
                                CertificateItem.IsFinal = true;
                            }
                        }
                    }
                    #endregion


                    Items[nextItemIndex].IsNext = false;
                    nextItemIndex = UpateIsNext_getNextItemIndex(nextItemIndex);
                    // Returns true even when optional work is still open. In that case the chapter
                    // is complete but not finalized.
                    if (nextItemIndex < 0)
                    {
                        //No more items in the list
                        update_allOpenTasksDone();
                        update_allMandatoryTaskDone();

                        // there was no item list what prevented from the finalization of the chapter, so
                        //finalize it now
                        if (_allOpenTasksDone)
                        {
                            finalize();
                        }

                        return UpateIsNext_Postprocess(nextItemIndex, true);
                    }
                    else
                    {
                        Items[nextItemIndex].IsNext = true;

                        return UpateIsNext_Postprocess(nextItemIndex, false);
                    }
                }
                else
                {
                    //current item is not completed!
                    return UpateIsNext_Postprocess(nextItemIndex, false);
                }
            }
        }

        /// <summary>
        /// Hook for derived chapters to react to the new cursor. The default just passes the
        /// completion flag through.
        /// </summary>
        protected virtual bool UpateIsNext_Postprocess(int NextItemIndex, bool ChapterIsComplete)
        {
            return ChapterIsComplete;
        }


        #endregion

        #region DetermineIsCompleted 

        /// <summary>
        /// check if the activity is finished sucessfully before certificate created
        /// Only in activity workflow item =>certificate workflow item will be check if chapter complete in finalize()
        /// </summary>
        /// <param name="actItemIsNextIndex"> actuall Item in the Workflow to be checked if it is a sucessfully finished item</param>
        protected virtual bool isActItemCompleted(int actItemIsNextIndex)
        {
            if (ExecutorResult.Success == Items[actItemIsNextIndex].Result ||
                ExecutorResult.Failed == Items[actItemIsNextIndex].Result)
            {
                return true;
            }
            else
            if ((actItemIsNextIndex > CertificateWorkflowItemIndex) && (actItemIsNextIndex <= CertificateLastActivityWorkflowIndex) && (true == CertificateItem.CertificatePerformed))
            {
                return true;
            }

            return false;
        }
        #endregion

        #region UpateIsNext_getNextItemIndex

        /// <summary>
        /// Returns the next mandatory item after the given index, or -1. Passing -1 searches from
        /// index 0. Optional items are never selected as next.
        /// </summary>
        protected virtual int UpateIsNext_getNextItemIndex(int actItemIsNextIndex)
        {
            int NextItemIndex = 0;

            if (NO_ITEM_INDEX != actItemIsNextIndex)
            {
                if (actItemIsNextIndex == CertificateWorkflowItemIndex)
                {
                    // Shift index for next item, depending on certificate was printed or not.
                    if (null != CertificateItem)
                    {
                        if (true == CertificateItem.CertificatePerformed)
                        {
                            // A performed certificate skips the whole covered range. Example:
                            // certificate at 2 with its range ending at 4 continues the search at
                            // 5.
                            NextItemIndex = CertificateLastActivityWorkflowIndex + 1;
                        }
                        else
                        {
                            NextItemIndex = actItemIsNextIndex + 1;
                        }
                    }
                    else
                    {
                        NextItemIndex = actItemIsNextIndex + 1;
                    }

                }
                else
                {
                    // Else next element in Workflow
                    NextItemIndex = actItemIsNextIndex + 1;
                }
            }

            while (NextItemIndex < Items.Count)
            {
                if ( (Items[NextItemIndex] == CertificateItem) && (null != CertificateItem) )
                {
                    // Passing an unperformed certificate, one with a null result, reopens it as
                    // not final.
                    if (null == CertificateItem.CertificatePerformed)
                    {
                        CertificateItem.IsFinal = false;
                    }
                }

                if (Items[NextItemIndex].IsMandatory)
                {
                    return NextItemIndex;
                }
                else
                {
                    NextItemIndex++;
                }
            }

            return NO_ITEM_INDEX;
        }

        #endregion

        #region update_allMandatoryTaskDone
        private void update_allMandatoryTaskDone()
        {
            // Searches mandatory items that are not yet completed.
            if (NO_ITEM_INDEX == getNextItemIndex(NO_ITEM_INDEX, true, true))
            {
                _allMandatoryTaskDone = true;
            }
            else
            {
                _allMandatoryTaskDone = false;
            }
        }
        #endregion

        #region update_allOpenTasksDone
        private void update_allOpenTasksDone()
        {
            // Searches all items that are not yet completed, optional ones included.
            if (getNextItemIndex(NO_ITEM_INDEX, false, true) == NO_ITEM_INDEX)
            {
                _allOpenTasksDone = true;
            }
            else
            {
                _allOpenTasksDone = false;
            }
        }
        #endregion

        #region getNextItemIndex
        /// <summary>
        /// The search starts after lastIndex, so -1 means from the start. With both filters off,
        /// the first index after lastIndex is returned.
        /// </summary>
        protected int getNextItemIndex(int lastIndex = -1, bool mustBeMandatory = true, bool mustBeOpen = true)
        {
            for (int Index = (lastIndex + 1); Index < Items.Count; Index++)
            {
                bool itemTest = true;

                if (mustBeMandatory)
                {
                    itemTest = Items[Index].IsMandatory;
                }


                if (itemTest)
                {
                    if (mustBeOpen)
                    {
                        if (false == isActItemCompleted(Index))
                        {
                            return Index;
                        }
                    }
                    else
                    {
                        return Index;
                    }
                }
            }
            return NO_ITEM_INDEX;
        }


        #endregion

        #region close

        /// <summary>
        /// Close the chapter and clear the entire next tasks
        /// </summary>
        public virtual void close()
        {
            #region Clear all next tasks

            foreach (var item in base.Items)
            {
                item.IsNext = false;
            }
            #endregion

            base.IsOpen = false;

        }
        #endregion

        #region finalize

        /// <summary>
        /// Finalize the Chapter.
        /// When the chapter is finalized:
        ///     • the chapter can be opend to review the result.
        ///     • the certificate is final
        ///     • the _isFinalized flag is set
        /// </summary>
        public void finalize()
        {
            if( (NO_ITEM_INDEX != CertificateWorkflowItemIndex) && (null != CertificateItem) )
            {
                CertificateItem.IsFinal = true;
                if (true == CertificateItem.CertificatePerformed)
                {
                    // Covered items lose IsMandatory, so later mandatory checks no longer count
                    // them as open.
                    removeIsMandatoryFromItemsWhichAreCoveredByCertificate();
                }
            }

            _isFinalized = true;

            if(null != _customerReportFileHandler)
            {
                writeChapterStateInBinFile(_customerReportFileHandler, BinSectionState.Closed);
            }
        }

        /// <summary>
        /// This method removes the IsMandatory flags from the already done items.
        /// This can happens if the certificate is done publically.
        /// </summary>
        private void removeIsMandatoryFromItemsWhichAreCoveredByCertificate()
        {
            if (null != CertificateItem)
            {
                // The certificate itself is excluded, because the loop starts one past its index.
                for (int Index = CertificateWorkflowItemIndex + 1; Index <= CertificateLastActivityWorkflowIndex; Index++)
                {
                    var actItem = Items[Index] as ActivityWorkflowItem;
                    if (null != actItem)
                    {
                        actItem.IsMandatory = false;
                    }
                }
            }
        }

        #endregion

        #region open

        /// <summary>
        /// Open the chapter so that the user can view the content of the chapter again (operator workflow)
        /// <para />
        /// This method is related to the _isOpen flag
        /// </summary>
        public virtual bool open()
        {
            // Upcoming chapters cannot be opened. The return value tells callers whether opening
            // actually happened.
            if (false == _isUpcommingChapter)
            {
                base.IsOpen = true;
            }
            else
            {
                base.IsOpen = false;
            }

            return base.IsOpen;
        }

        #endregion

        #region ActivateAndOpen

        /// <summary>
        /// This method activate the chapter so that the user can interact with the chapter (operator  workflow).
        /// <para />
        /// After calling this method, the chapter will change into the state 'active'.
        /// </summary>
        public virtual bool ActivateAndOpen()
        {
            // Works only once, moving from upcoming to active. A finalized or already active
            // chapter returns false.
            if (false == _isUpcommingChapter || _isFinalized)
            {
                return false;
            }

            _isUpcommingChapter = false;

            //Open the chapter too to give the user direct access to his first task (need to handle only one workflow stage to get clicking distance shorter!)
            base.IsOpen = true;


            //Determine the next item.
            if (0 < Items.Count)
            {
                foreach (IWorkflowItem Item in Items)
                {
                    Item.IsNext = false;
                }

                int NextItemIndex = UpateIsNext_getNextItemIndex(NO_ITEM_INDEX);
                if(NO_ITEM_INDEX == NextItemIndex)
                {
                    //No item found, because they all have to be set to optional in this chapter
                    update_allMandatoryTaskDone();
                    update_allOpenTasksDone();

                    // Returns false when there are no mandatory items, yet the chapter stays
                    // active and is not finalized.
                    return false;
                }
                else
                {
                    Items[NextItemIndex].IsNext = true;
                    return true;
                }
                
            }
            else
            {
                _allMandatoryTaskDone = true;
                _allOpenTasksDone = true;

                return false;
            }
        }
        #endregion

        #region ItemCoveredByCertificate
        protected bool ItemCoveredByCertificate(IWorkflowItem item)
        {
            if (null == CertificateItem)
            {
                return false;
            }
            // The range starts at the certificate's own index, so the certificate counts as
            // covered too once it is performed.
            if ( (null != CertificateItem.CertificatePerformed) && true == CertificateItem.CertificatePerformed)
            {
                for (int Index = CertificateWorkflowItemIndex; Index <= CertificateLastActivityWorkflowIndex; Index++)
                {
                    if (Items[Index].GetHashCode().Equals(item.GetHashCode()))
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        #endregion

        #region GetActivityConfiguration
        /// <summary>
        /// Default returns the configuration unchanged. It exists for derived chapters to adjust it
        /// per item.
        /// </summary>
        public virtual object GetActivityConfiguration(IWorkflowItem workflowItem, Type activityType, object activityConfiguration)
        {
            if (!this.Items.Contains(workflowItem))
            {
                throw new System.Exception("Error: WorkflowItem not a part of the chapter " + base.Name);
            }

            return activityConfiguration;
        }

        #endregion

        #region WorkflowItemIsStarted
        public virtual void WorkflowItemIsStarted(IWorkflowItem item, ICustomerReportFileHandler customerReportFileHandler)
        {
            if (!this.Items.Contains(item))
            {
                throw new System.Exception("Error: WorkflowItem not a part of the chapter " + base.Name);
            }
        }

        #endregion

        #region writeChapterStateInBinFile
        /// <summary>
        /// The handler is stored even when it is null, so a later finalize uses whatever handler
        /// was passed last.
        /// </summary>
        public virtual void writeChapterStateInBinFile(IWorkflowProCustomerReportFileHandler customerReportFileHandler, BinSectionState state)
        {
            _customerReportFileHandler = customerReportFileHandler;

            // Closed or Paused writes a section only if one was started, then ends it. Any other
            // state writes a section only on the first call. Example: Active, Active, Closed
            // writes two sections.
            if ((BinSectionState.Closed == state) || (BinSectionState.Paused == state))
            {
                if ((null != customerReportFileHandler) && _isReportStarted)
                {
                    customerReportFileHandler.AddDataToBinFile(new BinSection(this, state));
                }
                _isReportStarted = false;
            }
            else
            //If the item state is something other than closed or paused, then write the section ID in the bin file.
            //But write it only first time. State is, at the most, needed at the beginning of a chapter
            {
                //write into bin file if the customerReport writer ist existing.
                if ((null != customerReportFileHandler) && (false == _isReportStarted))
                {
                    customerReportFileHandler.AddDataToBinFile(new BinSection(this, state));
                }
                _isReportStarted = true;
            }
        }

        #endregion

        public void InitializeAfterRestart(IWorkflowProCustomerReportFileHandler CustomerReportFileHandler)
        {
        }
    }
}
