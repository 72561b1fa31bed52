/*
 * Enumerates the kinds of calibration tool, with the localized label for each kind taken from the
 * AquariusText resource named in its Display attribute.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;
using System.ComponentModel.DataAnnotations;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.ServiceTools.CalibrationTestTools
{
    public enum CalibrationToolType
    {
        /// <summary>
        /// Numbering starts at zero and later members take consecutive values, so inserting a
        /// member shifts the value of every member after it.
        /// </summary>
        [Display(ResourceType = typeof(AquariusText), Name = nameof(AquariusText.ReferenceBurette10ML))]
        ReferenceBurette10ML = 0, 

        [Display(ResourceType = typeof(AquariusText), Name = nameof(AquariusText.ReferenceBurette5ML))]
        ReferenceBurette5ML, 

        [Display(ResourceType = typeof(AquariusText), Name = nameof(AquariusText.ReferenceBurette2ML))]
        ReferenceBurette2ML,

        [Display(ResourceType = typeof(AquariusText), Name = nameof(AquariusText.DigitalMultimeterDmm))]
        MultiMeter,

        [Display(ResourceType = typeof(AquariusText), Name = nameof(AquariusText.Micrometer))]
        Micrometer,

        /// <summary>
        /// The member is spelled MicrometerAdaptor while its resource key is MicrometerAdapter.
        /// </summary>
        [Display(ResourceType = typeof(AquariusText), Name = nameof(AquariusText.MicrometerAdapter))]
        MicrometerAdaptor,

        [Display(ResourceType = typeof(AquariusText), Name = nameof(AquariusText.ResistorAdapterBox10kOhm))]
        ResistorBox,

        /// <summary>
        /// None has no Display attribute and therefore no localized name; its value follows
        /// ResistorBox.
        /// </summary>
        None
    }
}
