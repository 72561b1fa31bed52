using System;
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.CustomerReportFunctions.CustomerReportItems;
using PRIRONOR.Calralio.CustomerReportFunctions.Interfaces;
using PRIRONOR.Calralio.Localization;
using PRIRONOR.Calralio.WorkflowBase.StdWfActivities.StdChecklistReportActivity;
using PRIRONOR.Calralio.Workflow;

namespace PRIRONOR.Calralio.WorkflowBase.WorkflowPro.Report
{
    /// <summary>
    /// Represents a "BinSection" within the context of assembling and structuring a report for execution or processing,
    /// encapsulating detailed information about task execution including its type, creation time, current state, result, and metadata regarding its creator.
    /// </summary>
    /// <remarks>
    /// The <see cref="BinSection"/> class serves the purpose of organizing segments of data or tasks, particularly within workflows.
    /// Each instance is uniquely identified and characterized by its purpose (<paramref name="SectionType"/>), creation timestamp (<paramref name="CreationTime"/>),
    /// current processing state (<paramref name="State"/>), outcome post-processing (<paramref name="Result"/>), and the type of object that created it (<paramref name="BinSectionCreatorType"/>).
    /// This information can be crucial for debugging, auditing, and optimizing execution flows within larger systems or processes.
    /// </remarks>
    [Serializable]
    public class BinSection : Section
    {
        public readonly BinSectionType SectionType;

        public readonly DateTime CreationTime;

        public readonly BinSectionState State;

        public readonly ExecutorResult Result;

        public readonly Type BinSectionCreatorType;

        /// <summary>
        /// Replaces specified unallowed characters in a string with allowed alternatives.
        /// This ensures the string's compatibility with systems or formats where certain characters may not be permitted.
        /// </summary>
        /// <param name="name">The original string that may contain unallowed characters.</param>
        /// <returns>
        /// The modified string after replacing unallowed characters. '<' and '>' are replaced with '_'.
        /// </returns>
        public static string replaceUnallowedNameChar(string name)
        {
            // Angle brackets are swapped out because ids and values end up in the XML report.
            // Throws if name is null.
            return name.Replace('<', '_').Replace('>', '_');
        }

		/// <summary>
		/// Retrieves the value associated with the specified key from the object's metadata as a string.
		/// If the value is of a text type, it attempts to translate the value using localization services.
		/// </summary>
		/// <param name="Key">The metadata key used to look up the value.</param>
		/// <param name="KeyPostFix">An optional postfix appended to the key before lookup. Defaults to an empty string.</param>
		/// <returns>
		/// The localized or raw string value associated with the key, or null if the key is null or not found.
		/// </returns>
		public string GetValueAsString(string Key, string KeyPostFix = "")
        {
            if (Key == null)
            { return null; }

            string ValueString;
            EValueType ValueType;
            // KeyPostFix is joined to Key before lookup; for example, Key "Step" with postfix "_1"
            // looks up "Step_1".
            if (GetValue(Key + KeyPostFix, out ValueString, out ValueType))
            {
                if (EValueType.Text == ValueType)
                {
                    // Only Text values are translated; values of any other type are returned
                    // unchanged.
                    return (LocalizationManager.Translate(ValueString));
                }
                else
                {
                    return (ValueString);
                }
            }
            return (null);
        }

        /// <summary>
        /// Retrieves the integer value from the metadata object by key, optionally appending a postfix to the key.
        /// </summary>
        /// <param name="Key">The base key used to look up metadata.</param>
        /// <param name="KeyPostFix">An optional string appended to the key before lookup. Defaults to an empty string.</param>
        /// <returns>
        /// The integer value corresponding to the composed key, or int.MinValue if the key is null, not found, or the value is not an integer.
        /// </returns>
        public int GetValueAsInt(string Key, string KeyPostFix = "")
        {
            if (Key == null)
            { return (int.MinValue); }

            string ValueString;
            EValueType ValueType;
            int ValueInt;
            if ((GetValue(Key + KeyPostFix, out ValueString, out ValueType)) && (int.TryParse(ValueString, out ValueInt)))
            {
                return (ValueInt);
            }
            // int.MinValue means missing or not a number, so a stored value of int.MinValue can't
            // be told apart from a miss.
            return (int.MinValue);
        }

        public static string GetBinSectionID(BinSectionType binSectionType, Type ObjectType, string name)
        {
            // Id format is "type::objectType::name", using the full type name from Type.ToString.
            // Only the name is sanitized here.
            return (binSectionType + "::" + ObjectType + "::" + replaceUnallowedNameChar(name));
        }

