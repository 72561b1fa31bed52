using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Serialization;
using System.Text.RegularExpressions;
using PRIRONOR.Calralio.Balance.Properties;

namespace PRIRONOR.Calralio.Balance.Report.SettingsReport
{
	[XmlRoot("BalanceConfiguration")]
	public class SettingsReport
	{
		[XmlElement("Group")]
		public List<SettingsGroup> Groups { get; set; }
		public const string KEY_BalanceInfoHeader = "BalanceInfoHeader";
        public const string KEY_CertificateReference = "CertificateReference";
		public const string KEY_InstrumentSettings = "InstrumentSettings";
		public const string KEY_Remarks = "Remarks";
		public const string KEY_ToleranceProfileMinWeigh = "ToleranceProfileMinWeigh";
		public const string KEY_ToleranceProfileCalibration = "ToleranceProfileCalibration";

		/// <summary>
		/// Merges this report with another adding new groups and values, and updating existing ones.
		/// </summary>
		public void Merge(SettingsReport source)
		{
			// Tracks the last matched group so new source groups are inserted after it, keeping
			// source order.
			SettingsGroup lastFindingGroup = null;
			foreach (SettingsGroup group in source.Groups)
			{
				SettingsGroup destinationGroup = Groups.FirstOrDefault(g => g.Key == group.Key);

				//Does the group exist in the destination
				if (destinationGroup != null)
				{

					//Special code for weighing profile groups as they are cloning slightly different to others
					if (destinationGroup.Key == "WeighingProfile1" || destinationGroup.Key == "WeighingProfile2" || destinationGroup.Key == "WeighingProfile3")
					{
						//Group exists, so update values in the destination with the new ValueAsLeft values
						MergeGroupWeighingProfile(destinationGroup, group);
					}
                    else
					{
						//Group exists, so update values in the destination with the new ValueAsLeft values
						MergeGroup(destinationGroup, group);
					}
					lastFindingGroup = destinationGroup;
				}
				else
				{
                    // A new group before any match is appended at the end, not at the start.
                    if (lastFindingGroup != null)
					{
						//Group doesn't exist so add a copy of the group after the last found group
						Groups.Insert(Groups.IndexOf(lastFindingGroup) + 1, group);
					}
					else
					{
						//Group doesn't exist so add a copy of the group
						Groups.Add(group);
					}
				}
			}
		}

		/// <summary>
		/// Recursive merge; items and child groups match on both Key and Value, so the same key
		/// with another value counts as a separate entry.
		/// </summary>
		private static void MergeGroup(SettingsGroup destination, SettingsGroup source)
		{
			if (destination.Key == KEY_ToleranceProfileMinWeigh || destination.Key == KEY_ToleranceProfileCalibration)
			{
				// Tolerance profile tables are merged by position, not by key.
				MergeGroupToleranceProfileMinWeigh(destination, source);
				return;
			}

			if (destination.Groups == null)
			{
				// Both child lists are created so the lookups and the paired recursion below never
				// meet null.
				destination.Groups = new List<SettingsGroup>();
			}

			if (source.Groups == null)
			{
				source.Groups = new List<SettingsGroup>();
			}

			//Look for values in the destination that don't exist in this group so that we aren't changing the existing values
			foreach (SettingsItem item in destination.Items)
			{
				//Get the updated item from the source
				SettingsItem newItem = source.Items.SingleOrDefault(i => i.Key == item.Key && i.Value == item.Value);
				//If the updated item has a ValueAsLeft then use this value in the destination
				if (newItem?.ValueAsLeft != null)
				{
					try
					{
						item.ValueAsLeft = newItem.ValueAsLeft;
					}
					catch (AsFoundAsLeftValuesAreDifferentException)
					{

					}
				}
			}

			//Look for values in the source that don't exist in the destination so that we aren't duplicating the existing values
			foreach (SettingsItem item in source.Items)
			{
				//Get the existing item from the destination
				SettingsItem existingItem = destination.Items.SingleOrDefault(i => i.Key == item.Key && i.Value == item.Value);

				//If there was no existing item then add it
				if (existingItem == null)
				{
					// The source item instance itself is added, not a copy, so it is then shared
					// by both reports.
					destination.Items.Add(item);
				}
			}

			//Look for groups in the destination that don't exist in this group so that we aren't changing the existing groups
			foreach (SettingsGroup group in destination.Groups)
			{
				//Get the updated item from the source
				SettingsGroup newGroup = source.Groups.SingleOrDefault(i => i.Key == group.Key && i.Value == group.Value);

				//If the group doesn't exist then add it
				if (newGroup == null)
				{
					// Destination-only groups are copied into the source at the same index so both
					// child lists end up in step.
					source.Groups.Insert(destination.Groups.IndexOf(group), group.Copy());
				}
			}

			foreach (SettingsGroup group in source.Groups)
			{
				//Get the destination group
				SettingsGroup existingGroup = destination.Groups.SingleOrDefault(i => i.Key == group.Key && i.Value == group.Value);

				//If the group doesn't exist in the destination then add it
				if (existingGroup == null)
				{
					// After these two passes both lists hold the same groups, which the
					// index-paired recursion below relies on.
					destination.Groups.Insert(source.Groups.IndexOf(group), group.Copy());
				}
			}

			//Recurse through the children, it should all line up
			for (int i = 0; i < destination.Groups.Count; i++)
			{
				MergeGroup(destination.Groups[i], source.Groups[i]);
			}
		}

