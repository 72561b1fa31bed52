/*
 * Extension methods that turn enum values into display text and classify rack types.
 * GetDescription on a plain Enum finds the enum member whose name matches the value and returns
 * its DescriptionAttribute text. ToList pairs every value of an enum type with that text. Typed
 * overloads for device type, rack type and error source use fixed switch tables or DrabeBexError
 * instead; the compiler prefers them over the Enum overload whenever the argument's static type is
 * that enum. HasRfid lists the racks without RFID, and IsRackSize250 is defined as its negation,
 * so changing one changes both.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;

namespace jalraRio
{
    public  static class ExtensionMethods
    {
        /// <summary>
        /// Reflection-based text lookup used for any enum; it returns an empty string rather than
        /// failing when no description exists.
        /// </summary>
        public static string GetDescription(this Enum value) 
        {
            // The value arrives boxed as Enum, a reference type, so null is possible and is
            // rejected before GetType would throw a NullReferenceException.
            if (value == null)
            {
                throw new ArgumentNullException("myEnum");
            }


            // The lookup goes by the name from ToString, so a value with no single named member
            // finds nothing and falls through to the empty string. Examples are an integer cast to
            // the enum, which prints as digits, or a flags combination, which prints as "A, B".
            MemberInfo[] memInfo = value.GetType().GetMember(value.ToString()); 

            if (memInfo != null && memInfo.Length > 0)
            {
                // Attributes are read from the enum member itself; if several
                // DescriptionAttributes were present, only the first is used.
                object[] attrs = memInfo[0].GetCustomAttributes(typeof(DescriptionAttribute), false);
                if (attrs != null && attrs.Count() > 0)
                {
                    return ((DescriptionAttribute)attrs.ElementAt(0)).Description;
                }
            }

            // Callers get "" for undescribed or unnamed values, not null and not "Unknown" as in
            // the typed overloads below.
            return "";
        }

        /// <summary>
        /// Enum.GetValues throws an ArgumentException for a non-enum type. The result is a
        /// non-generic ArrayList of boxed KeyValuePair&lt;Enum, string&gt; in Enum.GetValues order,
        /// which is sorted by underlying value.
        /// </summary>
        public static IList ToList(this Type type) 
        {
            if (type == null)
            {
                throw new ArgumentNullException("myType");
            }
            ArrayList needed_Value = new ArrayList();
            Array enumValues = Enum.GetValues(type); 

            foreach (Enum val in enumValues) 
            {
                // val is typed Enum, so this binds to the reflection overload even for device or
                // rack types, and the pairs carry attribute text rather than the switch-table
                // names below.
                needed_Value.Add(new KeyValuePair<Enum, string>(val, GetDescription(val))); 
            }
            return needed_Value; 
        }

        /// <summary>
        /// Fixed display names per device type, independent of any attributes; values not listed
        /// return "Unknown".
        /// </summary>
        public static string GetDescription(this EModernTimes_DeviceType value)
        {
            switch (value)
            {
                case EModernTimes_DeviceType.Untypified:
                    return "Untypified";
                case EModernTimes_DeviceType.Test:
                    return "Test";
                case EModernTimes_DeviceType.Flex:
                    return "Flex";
                case EModernTimes_DeviceType.Pro:
                    return "Pro";
                case EModernTimes_DeviceType.Max:
                    return "Max";
                case EModernTimes_DeviceType.KF_250:
                    return "KF Flex";
                case EModernTimes_DeviceType.KF_250_Pro:
                    return "KF Pro";
                case EModernTimes_DeviceType.KF_420:
                    return "KF 420";
                case EModernTimes_DeviceType.GT_250:
                    return "GT 250";
                case EModernTimes_DeviceType.PX_Single:
                    return "PX One";
                case EModernTimes_DeviceType.PX_250:
                    return "PX Pro";
                case EModernTimes_DeviceType.PX_250H:
                    return "PX Heat";
                case EModernTimes_DeviceType.PX_420:
                    return "PX Max";
                default:
                    return "Unknown";
            }
        }

        /// <summary>
        /// Sample counts in the names are fixed text and are not read from the rack data;
        /// DrabeBexRackType.nrOfBeakers holds the count reported by the device.
        /// </summary>
        public static string GetDescription(this EModernTimes_RackType value)
        {
            // Any value not listed returns "Unknown", while the None value gets "Untypified".
            switch (value)
            {
                case EModernTimes_RackType.eModernTimes_RackType_None:
                    return "Untypified";
                case EModernTimes_RackType.eModernTimes_Rack_3_34_100mL:
                    return "Pro 100 ml (34 Samples)";
                case EModernTimes_RackType.eModernTimes_Rack_4_69_80mL:
                    return "Pro 80 ml (69 Samples)";
                case EModernTimes_RackType.eModernTimes_Rack_1_18_100mL:
                    return "Flex 100 ml (18 Samples)";
                case EModernTimes_RackType.eModernTimes_RackMax_3_55_100mL:
                    return "Max 100 ml (55 Samples)";
                case EModernTimes_RackType.eModernTimes_Rack_1_11_250mL:
                    return "Flex 250 ml (11 Samples)";
                case EModernTimes_RackType.eModernTimes_Rack_1_15_180mL:
                    return "Flex 180 ml (15 Samples)";
                case EModernTimes_RackType.eModernTimes_Rack_1_27_80mL:
                    return "Flex 80 ml (27 Samples)";
                case EModernTimes_RackType.eModernTimes_Rack_1_50_25mL:
                    return "Flex 25 ml (50 Samples)";
                case EModernTimes_RackType.eModernTimes_Rack_2_23_180mL:
                    return "Pro 180 ml (23 Samples)";
                case EModernTimes_RackType.eModernTimes_Rack_5_182_25mL:
                    return "Pro 25 ml (182 Samples)";
                case EModernTimes_RackType.eModernTimes_RackMax_2_24_250mL:
                    return "Max 250 ml (24 Samples)";
                case EModernTimes_RackType.eModernTimes_RackMax_2_43_180mL:
                    return "Max 180 ml (43 Samples)";
                case EModernTimes_RackType.eModernTimes_RackMax_4_113_80mL:
                    return "Max 80 ml (113 Samples)";
                case EModernTimes_RackType.eModernTimes_RackMax_6_303_25mL:
                    return "Max 25 ml (303 Samples)";
                case EModernTimes_RackType.eModernTimes_KF_Rack_Compact_5mL:
                    return "KF 5 ml (26 Samples)";
                case EModernTimes_RackType.eModernTimes_KF_Rack_Compact_10mL:
                    return "KF 10 ml (24 Samples)";
                case EModernTimes_RackType.eModernTimes_KF_Rack_Compact_20mL:
                    return "KF 20 ml (20 Samples)";
                case EModernTimes_RackType.eModernTimes_KF_Rack_Compact_10mL_6pos:
                    return "KF Six 10 ml";
                case EModernTimes_RackType.eModernTimes_RackSegment_100mL_250mL:
                    return "Segment Rack";
                case EModernTimes_RackType.eModernTimes_Water_Rack_1_18_100mL:
                    return "Flex Waterbath 100 ml (18 Samples)";
                case EModernTimes_RackType.eModernTimes_Water_Rack_2_29_100mL:
                    return "Pro Waterbath 100 ml (29 Samples)";
                case EModernTimes_RackType.eModernTimes_Water_Rack_3_61_80mL:
                    return "Pro Waterbath 80 ml (61 Samples)";
                case EModernTimes_RackType.eModernTimes_PX_Rack_250_46: 
                    return "PX Pro 12 ml (46 Samples)";
                case EModernTimes_RackType.eModernTimes_PX_Rack_250_36: 
                    return "PX Pro 18 ml (36 Samples)";
                case EModernTimes_RackType.eModernTimes_PX_Rack_250_22:
                    return "PX Pro 18 ml (22 Samples)";
                case EModernTimes_RackType.eModernTimes_PX_Rack_420_72:
                    return "PX Max 18 ml (72 Samples)";
                case EModernTimes_RackType.eModernTimes_PX_Rack_420_92:
                    return "PX Max 12 ml (92 Samples)";
                case EModernTimes_RackType.eModernTimes_PX_Rack_Single:
                    return "PX One";
                case EModernTimes_RackType.eModernTimes_PX_Rack_420_60:
                    return "PX Max Custom (60 Samples)";
                case EModernTimes_RackType.eModernTimes_PX_Rack_420_32:
                    return "PX Max Custom (32 Samples)";
                default:
                    return "Unknown";
            }
        }

        /// <summary>
        /// Delegates entirely to DrabeBexError's converter, so the text stays consistent with error
        /// messages produced there.
        /// </summary>
        public static string GetDescription(this EDrabeBexErrorSource value) 
        {       
            return DrabeBexError.convertDrabeBexErrorSourceToString(value);
        }

        /// <summary>
        /// Returns false for the four KF compact racks, the three PX 250 racks and the PX single
        /// rack. Every other value, including None and values not defined in the enum, returns
        /// true.
        /// </summary>
        public static bool HasRfid (this EModernTimes_RackType rackType)
        {
            switch (rackType)
            {
                case EModernTimes_RackType.eModernTimes_KF_Rack_Compact_5mL:
                case EModernTimes_RackType.eModernTimes_KF_Rack_Compact_10mL:
                case EModernTimes_RackType.eModernTimes_KF_Rack_Compact_20mL:
                case EModernTimes_RackType.eModernTimes_KF_Rack_Compact_10mL_6pos:
                case EModernTimes_RackType.eModernTimes_PX_Rack_250_46:
                case EModernTimes_RackType.eModernTimes_PX_Rack_250_36:
                case EModernTimes_RackType.eModernTimes_PX_Rack_250_22:
                    return false;
                case EModernTimes_RackType.eModernTimes_PX_Rack_Single:
                    return false;
                default:
                    return true;
            }
        }

        /// <summary>
        /// Exactly the negation of HasRfid, so it is also true for the KF compact racks and the PX
        /// single rack. Any case added to HasRfid changes this result too.
        /// </summary>
        public static bool IsRackSize250 (this EModernTimes_RackType rackType)
        {
            return !rackType.HasRfid ();
        }
    }
}