        public static string GetBinSectionID(BinSectionType binSectionType, string ObjectTypeAsString, string name)
        {
            return (binSectionType + "::" + replaceUnallowedNameChar(ObjectTypeAsString) + "::" + replaceUnallowedNameChar(name));
        }

        /// <summary>
        /// This choice of section type must match the one in the BinSection(IActivity)
        /// constructors, or ids and SectionType will disagree.
        /// </summary>
        public static string GetBinSectionID(IActivity activity)
        {
            var binSectionType = BinSectionType.IActivity;

            switch (activity)
            {
                // ChecklistReportActivity is tested inside IReportActivity, so it is only chosen
                // when the activity also implements IReportActivity.
                case IReportActivity _:
                    switch (activity)
                    {
                        case ChecklistReportActivity _:
                            binSectionType = BinSectionType.ChecklistReportActivity;
                            break;
                        default:
                            binSectionType = BinSectionType.IReportActivity;
                            break;
                    }

                    break;
            }

            return (GetBinSectionID(binSectionType, activity.GetType(), activity.Name));
        }

        public static string GetBinSectionID(IWorkflowItem iWorkflowItem)
        {
            return (GetBinSectionID(BinSectionType.IWorkflowItem, iWorkflowItem.GetType(), iWorkflowItem.Name));
        }

        public static string GetBinSectionID(CertificateWorkflowItem iCertificateWorkflowItem)
        {
            return (GetBinSectionID(BinSectionType.ICertificateWorkflowItem, iCertificateWorkflowItem.GetType(), iCertificateWorkflowItem.Name));
        }

        /// <summary>
        /// Chapters and workflows are keyed by ReportId, not Name, while the section title below
        /// still uses Name.
        /// </summary>
        public static string GetBinSectionID(ChapterBasePro chapterBasePro)
        {
            return (GetBinSectionID(BinSectionType.ChapterBasePro, chapterBasePro.GetType(), chapterBasePro.ReportId));
        }

        public static string GetBinSectionID(WorkflowBasePro workflowBasePro)
        {
            return (GetBinSectionID(BinSectionType.WorkflowBasePro, workflowBasePro.GetType(), workflowBasePro.ReportId));
        }

        public static string GetBinSectionID(WorkflowBaseProExecutable workflowBaseProExecutable)
        {
            return (GetBinSectionID(BinSectionType.WorkflowBaseProExecutable, workflowBaseProExecutable.GetType(), workflowBaseProExecutable.ReportId));
        }

        /// <summary>
        /// Builds an id prefix for matching. Unlike GetBinSectionID, nothing here is sanitized, so
        /// the caller must pass names already cleaned.
        /// </summary>
        public static string GetBinSectionIDStartString(BinSectionType binSectionType, string ObjectTypeAsString, string nameStartString)
        {
            return (binSectionType + "::" + ObjectTypeAsString + "::" + nameStartString);
        }

        public static string GetBinSectionIDStartString(BinSectionType binSectionType, string ObjectTypeAsStartString)
        {
            // The object type is used for both the type and the name parts; for example, type T
            // gives "kind::T::T".
            return (binSectionType + "::" + ObjectTypeAsStartString + "::" + ObjectTypeAsStartString);
        }

        #region worker fucntion for BinSection items reading
        /// <summary>
        /// -1 means no child is being read yet.
        /// </summary>
        internal int ReadingChildIndex = -1;
        #endregion

        public BinSection(WorkflowBaseProExecutable workflowBaseProExecutable, BinSectionState state)
            : base(GetBinSectionID(workflowBaseProExecutable), workflowBaseProExecutable.Name)
        {
            SectionType = BinSectionType.WorkflowBaseProExecutable;
            BinSectionCreatorType = workflowBaseProExecutable.GetType();
            CreationTime = DateTime.Now;
            State = state;
            Result = workflowBaseProExecutable.Result;
        }

        public BinSection(WorkflowBasePro workflowBasePro, BinSectionState state)
            : base(GetBinSectionID(workflowBasePro), workflowBasePro.Name)
        {
            SectionType = BinSectionType.WorkflowBasePro;
            BinSectionCreatorType = workflowBasePro.GetType();
            CreationTime = DateTime.Now;
            State = state;
            // A workflow section always carries the Default result; only executable, chapter, item
            // and activity sections copy a real Result.
            Result = ExecutorResult.Default;
        }

        public BinSection(ChapterBasePro chapterBasePro, BinSectionState state)
            : base(GetBinSectionID(chapterBasePro), chapterBasePro.Name)
        {
            SectionType = BinSectionType.ChapterBasePro;
            BinSectionCreatorType = chapterBasePro.GetType();
            CreationTime = DateTime.Now;
            State = state;
            Result = chapterBasePro.Result;
        }