		private static void MergeGroupToleranceProfileMinWeigh(SettingsGroup destination, SettingsGroup source)
		{
			//Look for values in the destination that don't exist in this group so that we aren't changing the existing values
            var destinationMax = source.Items.Count < destination.Items.Count ? source.Items.Count : destination.Items.Count;

			var i = 0;
			//Loop through all items in the source
			for (; i < destinationMax; i++)
			{
				//Get the updated item from the source
				if( source.Items[i].Key == destination.Items[i].Key && source.Items[i].ValueAsLeft != null)
				{
					try
					{
						destination.Items[i].ValueAsLeft = source.Items[i].ValueAsLeft;
					}
					catch (AsFoundAsLeftValuesAreDifferentException)
					{

					}
				}
			}
			// Add tolrerance valuse that don't exist
			if (destination.Items.Count <= source.Items.Count)
			{
				// set max value again in case of different profile tables length. 
				destinationMax = source.Items.Count;
				for (; i < destinationMax; i++)
				{
					// add only value with ValueAsLeft
					if (source.Items[i].ValueAsLeft != null)
					{
						// Only rows with an as-left value are appended, so a row may be skipped
						// while later ones are still added.
						destination.Items.Add(source.Items[i]);
					}
				}
			}

		}

		/// <summary>
		/// Same steps as MergeGroup but without the tolerance profile branch, so all nested groups
		/// are merged by key and value.
		/// </summary>
		private static void MergeGroupWeighingProfile(SettingsGroup destination, SettingsGroup source)
		{
			if (destination.Groups == null)
			{
				destination.Groups = new List<SettingsGroup>();
			}

			if (source.Groups == null)
			{
				source.Groups = new List<SettingsGroup>();
			}

			//Look for values in the destination that don't exist in this group so that we aren't changing the existing values
			foreach (SettingsItem item in destination.Items)
			{
				//Get the updated item from the source
				SettingsItem newItem = source.Items.SingleOrDefault(i => i.Key == item.Key && i.Value == item.Value);

				//If the updated item has a ValueAsLeft then use this value in the destination
				if (newItem?.ValueAsLeft != null)
				{
					try
					{
						item.ValueAsLeft = newItem.ValueAsLeft;
					}
					catch (AsFoundAsLeftValuesAreDifferentException)
					{

					}
				}
			}

			//Look for values in the source that don't exist in the destination so that we aren't duplicating the existing values
			foreach (SettingsItem item in source.Items)
			{
				//Get the existing item from the destination
				SettingsItem existingItem = destination.Items.SingleOrDefault(i => i.Key == item.Key && i.Value == item.Value);

				//If there was no existing item then add it
				if (existingItem == null)
				{
					destination.Items.Add(item);
				}
			}

			//Look for groups in the destination that don't exist in this group so that we aren't changing the existing groups
			foreach (SettingsGroup group in destination.Groups)
			{
				//Get the updated item from the source
				SettingsGroup newGroup = source.Groups.SingleOrDefault(i => i.Key == group.Key && i.Value == group.Value);

				//If the group doesn't exist then add it
				if (newGroup == null)
				{
					source.Groups.Insert(destination.Groups.IndexOf(group), group.Copy());
				}
			}

			foreach (SettingsGroup group in source.Groups)
			{
				//Get the destination group
				SettingsGroup existingGroup = destination.Groups.SingleOrDefault(i => i.Key == group.Key && i.Value == group.Value);

				//If the group doesn't exist in the destination then add it
				if (existingGroup == null)
				{
					destination.Groups.Insert(source.Groups.IndexOf(group), group.Copy());
				}
			}

			//Recurse through the children, it should all line up
			for (int i = 0; i < destination.Groups.Count; i++)
			{
				MergeGroupWeighingProfile(destination.Groups[i], source.Groups[i]);
			}
		}

