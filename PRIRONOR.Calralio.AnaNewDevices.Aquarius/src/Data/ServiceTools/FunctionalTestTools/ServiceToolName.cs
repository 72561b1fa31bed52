using System;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.ServiceTools.FunctionalTestTools
{
    /// <summary>
    /// Represents a service tool name 
    /// </summary>
    public class ServiceToolName : StringBaseProperty
    {
        /// <summary>
        /// Gets XmlAttributeName
        /// </summary>
        public string XmlAttributeName { get;}

        /// <summary>
        /// Gets the maximum count of characters
        /// </summary>
        public int MaxCharacters { get; }

        /// <summary>
        /// Gets a property, which describes if the property item should be displayed or not
        /// </summary>
        public bool ShowItem { get; }

        /// <summary>
        /// Initializes a new instance of <see cref="ServiceToolName"/>
        /// </summary>
        /// <param name="propertyName"></param>
        /// <param name="xmlAttributeName"></param>
        /// <param name="maxCharacters"></param>
        /// <param name="propertyValue"></param>
        /// <param name="showItem"></param>
        public ServiceToolName(string propertyName, string xmlAttributeName, int maxCharacters =20 , string propertyValue = "", bool showItem = false)
            : base(propertyName, propertyValue, "")
        {
            XmlAttributeName = xmlAttributeName;
            MaxCharacters = maxCharacters;
            ShowItem = showItem;
        }

        /// <summary>
        /// Initializes a new instance of <see cref="ServiceToolName"/>
        /// </summary>
        /// <param name="serviceToolName"></param>
        public ServiceToolName(ServiceToolName serviceToolName) : this(serviceToolName.PropertyName,
            serviceToolName.XmlAttributeName, serviceToolName.MaxCharacters, serviceToolName.DefaultValue, serviceToolName.ShowItem)
        {
        }

        /// <summary>
        /// Hidden names are never validated, so any value, including an empty one, passes when
        /// ShowItem is false.
        /// </summary>
        protected override void CheckValue(string value)
        {
            if (!ShowItem)
            {
                return;
            }

            // A shown name must not be empty. This check runs before the length check so that a
            // null value never reaches value.Length.
            if (string.IsNullOrEmpty(value))
            {
                throw new ArgumentException(Text.ArgumentExceptionEmptyFieldNotAllowed);
            }
            // With the default limit of 20, a 21-character name is rejected and a 20-character
            // name passes.
            if (value.Length > MaxCharacters)
            {
                throw new ArgumentException(string.Format(AquariusText.MaxLengthIsXCharacters, MaxCharacters));

            }

            // Runs last, so the technician first sees an empty-field or length message before any
            // complaint about characters.
            if (value.IndexOfAny(AquariusConstants.InvalidCharacters) != -1)
            {
                throw new ArgumentException(AquariusText.NotAllowedCharacters);
            }


        }
    }
}
