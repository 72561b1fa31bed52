/*
 * Maps a fixed set of type-name strings to .NET types. The static constructor fills the shared
 * table once, before first use, and ResolveType only reads it.
 */
using System;
using System.Collections.Generic;

namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data
{
    public sealed class PdkXmlDeserializer
    {
        static PdkXmlDeserializer()
        {
            typeMappings = new Dictionary<string, Type>()
            {
                {"wstring", typeof(string)},
                {"boolean", typeof(bool)},
                {"short", typeof(short)},
                {"datetime", typeof(DateTime)},
                {"long", typeof(int)},
                {"octet", typeof(byte)},
                {"decfloat", typeof(decfloat)},
                {"double", typeof(double)},
            };
        }

        /// <summary>
        /// Matching is exact and case-sensitive. An unlisted name such as "float" returns null, and
        /// a null name makes ContainsKey throw.
        /// </summary>
        public static Type ResolveType(string stringType)
        {
            if (typeMappings.ContainsKey(stringType))
            {
                return typeMappings[stringType];
            }
            return null;
        }

        private static IDictionary<string, Type> typeMappings;
    }
}