		/// <summary>
		/// Sets all value fields in the destination to correct for the mode (may convert Value to ValueAsFound or ValueAsLeft)
		/// </summary>
		public void FixValuesForMode(ReportMode mode, bool doComparison = true)
		{
			//Skip the balance info group which doesn't need correcting
			foreach (SettingsGroup group in Groups)
			{
				// The balance info header keeps its plain values in every mode.
				if (group.Key == KEY_BalanceInfoHeader)
				{
					continue;
				}
				FixGroupValuesForMode(group, mode, doComparison);
			}
		}

		/// <summary>
		/// Fixes the group passed by moving value into ValueAsFound/ValueAsLeft as appropriate (recursive)
		/// </summary>
		/// <param name="group"></param>
		/// <param name="mode"></param>
		/// <param name="doComparison"> defaults to true. Call with true in edit mode so that value comparison is done </param>
		private void FixGroupValuesForMode(SettingsGroup group, ReportMode mode, bool doComparison = true)
		{
			//Recursively call fix on any sub groups
			if (group.Groups != null)
			{
				foreach (SettingsGroup subGroup in group.Groups)
				{
					// Sub groups use the same comparison setting as their parent.
					FixGroupValuesForMode(subGroup, mode, doComparison);
				}
			}

			//Fix the settings
			foreach(SettingsItem item in group.Items)
			{
				// Items whose Value is already null are left alone, so calling this twice does not
				// clear the moved values.
				if (item.Value != null)
				{
					switch (mode)
					{
						case ReportMode.AsFound:
							item.ValueAsFound = item.Value;
							item.Value = null;
							break;
						case ReportMode.AsLeft:
							//Move value into ValueAsLeft (may be empty for reports with item values)
                            try
                            {
                                // Must be set before assigning ValueAsLeft, which may compare
                                // against the as-found value and throw.
                                item.DoComparison = doComparison;
                                item.ValueAsLeft = item.Value;
                            }
                            catch (AsFoundAsLeftValuesAreDifferentException)
                            {
                                
                            }
                            // Value is cleared even when the assignment threw.
                            item.Value = null;
							break;
						default:
							throw new ArgumentOutOfRangeException("mode", mode, null);
					}
				}
			}
		}

		/// <summary>
		/// Sets all value fields in the destination to correct for the mode (may convert Value to ValueAsFound or ValueAsLeft)
		/// </summary>
		public void MoveValuesToMode(ReportMode mode)
		{
			//Skip the balance info group which doesn't need correcting
			foreach (SettingsGroup group in Groups)
			{
				if (group.Key == KEY_BalanceInfoHeader)
				{
					continue;
				}
				MoveGroupValuesToMode(group, mode);
			}
		}

		/// <summary>
		/// Fixes the group passed by moving value into ValueAsFound/ValueAsLeft as appropriate (recursive)
		/// </summary>
		private void MoveGroupValuesToMode(SettingsGroup group, ReportMode mode)
		{
			//Recursively call fix on any sub groups
			if (group.Groups != null)
			{
				foreach (SettingsGroup subGroup in group.Groups)
				{
					MoveGroupValuesToMode(subGroup, mode);
				}
			}

			//Fix the settings
			foreach (SettingsItem item in group.Items)
			{
				// Unlike the Fix variant, this runs for every item and swaps between the as-found
				// and as-left columns, clearing the column it leaves.
				switch (mode)
				{
					case ReportMode.AsFound:
						item.ValueAsFound = item.ValueAsLeft;
						try
						{
							item.ValueAsLeft = null;
						}
						catch (AsFoundAsLeftValuesAreDifferentException)
						{
						}
						break;
					case ReportMode.AsLeft:
						try
						{
							item.ValueAsLeft = item.ValueAsFound;
						}
						catch (AsFoundAsLeftValuesAreDifferentException)
						{
						}
						item.ValueAsFound = null;
						break;
					default:
						throw new ArgumentOutOfRangeException("mode", mode, null);
				}
			}
		}

