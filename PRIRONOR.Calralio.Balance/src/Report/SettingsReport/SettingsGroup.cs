/*
 * Describes a settings group that XmlSerializer maps to a Group element, with attribute-valued
 * properties, repeated Item children and nested Group children, forming a tree. Copy rebuilds that
 * tree so the duplicate shares no collection with the source, and Equals walks the same tree to
 * compare two groups by label, value and children in order.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Xml.Serialization;

namespace PRIRONOR.Calralio.Balance.Report.SettingsReport {
  [XmlRoot("Group")]
  public class SettingsGroup {
    [XmlAttribute("Key")]
    public string Key { get; set; }
    [XmlAttribute("Label")]
    public string Label { get; set; }
    [XmlAttribute("Value")]
    public string Value { get; set; }
    [XmlAttribute("IsEditable")]
    public bool IsEditable { get; set; }
    /// <summary>
    /// XmlSerializer calls this ShouldSerialize pattern method, so the IsEditable attribute is
    /// written only when true, and an absent attribute reads back as false.
    /// </summary>
    public bool ShouldSerializeIsEditable() {
      return this.IsEditable;
    }
    [XmlAttribute("IsVisible")]
    public bool IsVisible { get; set; }
    /// <summary>
    /// Omits IsVisible from the XML when false, as for IsEditable.
    /// </summary>
    public bool ShouldSerializeIsVisible() {
      return this.IsVisible;
    }

    [XmlElement("Item")]
    public ObservableCollection<SettingsItem> Items { get; set; }
    [XmlElement("Group")]
    public List<SettingsGroup> Groups { get; set; }

    internal SettingsGroup Copy() {
      // MemberwiseClone copies the strings and flags; the shared collection references are
      // replaced below, so a null collection stays null in the copy.
      SettingsGroup copy = (SettingsGroup) this.MemberwiseClone();
      if(this.Items != null) {
        copy.Items = new ObservableCollection<SettingsItem>();
        foreach(SettingsItem item in this.Items) {
          copy.Items.Add(item.Copy());
        }
      }
      if(this.Groups != null) {
        copy.Groups = new List<SettingsGroup>();
        foreach(SettingsGroup group in this.Groups) {
          copy.Groups.Add(group.Copy());
        }
      }
      return copy;
    }
    /// <summary>
    /// Key, IsEditable and IsVisible are not compared, so groups that differ only there count as
    /// equal.
    /// </summary>
    internal Boolean Equals(SettingsGroup other) {
      if(this.Label != other.Label) {
        return false;
      }
      if(this.Value != other.Value) {
        return false;
      }
      if(!this.ItemsEquals(other)) {
        return false;
      }
      if(!this.GroupsEquals(other)) {
        return false;
      }
      return true;
    }
    private Boolean ItemsEquals(SettingsGroup other) {
      // A null list and an empty list are unequal, and items are matched by position, so the same
      // items in another order also differ.
      if(this.Items == null && other.Items == null) {
        return true;
      }
      if(this.Items == null) {
        return false;
      }
      if(other.Items == null) {
        return false;
      }
      if(this.Items.Count != other.Items.Count) {
        return false;
      }
      for(Int32 i = 0; i < this.Items.Count; i++) {
        if(!this.Items[i].Equals(other.Items[i])) {
          return false;
        }
      }
      return true;
    }
    private Boolean GroupsEquals(SettingsGroup other) {
      if(this.Groups == null && other.Groups == null) {
        return true;
      }
      if(this.Groups == null) {
        return false;
      }
      if(other.Groups == null) {
        return false;
      }
      if(this.Groups.Count != other.Groups.Count) {
        return false;
      }
      for(Int32 i = 0; i < this.Groups.Count; i++) {
        if(!this.Groups[i].Equals(other.Groups[i])) {
          return false;
        }
      }
      return true;
    }
  }
}
