/*
 * Enum-choice properties for diagnosis settings. Each one fills its option list from every member
 * of its enum type when constructed, starts from a fixed default value, and turns stored text back
 * into a selection with Enum.TryParse. The filter-position and diagnosis-type lists each drop one
 * member from the offered choices, while the gain-detection list offers all of them. Copy
 * constructors rebuild an instance from its name, title, XML attribute name and visibility. The
 * Single… classes wrap one of these properties through their base classes, and the filter-position
 * wrapper forwards the texts object live.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.Test.Diagnosis.Data
{
    #region NewDiagnosis

    public class FilterPositionEnumProperty : EnumTableBaseProperty
    {
        /// <summary>
        /// An instance field, so each property owns its own list, and the removal in the
        /// constructor never affects another instance.
        /// </summary>
        private readonly ObservableCollection<Enum> _filterPositionEnumList =
           new ObservableCollection<Enum>(
               Enum.GetValues(typeof(EDiagFilterPos)).Cast<Enum>().ToList());

        public override ObservableCollection<Enum> EnumList => _filterPositionEnumList;
        public override string XmlAttributeName { get; }
        /// <summary>
        /// Stays null until UpdateFilterPositionEnumTexts is called. The copy constructor does not
        /// pass it on, so a copy also starts with null.
        /// </summary>
        public IFilterPositionEnumTexts FilterPositionEnumTexts { get; private set; }

        public FilterPositionEnumProperty(string propertyName, string tableTitle, string xmlAttributeName,
            bool isVisible = true)
            : base(propertyName, tableTitle, EDiagFilterPos.eDiagFilterPos_0, isVisible)
        {
            XmlAttributeName = xmlAttributeName;
            // Removes whichever member has the numeric value zero, so it is never offered as a
            // choice. If no member is zero, Remove finds nothing and the list stays complete.
            _filterPositionEnumList.Remove(default(EDiagFilterPos));
        }

        public FilterPositionEnumProperty(FilterPositionEnumProperty filterPositionEnumProperty) : this(
            filterPositionEnumProperty.PropertyName, filterPositionEnumProperty.TableTitle,
            filterPositionEnumProperty.XmlAttributeName,
            filterPositionEnumProperty.IsVisible)
        {
        }

        /// <summary>
        /// Text that does not parse leaves the previous selection unchanged, with no error. This
        /// TryParse overload is case-sensitive. It also accepts numeric text, even a number that
        /// names no member.
        /// </summary>
        public override void UpdateNewSelectedValue(string stringValue)
        {
            EDiagFilterPos filterPos;
            if (Enum.TryParse(stringValue, out filterPos))
                NewSelectedValue = filterPos;
        }

        public void UpdateFilterPositionEnumTexts(IFilterPositionEnumTexts filterPositionEnumTexts)
        {
            FilterPositionEnumTexts = filterPositionEnumTexts;
        }
    }

    /// <summary>
    /// Unlike the other two enum properties, this one removes nothing, so every EDiagGainDetect
    /// member is offered.
    /// </summary>
    public class GainDetectEnumProperty : EnumTableBaseProperty
    {
        private readonly ObservableCollection<Enum> _gainDetectEnumList =
           new ObservableCollection<Enum>(
               Enum.GetValues(typeof(EDiagGainDetect)).Cast<Enum>().ToList());

        public override ObservableCollection<Enum> EnumList => _gainDetectEnumList;
        public override string XmlAttributeName { get; }

        public GainDetectEnumProperty(string propertyName, string tableTitle, string xmlAttributeName,
            bool isVisible = true)
            : base(propertyName, tableTitle, EDiagGainDetect.eDiagGainDetect_0, isVisible)
        {
            XmlAttributeName = xmlAttributeName;
        }

        public GainDetectEnumProperty(GainDetectEnumProperty gainDetectEnumProperty) : this(
            gainDetectEnumProperty.PropertyName, gainDetectEnumProperty.TableTitle,
            gainDetectEnumProperty.XmlAttributeName,
            gainDetectEnumProperty.IsVisible)
        {
        }

        public override void UpdateNewSelectedValue(string stringValue)
        {
            EDiagGainDetect gainDetect;
            if (Enum.TryParse(stringValue, out gainDetect))
                NewSelectedValue = gainDetect;
        }
    }

    public class DiagnosisTypeEnumProperty : EnumBaseProperty
    {
        private readonly ObservableCollection<Enum> _diagnosisTypeEnumList =
           new ObservableCollection<Enum>(
               Enum.GetValues(typeof(EDiagType)).Cast<Enum>().ToList());

        public override ObservableCollection<Enum> EnumList => _diagnosisTypeEnumList;
        public override string XmlAttributeName { get; }

        /// <summary>
        /// The initial value eDiagType_None is taken out of the option list below, so it can be the
        /// starting selection but cannot be picked again from the list.
        /// </summary>
        public DiagnosisTypeEnumProperty(string propertyName, string xmlAttributeName,
            bool isVisible = true)
            : base(propertyName, EDiagType.eDiagType_None, isVisible)
        {
            XmlAttributeName = xmlAttributeName;
            //Throw enum option "empty" out of provided options.
            _diagnosisTypeEnumList.Remove(EDiagType.eDiagType_None);
        }

        public DiagnosisTypeEnumProperty(DiagnosisTypeEnumProperty diagnosisTypeEnumProperty) : this(
            diagnosisTypeEnumProperty.PropertyName, diagnosisTypeEnumProperty.XmlAttributeName,
            diagnosisTypeEnumProperty.IsVisible)
        {
        }

        public override void UpdateNewSelectedValue(string stringValue)
        {
            EDiagType diagnosisType;
            if (Enum.TryParse(stringValue, out diagnosisType))
                NewSelectedValue = diagnosisType;
        }
    }

    #endregion

    #region Single

    /// <summary>
    /// Keeps the wrapped property so FilterPositionEnumTexts reads its current value, which
    /// includes texts set after this wrapper was created.
    /// </summary>
    public class SingleFilterPositionEnumProperty : SingleEnumTableBaseProperty
    {
        private readonly FilterPositionEnumProperty _property;

        public IFilterPositionEnumTexts FilterPositionEnumTexts => _property.FilterPositionEnumTexts;

        public SingleFilterPositionEnumProperty(FilterPositionEnumProperty property)
            : base(property)
        {
            _property = property;
        }
    }

    public class SingleGainDetectEnumProperty : SingleEnumTableBaseProperty
    {
        public SingleGainDetectEnumProperty(GainDetectEnumProperty property)
            : base(property)
        {
        }
    }

    public class SingleDiagnosisTypeEnumProperty : SingleEnumBaseProperty
    {
        public SingleDiagnosisTypeEnumProperty(DiagnosisTypeEnumProperty property)
            : base(property)
        {
        }
    }

    #endregion
}