		/// <summary>
		/// Copies all value fields in the destination to correct for the mode 
		/// </summary>
		public void CopyValuesToMode(ReportMode mode)
		{
			//Skip the balance info group which doesn't need correcting
			foreach (SettingsGroup group in Groups)
			{
				if (group.Key == KEY_BalanceInfoHeader)
				{
					continue;
				}
				CopyGroupValuesToMode(group, mode);
			}
		}

		/// <summary>
		/// Copies all values in values fields in the destination to correct for the mode, but doesn't copy to the specified settings group keys
		/// </summary>
		public void CopyValuesToMode(ReportMode mode, string[] exceptionList)
		{
			foreach (SettingsGroup group in Groups)
			{
				// Groups whose key is in the exception list are skipped; the balance info header
				// is not skipped here unless listed.
				if (string.IsNullOrEmpty(Array.Find(exceptionList, g => g == group.Key)))
				{
					CopyGroupValuesToMode(group, mode);
				}
			}
		}

		/// <summary>
		/// Copies all value fields in the group passed to correct for the mode (recursive)
		/// </summary>
		/// <param name="group"></param>
		/// <param name="mode"></param>
		private void CopyGroupValuesToMode(SettingsGroup group, ReportMode mode)
		{
			//Recursively call fix on any sub groups
			if (group.Groups != null)
			{
				foreach (SettingsGroup subGroup in group.Groups)
				{
					CopyGroupValuesToMode(subGroup, mode);
				}
			}

			//Fix the settings
			foreach (SettingsItem item in group.Items)
			{
				// Other mode values are silently ignored, unlike the Move and Fix variants.
				switch (mode)
				{
					case ReportMode.AsFound:
						item.ValueAsFound = item.ValueAsLeft;
						break;
					case ReportMode.AsLeft:
						try
						{
							item.ValueAsLeft = item.ValueAsFound;
						}
						catch (AsFoundAsLeftValuesAreDifferentException)
						{
						}
						break;
				}
			}
		}

		/// <summary>
		/// Clears the value fields in the destination to correct for the mode
		/// </summary>
		public void ClearValuesInMode(ReportMode mode)
		{
			//Skip the balance info group which doesn't need correcting
			foreach (SettingsGroup group in Groups)
			{
				if (group.Key == KEY_BalanceInfoHeader)
				{
					continue;
				}
				ClearGroupValuesInMode(group, mode);
			}
		}

		/// <summary>
		/// Clears the value fields in the group passed to correct for the mode (recursive)
		/// </summary>
		/// <param name="group"></param>
		/// <param name="mode"></param>
		private void ClearGroupValuesInMode(SettingsGroup group, ReportMode mode)
		{
			//Recursively call fix on any sub groups
			if (group.Groups != null)
			{
				foreach (SettingsGroup subGroup in group.Groups)
				{
					ClearGroupValuesInMode(subGroup, mode);
				}
			}

			//Fix the settings
			foreach (SettingsItem item in group.Items)
			{
				switch (mode)
				{
					case ReportMode.AsFound:
						item.ValueAsFound = null;
						// The difference flag is reset alongside the value so the row no longer
						// shows a mismatch.
						item.AsFoundAsLeftValuesAreDifferent = false;
						break;
					case ReportMode.AsLeft:
						try
						{
							item.ValueAsLeft = null;
							item.AsFoundAsLeftValuesAreDifferent = false;
						}
						catch (AsFoundAsLeftValuesAreDifferentException)
						{
						}
						break;
				}
			}
		}

		/// <summary>
		/// Sets the value fields in the destination to correct for the group key, mode and value
		/// </summary>
		public void SetGroupValues(string groupKey, ReportMode mode, string value, bool doComparison = true)
		{
			// Only top-level groups with this key are set; sub groups are not touched.
			foreach (SettingsGroup group in Groups)
			{
				if (group.Key != groupKey)
				{
					continue;
				}

				//Fix the settings
				foreach (SettingsItem item in group.Items)
				{
					switch (mode)
					{
						case ReportMode.AsFound:
							item.ValueAsFound = value;
							break;
						case ReportMode.AsLeft:
							try
							{
                                item.DoComparison = doComparison;
                                item.ValueAsLeft = value;
							}
							catch (AsFoundAsLeftValuesAreDifferentException)
							{
							}
							break;
					}
				}
			}
		}