        public BinSection(CertificateWorkflowItem iCertificateWorkflowItem)
            : base(GetBinSectionID(iCertificateWorkflowItem), iCertificateWorkflowItem.Name)
        {
            SectionType = BinSectionType.ICertificateWorkflowItem;
            BinSectionCreatorType = iCertificateWorkflowItem.GetType();
            CreationTime = DateTime.Now;
            State = BinSectionState.Closed;
            Result = iCertificateWorkflowItem.Result;
        }

        public BinSection(IWorkflowItem workflowItem)
            : base(GetBinSectionID(workflowItem), workflowItem.Name)
        {
            SectionType = BinSectionType.IWorkflowItem;
            BinSectionCreatorType = workflowItem.GetType();
            CreationTime = DateTime.Now;
            State = BinSectionState.Closed;
            Result = workflowItem.Result;
        }

        public BinSection(IActivity activity)
            : base(GetBinSectionID(activity), activity.Name)
        {
            switch (activity)
            {
                case IReportActivity _:
                    switch (activity)
                    {
                        case ChecklistReportActivity _:
                            SectionType = BinSectionType.ChecklistReportActivity;
                            break;
                        default:
                            SectionType = BinSectionType.IReportActivity;
                            break;
                    }

                    break;
                default:
                    SectionType = BinSectionType.IActivity;
                    break;
            }
            BinSectionCreatorType = activity.GetType();
            CreationTime = DateTime.Now;
            State = BinSectionState.Closed;
            Result = activity.Result;
        }

        public BinSection(IActivity activity, string childName)
            : base(GetBinSectionID(activity) + "::" + childName, activity.Name)
        {
            switch (activity)
            {
                case IReportActivity _:
                    switch (activity)
                    {
                        case ChecklistReportActivity _:
                            SectionType = BinSectionType.ChecklistReportActivity;
                            break;
                        default:
                            SectionType = BinSectionType.IReportActivity;
                            break;
                    }

                    break;
                default:
                    SectionType = BinSectionType.IActivity;
                    break;
            }

            BinSectionCreatorType = activity.GetType();
            CreationTime = DateTime.Now;
            State = BinSectionState.Closed;
            Result = activity.Result;
        }

        public void AddKeyValue(string key, string value, EValueType valuetype)
        {
            // Both key and value are sanitized so that GetValue and ReplaceValue, which sanitize
            // the key the same way, can find them.
            ICustomerReportItem text = new Text(replaceUnallowedNameChar(key), "", replaceUnallowedNameChar(value));
            text.setValueType(valuetype);
            addChild(ref text);
        }

        public void addChild(ref BinSection child)
        {
            ICustomerReportItem iChild = child;
            base.addChild(ref iChild);
        }

		/// <summary>
		/// Retrieves a child customer report item from the object based on the provided key.
		/// If the item is found, its value and value type are extracted and returned; otherwise, default empty values are provided.
		/// </summary>
		/// <param name="key">The string key used to locate the child customer report item by its identifier.</param>
		/// <param name="value">The output value retrieved from the child item if found, or an empty string if not found.</param>
		/// <param name="valuetype">The output value type of the child item if found, or the default enum value if not found.</param>
		/// <returns>
		/// True if a child item with the specified key exists and its value and type are successfully retrieved; otherwise, false.
		/// </returns>
		public bool GetValue(string key, out string value, out EValueType valuetype)
        {
            // The key is sanitized the same way as in AddKeyValue, so callers may pass the raw
            // key.
            var iValue = getChildById(replaceUnallowedNameChar(key));
            if (null != iValue)
            {
                value = iValue.getValue();
                valuetype = iValue.getValueType();
                return (true);
            }
            else
            {
                value = "";
                valuetype = EValueType.Undefined;
            }

            return (false);
        }

        public bool ReplaceValue(string key, string value, EValueType valuetype)
        {
            var iValue = getChildById(replaceUnallowedNameChar(key));
            if (null != iValue)
            {
                // The new value is sanitized, but the item's id stays as it is.
                iValue.setValue(replaceUnallowedNameChar(value));
                iValue.setValueType(valuetype);
                return (true);
            }

            return (false);
        }

        public void AddICustomerReportItem(ICustomerReportItem item)
        {
            base.addChild(ref item);
        }

        public ICustomerReportItem GetICustomerReportItem(string ItemId)
        {
            ICustomerReportItem item = getChildById(ItemId);
            if (item != null)
            {
                return (item);
            }

            return (null);
        }

        /// <summary>
        /// Retrieves the current child index being read within the parent container.
        /// </summary>
        /// <returns>
        /// The zero-based index of the child element currently being read.
        /// </returns>
        public int getParentChildIndex()
        {
            return (ReadingChildIndex);
        }
    }
}
