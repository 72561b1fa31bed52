/*
 * Serial-number property for Cellula devices. It rejects any value that is not exactly 11
 * characters long by throwing an ArgumentException with a localized message that names the length.
 */
using System;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.DeviceProperties;
using PRIRONOR.Calralio.Balance;

namespace PRIRONOR.Calralio.AnaNewDevices.Cellula.Data.SerialNumber
{
	public class CellulaSerialNumberProperty : SerialNumberBaseProperty
	{
		public CellulaSerialNumberProperty(string propertyName, string defaultValue, string currentValue)
			: base(propertyName, defaultValue, currentValue)
		{ }

		protected override void CheckCharacterLength(string value)
		{
			if (value.Length != 11)
				throw new ArgumentException(string.Format(Cellula.Properties.CellulaText.MustBeXCharacters, 11));
		}
	}
}