		/// <summary>
		/// Creates a copy of this class
		/// </summary>
		/// <returns></returns>
		public SettingsReport Copy()
		{
			var copyGroup = new SettingsReport
			           		{
								Groups = new List<SettingsGroup>(),
			           		};

			foreach (SettingsGroup group in Groups)
			{
				copyGroup.Groups.Add(group.Copy());
			}

			return copyGroup;
		}


		public void CopySelected(SettingsReport sourceReport, string[] includedKeys)
		{
			foreach (SettingsGroup settingsGroup in sourceReport.Groups)
			{
				if (includedKeys.Contains(settingsGroup.Key))
				{
					// Every included key must already exist here; otherwise FindIndex returns -1
					// and RemoveAt throws.
					int index = Groups.FindIndex(g => g.Key == settingsGroup.Key);
					Groups.RemoveAt(index);
					// The copy goes back at the same index so group order is kept.
					Groups.Insert(index, settingsGroup.Copy());
				}
			}
		}

		/// <summary>
		/// Check to see if the groups are the same
		/// </summary>
		internal bool Equals(SettingsReport other)
		{
			// Groups are compared in order, so the same groups in a different order are not equal.
			if (Groups == null && other.Groups == null)
			{
				return true;
			}
            if (Groups == null)
            {
                return false;
            }
            if (other.Groups == null)
            {
                return false;
            }
            if (Groups.Count != other.Groups.Count)
			{
				return false;
			}
            for (int i = 0; i < Groups.Count; i++)
            {
	            if (!Groups[i].Equals(other.Groups[i]))
	            {
		            return false;
	            }
            }
            return true;
		}

		/// <summary>
		/// AddToSettingsReport_CertificateReferenceGroup adds a group that corrsponds to the CertificateReferenceGroup param to the Groups list of the current settings report.
		/// </summary>
		/// <param name="certificateReferenceGroup"></param>
		public void AddToSettingsReport_CertificateReferenceGroup(CertificateReferenceGroup certificateReferenceGroup)
		{
			if (certificateReferenceGroup != null)
			{
				// A null group adds nothing; otherwise the new group is appended after all
				// existing groups.
				SettingsGroup settingsCertificateReferenceGroup = CopySettingsCertificateReferenceGroup(certificateReferenceGroup);
				Groups.Add(settingsCertificateReferenceGroup);
			}
		}

        /// <summary>
        /// CopySettingsCertificateReferenceGroup creates a settings group that corresponds to the CertificateReferenceGroup param.
        /// </summary>
        /// <param name="certificateReferenceGroup"></param>
        /// <returns></returns>
        public virtual SettingsGroup CopySettingsCertificateReferenceGroup(CertificateReferenceGroup certificateReferenceGroup)
        {
			SettingsGroup settingsCertificateReferenceGroup = new SettingsGroup
			                                                  	{
			                                                  		Key = KEY_CertificateReference,
			                                                  		Label = Text.Certificatereference,
			                                                  		Items = new ObservableCollection<SettingsItem>(),
						     		                      	   	    IsVisible = true
																};
			foreach (CertificateReferenceItem certificateReferenceItem in certificateReferenceGroup.Items)
            {
				// Value holds the id caption, the certificate type goes into as-found and the
				// certificate id into as-left.
				SettingsItem settingsItem = new SettingsItem
						 	                    {
								                    Key = "CertificateReferenceItem",
								                    Label = Text.Certificatetype,
								                    Value = Text.CertificateId,
								                    ValueAsFound = certificateReferenceItem.CertificateType,
                                                };
				try
				{
                    // A failed comparison is ignored so the row is still added.
                    settingsItem.ValueAsLeft = certificateReferenceItem.CertificateId;
				}
				catch (AsFoundAsLeftValuesAreDifferentException)
				{
				}
				settingsCertificateReferenceGroup.Items.Add(settingsItem);
			}

            return settingsCertificateReferenceGroup;
        }
    }
}
