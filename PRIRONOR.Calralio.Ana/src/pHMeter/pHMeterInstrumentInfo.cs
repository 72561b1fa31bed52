/*
 * Turns a table of instrument information into named fields, with one instrument value and a list
 * of module values for each kind. The parameterless constructor sets every field to an empty
 * string or empty list, and the list constructor chains to it, so fields the input never reaches
 * stay empty. Each inner list is one kind of information, chosen by its position. Its first entry
 * belongs to the instrument and the rest belong to modules, in order.
 */
using System.Collections.Generic;

namespace PRIRONOR.Calralio.Ana.pHMeter {
    public class pHMeterInstrumentInfo
    {
        public string ConfigurationInstrument { get; }
        public List<string> ConfigurationModules { get; }
        public string DescriptionInstrument { get; }
        public List<string> DescriptionModules { get; }

        public string SwIdentificationNumberInstrument { get; }
        public List<string> SwIdentificationNumberModules { get; }

        public string SwVersionInstrument { get; }
        public List<string> SwVersionModules { get; }

        public string SerialNumberInstrument { get; }
        public List<string> SerialNumberModules { get; }

        public string TdnrNumberInstrument { get; } 
        public List<string> TdnrNumberModules { get; }

        public pHMeterInstrumentInfo()
        {
            ConfigurationInstrument = string.Empty;
            ConfigurationModules = new List<string>();

            DescriptionInstrument = string.Empty;
            DescriptionModules = new List<string>();

            SwIdentificationNumberInstrument = string.Empty;
            SwIdentificationNumberModules = new List<string>();

            SwVersionInstrument = string.Empty;
            SwVersionModules = new List <string>();

            SerialNumberInstrument = string.Empty;
            SerialNumberModules = new List<string>();

            TdnrNumberInstrument = string.Empty;
            TdnrNumberModules = new List<string>();
        }

        /// <summary>
        /// Outer positions 0 to 5 select configuration, description, software identification
        /// number, software version, serial number and TDNR number, and later rows are ignored. For
        /// example, ["1.2", "2.0", "2.1"] at position 3 sets SwVersionInstrument to "1.2" and
        /// SwVersionModules to ["2.0", "2.1"].
        /// </summary>
        public pHMeterInstrumentInfo(List<List<string>> instrumentInfoList) : this()
        {
            var index = 0;
            foreach (var infoList in instrumentInfoList)
            {
                // Counts entries within the current row and restarts for each row. Only its zero
                // value matters, since it marks the instrument entry.
                var isInstrument = 0;

                foreach(var info in infoList)
                {
                    switch (index)
                    {
                        case 0:
                            if (isInstrument == 0)
                                ConfigurationInstrument = info;
                            else
                                ConfigurationModules.Add(info);
                            break;
                        case 1:
                            if (isInstrument == 0)
                                DescriptionInstrument = info;
                            else
                                DescriptionModules.Add(info);
                            break;
                        case 2:
                            if (isInstrument == 0)
                                SwIdentificationNumberInstrument = info;
                            else
                                SwIdentificationNumberModules.Add(info);
                            break;
                        case 3:
                            if (isInstrument == 0)
                                SwVersionInstrument = info;
                            else
                                SwVersionModules.Add(info);
                            break;
                        case 4:
                            if (isInstrument == 0)
                                SerialNumberInstrument = info;
                            else
                                SerialNumberModules.Add(info);
                            break;
                        case 5:
                            if (isInstrument == 0)
                                TdnrNumberInstrument = info;
                            else
                                TdnrNumberModules.Add(info);
                            break;
                        default:
                            break;
                    }

                    isInstrument++;
                }
                // Advances even for an empty row, so an empty inner list still uses its position
                // and leaves that field empty.
                index++;
            }
        }
    }
}
