/*
 * Date property whose display name is the translation of a key, while PropertyNameKey keeps the
 * untranslated key and DateProperty receives the optional initial date.
 */
using System;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;
using PRIRONOR.Calralio.Localization;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data
{
    public abstract class DateBaseProprerty : DateProperty
    {
        public string PropertyNameKey { get; }

        public DateBaseProprerty(string propertyNameKey, DateTime? propertyValue = null)
            : base(LocalizationManager.Translate(propertyNameKey), propertyValue)
        {
            PropertyNameKey = propertyNameKey;
        }
    }
}
