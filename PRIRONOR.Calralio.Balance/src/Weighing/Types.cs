using System.ComponentModel.DataAnnotations;

namespace PRIRONOR.Calralio.Balance.Weighing
{
    /// <summary>
    /// Container for all kind of WeighingMode configurations
    /// </summary>
    public enum WeighingMode
    {
        /// <summary>
        /// Not Available
        /// </summary>
        [Display(ResourceType = typeof(Properties.Text), Name = "NA")]
        Na,
        /// <summary>
        /// Normal weighing mode
        /// </summary>
        [Display(ResourceType = typeof(Properties.Text), Name = "Universal")]
        NormalWeighing,
        /// <summary>
        /// Dosing weighing mode
        /// </summary>
        [Display(ResourceType = typeof(Properties.Text), Name = "Dosing")]
        Dosing,
        /// <summary>
        /// Fixed filter mode
        /// </summary>
        [Display(ResourceType = typeof(Properties.Text), Name = "SensorMode")]
        FixedFilter,
        /// <summary>
        /// Check weighing mode
        /// </summary>
        [Display(ResourceType = typeof(Properties.Text), Name =
            "CheckWeighing")]
        CheckWeighing,
        /// <summary>
        /// Dynamic mode
        /// </summary>
        [Display(ResourceType = typeof(Properties.Text), Name = "Dynamic")]
        DynamicWeighing,
        // The names the SICS balance library (part 030) reads from and writes to the balance ("M01" 0, 1, 3, 4; Dosing is 2).
        [Display(ResourceType = typeof(Properties.Text), Name = "Universal")] AlibiMemory = NormalWeighing, [Display(ResourceType = typeof(Properties.Text), Name = "SensorMode")] FastDosing = FixedFilter,
        [Display(ResourceType = typeof(Properties.Text), Name = "CheckWeighing")] Analytical = CheckWeighing, [Display(ResourceType = typeof(Properties.Text), Name = "Dynamic")] Optimum = DynamicWeighing,
        // The names the Tigris balances (part 032) use.
        AdaptiveFilterMode = DynamicWeighing + 1, Applicate, FastestMode, FilterOff, FilterOn, Synerex, USP, [Display(ResourceType = typeof(Properties.Text), Name = "NA")] Unspecified = Na,
        // The names the laboratory balances (part 007) use.
        [Display(ResourceType = typeof(Properties.Text), Name = "Universal")] Standard = NormalWeighing, Fastest = FastestMode, High = USP + 1, Quick, Smart,
        // The names the moisture analyzers (part 027) use.
        [Display(ResourceType = typeof(Properties.Text), Name = "NA")] Unknown = Na, [Display(ResourceType = typeof(Properties.Text), Name = "Universal")] Normal = NormalWeighing, Fast = Smart + 1, Quixx, IS, IV,
        // The names the MarcoPolo balances (part 026) use; a Juno's service profile offers Direct, Percentage, PreloadCounting and Formulation as bits 0, 1, 3 and 4 of "XP0348" ("M01" 0, 2, 3, 4).
        Moderate = IV + 1, Comparator, Counting, [Display(ResourceType = typeof(Properties.Text), Name = "Universal")] Direct = NormalWeighing, [Display(ResourceType = typeof(Properties.Text), Name = "Dosing")] Percentage = Dosing,
        [Display(ResourceType = typeof(Properties.Text), Name = "CheckWeighing")] PreloadCounting = CheckWeighing, [Display(ResourceType = typeof(Properties.Text), Name = "Dynamic")] Formulation = DynamicWeighing, PreloadPercentage = Counting + 1,
        [Display(ResourceType = typeof(Properties.Text), Name = "Dynamic")] Dynamic = DynamicWeighing,
        // The names the DropLet balances (part 017) use.
        OndemandInterval = PreloadPercentage + 1, OndemandIntervalPOW, StableOnly, Autoprint_HFD, StableOnly2
    }

    /// <summary>
    /// Container for all kind of Unit configurations
    /// </summary>
    public enum Unit
    {
        /// <summary>
        /// Unsupported
        /// </summary>
        [Display(ResourceType = typeof(Properties.Text), Name = "Unsupported")]
        Unsupported,
        /// <summary>
        /// None
        /// </summary>
        [Display(ResourceType = typeof(Properties.Text), Name = "None")]
        None,
        /// <summary>
        /// Gram
        /// </summary>
        [Display(ResourceType = typeof(Properties.Text), Name = "G")]
        Gram,
        /// <summary>
        /// Kilogram
        /// </summary>
        [Display(ResourceType = typeof(Properties.Text), Name = "Kg")]
        Kilogram,
        /// <summary>
        /// ton
        /// </summary>
        [Display(ResourceType = typeof(Properties.Text), Name = "T")]
        Ton,
        /// <summary>
        /// Milligram
        /// </summary>
        [Display(ResourceType = typeof(Properties.Text), Name = "Mg")]
        Milligram,
        /// <summary>
        /// Microgram
        /// </summary>
        [Display(ResourceType = typeof(Properties.Text), Name = "Ug")]
        Microgram,
        /// <summary>
        /// Carat
        /// </summary>
        [Display(ResourceType = typeof(Properties.Text), Name = "Ct")]
        Carat,
        /// <summary>
        /// Newton
        /// </summary>
        [Display(ResourceType = typeof(Properties.Text), Name = "N")]
        Newton,
        /// <summary>
        /// Pound
        /// </summary>
        [Display(ResourceType = typeof(Properties.Text), Name = "Lb")]
        Pound,
        /// <summary>
        /// Ounce
        /// </summary>
        [Display(ResourceType = typeof(Properties.Text), Name = "Oz")]
        Ounce,
        /// <summary>
        /// Troy Ounce
        /// </summary>
        [Display(ResourceType = typeof(Properties.Text), Name = "Ozt")]
        TroyOunce,
        /// <summary>
        /// Grain
        /// </summary>
        [Display(ResourceType = typeof(Properties.Text), Name = "Gn")]
        Grain,
        /// <summary>
        /// Pennyweight
        /// </summary>
        [Display(ResourceType = typeof(Properties.Text), Name = "Dwt")]
        Pennyweight,
        /// <summary>
        /// Momme
        /// </summary>
        [Display(ResourceType = typeof(Properties.Text), Name = "Mom")]
        Momme,
        /// <summary>
        /// Mesghal
        /// </summary>
        [Display(ResourceType = typeof(Properties.Text), Name = "Msg")]
        Mesghal,
        /// <summary>
        /// Tael Hongkong
        /// </summary>
        [Display(ResourceType = typeof(Properties.Text), Name = "Tlh")]
        TaelHongkong,
        /// <summary>
        /// Tael Singapore
        /// </summary>
        [Display(ResourceType = typeof(Properties.Text), Name = "Tls")]
        TaelSingapore,
        /// <summary>
        /// Tael Taiwan
        /// </summary>
        [Display(ResourceType = typeof(Properties.Text), Name = "Tlt")]
        TaelTaiwan,
        /// <summary>
        /// Tical
        /// </summary>
        [Display(ResourceType = typeof(Properties.Text), Name = "Tcl")]
        Tical,
        /// <summary>
        /// Tola
        /// </summary>
        [Display(ResourceType = typeof(Properties.Text), Name = "Tola")]
        Tola,
        /// <summary>
        /// Baht
        /// </summary>
        [Display(ResourceType = typeof(Properties.Text), Name = "Baht")]
        Baht,
        /// <summary>
        /// Pounds and ounces
        /// </summary>
        [Display(ResourceType = typeof(Properties.Text), Name = "LbOz")]
        PoundOunces,
        /// <summary>
        /// Piece
        /// </summary>
        [Display(ResourceType = typeof(Properties.Text), Name = "Pcs")]
        Piece,
        /// <summary>
        /// Percentage
        /// </summary>
        [Display(ResourceType = typeof(Properties.Text), Name = "Percent")]
        Percent,
        /// <summary>
        /// Custom unit one
        /// </summary>
        [Display(ResourceType = typeof(Properties.Text), Name = "CustomUnit1")]
        CustomOne,
        /// <summary>
        /// Custom unit two
        /// </summary>
        [Display(ResourceType = typeof(Properties.Text), Name = "Unsupported")]
        CustomTwo,
        /// <summary>
        /// Currency unit one
        /// </summary>
        [Display(ResourceType = typeof(Properties.Text), Name = "Unsupported")]
        CurrencyOne,
        /// <summary>
        /// Currency unit two
        /// </summary>
        [Display(ResourceType = typeof(Properties.Text), Name = "Unsupported")]
        CurrencyTwo,
        // Other names the code uses for these values.
        [Display(ResourceType = typeof(Properties.Text), Name = "Unsupported")] Undefined = Unsupported,
        // Other names the code uses for these values.
        [Display(ResourceType = typeof(Properties.Text), Name = "None")] Default = None,
        [Display(ResourceType = typeof(Properties.Text), Name = "G")] g = Gram,
        [Display(ResourceType = typeof(Properties.Text), Name = "Kg")] kg = Kilogram,
        [Display(ResourceType = typeof(Properties.Text), Name = "T")] t = Ton,
        [Display(ResourceType = typeof(Properties.Text), Name = "Mg")] mg = Milligram,
        [Display(ResourceType = typeof(Properties.Text), Name = "Ug")] ug = Microgram,
        [Display(ResourceType = typeof(Properties.Text), Name = "Ct")] ct = Carat,
        // The names the SICS balance library (part 030) reads from and writes to the balance.
        [Display(ResourceType = typeof(Properties.Text), Name = "Ozt")] OunceTroy = TroyOunce, [Display(ResourceType = typeof(Properties.Text), Name = "Pcs")] Counts = Piece, [Display(ResourceType = typeof(Properties.Text), Name = "CustomUnit1")] User1 = CustomOne, [Display(ResourceType = typeof(Properties.Text), Name = "Unsupported")] User2 = CustomTwo,
        Decagram = 100, Tael, PercentNtep, Concentration, Promille, Milner, PennyweightNtep, User3, User4, User5,
        // The names the Tigris balances (part 032) use.
        Safe, [Display(ResourceType = typeof(Properties.Text), Name = "G")] G = Gram, [Display(ResourceType = typeof(Properties.Text), Name = "G")] Grams = Gram,
        // The names the OEM balances (part 028) use.
        [Display(ResourceType = typeof(Properties.Text), Name = "Kg")] Kg = Kilogram, [Display(ResourceType = typeof(Properties.Text), Name = "None")] Unknown = None, [Display(ResourceType = typeof(Properties.Text), Name = "None")] Empty = None,
        // The names the moisture analyzers (part 027) use.
        [Display(ResourceType = typeof(Properties.Text), Name = "Kg")] KG = Kilogram,
        // The names the MarcoPolo balances (part 026) use.
        Gr = Safe + 1, Grn, Troz, Track, Drams, Dalton, Lot, Mp, Mol, Mslug, Slug, User, Null,
        [Display(ResourceType = typeof(Properties.Text), Name = "Mg")] Mg = Milligram, [Display(ResourceType = typeof(Properties.Text), Name = "Ct")] Ct = Carat,
        [Display(ResourceType = typeof(Properties.Text), Name = "Dwt")] Dwt = Pennyweight,
        [Display(ResourceType = typeof(Properties.Text), Name = "Lb")] Lb = Pound, [Display(ResourceType = typeof(Properties.Text), Name = "Oz")] Ozav = Ounce,
        [Display(ResourceType = typeof(Properties.Text), Name = "Ozt")] Ozt = TroyOunce,
        [Display(ResourceType = typeof(Properties.Text), Name = "Tlh")] Tlh = TaelHongkong,
        [Display(ResourceType = typeof(Properties.Text), Name = "Tls")] Tls = TaelSingapore
    }

    /// <summary>
    /// Container for all kind of balance readability configurations
    /// </summary>
    public enum Readability
    {
        /// <summary>
        /// Not Available
        /// </summary>
        [Display(ResourceType = typeof(Properties.Text), Name = "NA")]
        Na,
        /// <summary>
        /// One digit after decimal point
        /// </summary>
        [Display(ResourceType = typeof(Properties.Text), Name = "OneD")]
        R1D,
        /// <summary>
        /// Two digits after decimal point
        /// </summary>
        [Display(ResourceType = typeof(Properties.Text), Name = "TenD")]
        R10D,
        /// <summary>
        /// Three digits after decimal point
        /// </summary>
        [Display(ResourceType = typeof(Properties.Text), Name = "HundredD")]
        R100D,
        /// <summary>
        /// Four digits after decimal point
        /// </summary>
        [Display(ResourceType = typeof(Properties.Text), Name = "ThousandD")]
        R1000D,
        /// <summary>
        /// Two fixed point
        /// </summary>
        [Display(ResourceType = typeof(Properties.Text), Name = "TwoD")]
        R2D,
        /// <summary>
        /// Five fixed point
        /// </summary>
        [Display(ResourceType = typeof(Properties.Text), Name = "FiveD")]
        R5D,
        /// <summary>
        /// Twenty fixed point
        /// </summary>
        [Display(ResourceType = typeof(Properties.Text), Name = "TwentyD")]
        R20D,
        /// <summary>
        /// Fifty fixed point
        /// </summary>
        [Display(ResourceType = typeof(Properties.Text), Name = "FiftyD")]
        R50D,
        /// <summary>
        /// Two hundred fixed point
        /// </summary>
        [Display(ResourceType = typeof(Properties.Text), Name = "TwoHundredD")]
        R200D,
        /// <summary>
        /// Five hundred fixed point
        /// </summary>
        [Display(ResourceType = typeof(Properties.Text), Name = "FifeHundredD")]
        R500D,
        // The names the SICS balance library (part 030) reads from and writes to the balance ("M23" 0 to 9, as the MarcoPolo balances read it; code 4 is R20D, Micro is the AX's own).
        [Display(ResourceType = typeof(Properties.Text), Name = "OneD")] OneTenThousandth = R1D, [Display(ResourceType = typeof(Properties.Text), Name = "TwoD")] OneHundredThousandth = R2D,
        [Display(ResourceType = typeof(Properties.Text), Name = "FiveD")] Exactly = R5D, [Display(ResourceType = typeof(Properties.Text), Name = "TenD")] Analytical = R10D,
        [Display(ResourceType = typeof(Properties.Text), Name = "FiftyD")] Semimikro = R50D,
        [Display(ResourceType = typeof(Properties.Text), Name = "HundredD")] Super = R100D, [Display(ResourceType = typeof(Properties.Text), Name = "TwoHundredD")] Wide = R200D,
        [Display(ResourceType = typeof(Properties.Text), Name = "FifeHundredD")] Counting = R500D, [Display(ResourceType = typeof(Properties.Text), Name = "ThousandD")] Custom = R1000D, Micro = R500D + 1,
        // The names the Tigris balances (part 032) use.
        Disabled, Enough, Enough2, Enough3, High, High2, High3, Highest, Highest2, Highest3, Hundred, Low, Milli, One, Ten, _0d15g, _0d1mg, _100mg, _10mg, _1g, _1mg, [Display(ResourceType = typeof(Properties.Text), Name = "NA")] Unknown = Na, [Display(ResourceType = typeof(Properties.Text), Name = "NA")] Unspecified = Na,
        // The names the OEM balances (part 028) use.
        Hidden = _1mg + 1, Two, Three, Four, Five,
        // The names the moisture analyzers (part 027) use.
        [Display(ResourceType = typeof(Properties.Text), Name = "OneD")] Read_1 = R1D, [Display(ResourceType = typeof(Properties.Text), Name = "TwoD")] Read_2 = R2D, [Display(ResourceType = typeof(Properties.Text), Name = "FiveD")] Read_5 = R5D, [Display(ResourceType = typeof(Properties.Text), Name = "TenD")] Read_10 = R10D, [Display(ResourceType = typeof(Properties.Text), Name = "TwentyD")] Read_20 = R20D, [Display(ResourceType = typeof(Properties.Text), Name = "FiftyD")] Read_50 = R50D, Read_d_1 = Five + 1,
        // The names the DropLet balances (part 017) use.
        D1d = Read_d_1 + 1, D2d, D3d, D4d, D5d, D6d
    }

    /// <summary>
    /// Container for all kind of releasing time configurations
    /// </summary>
    public enum ValueRelease
    {
        /// <summary>
        /// Not Available
        /// </summary>
        [Display(ResourceType = typeof(Properties.Text), Name = "NA")]
        Na,
        /// <summary>
        /// Very fast
        /// </summary>
        [Display(ResourceType = typeof(Properties.Text), Name = "VeryFast")]
        VeryFast,
        /// <summary>
        /// Fast
        /// </summary>
        [Display(ResourceType = typeof(Properties.Text), Name = "Fast")]
        Fast,
        /// <summary>
        /// Reliably and fast
        /// </summary>
        [Display(ResourceType = typeof(Properties.Text), Name = "ReliableAndFast")]
        ReliablyAndFast,
        /// <summary>
        /// Reliably
        /// </summary>
        [Display(ResourceType = typeof(Properties.Text), Name = "Reliable")]
        Reliably,
        /// <summary>
        /// Very reliably
        /// </summary>
        [Display(ResourceType = typeof(Properties.Text), Name = "VeryReliable")]
        VeryReliably,
        // The names the code also uses for these states.
        [Display(ResourceType = typeof(Properties.Text), Name = "VeryFast")] Dynamic = VeryFast,
        [Display(ResourceType = typeof(Properties.Text), Name = "Fast")] Normal = Fast,
        [Display(ResourceType = typeof(Properties.Text), Name = "ReliableAndFast")] Special = ReliablyAndFast,
        [Display(ResourceType = typeof(Properties.Text), Name = "Reliable")] Static = Reliably,
        [Display(ResourceType = typeof(Properties.Text), Name = "VeryReliable")] Fine = VeryReliably,
        // The names the Tigris balances (part 032) use.
        [Display(ResourceType = typeof(Properties.Text), Name = "NA")] Unspecified = Na, [Display(ResourceType = typeof(Properties.Text), Name = "VeryFast")] _1 = VeryFast, [Display(ResourceType = typeof(Properties.Text), Name = "Fast")] _2 = Fast, [Display(ResourceType = typeof(Properties.Text), Name = "ReliableAndFast")] _3 = ReliablyAndFast, [Display(ResourceType = typeof(Properties.Text), Name = "Reliable")] _4 = Reliably, [Display(ResourceType = typeof(Properties.Text), Name = "VeryReliable")] _5 = VeryReliably,
        // The names the laboratory balances (part 007) use.
        Stable = VeryReliably + 1, PreliminaryStable, Fastest, Immediate, Reserved,
        // The names the OEM balances (part 028) use.
        Off, On,
        // The names the moisture analyzers (part 027) use.
        [Display(ResourceType = typeof(Properties.Text), Name = "NA")] None = Na,
        // The names the MarcoPolo balances (part 026) use; a Juno's service profile offers Medium, Coarse and QuickCheck as bits 1, 2 and 4 of "XP0372" ("M29" 1, 2 and 4).
        [Display(ResourceType = typeof(Properties.Text), Name = "Fast")] Medium = Fast, [Display(ResourceType = typeof(Properties.Text), Name = "ReliableAndFast")] Coarse = ReliablyAndFast,
        [Display(ResourceType = typeof(Properties.Text), Name = "VeryReliable")] QuickCheck = VeryReliably,
        // The names the DropLet balances (part 017) use.
        [Display(ResourceType = typeof(Properties.Text), Name = "NA")] Unknown = Na
    }

    /// <summary>
    /// Container for all kind of balance weight class configurations
    /// </summary>
    public enum WeightClass
    {
        /// <summary>
        /// WorkingStandard
        /// </summary>
        [Display(ResourceType = typeof(Properties.Text), Name = "WorkingStandard")]
        WorkingStandard,
        /// <summary>
        /// E1
        /// </summary>
        [Display(ResourceType = typeof(Properties.Text), Name = "E1")]
        E1,
        /// <summary>
        /// E2
        /// </summary>
        [Display(ResourceType = typeof(Properties.Text), Name = "E2")]
        E2,
        /// <summary>
        /// F1
        /// </summary>
        [Display(ResourceType = typeof(Properties.Text), Name = "F1")]
        F1,
        /// <summary>
        /// F2
        /// </summary>
        [Display(ResourceType = typeof(Properties.Text), Name = "F2")]
        F2,
        /// <summary>
        /// M1
        /// </summary>
        [Display(ResourceType = typeof(Properties.Text), Name = "M1")]
        M1,
        /// <summary>
        /// M2
        /// </summary>
        [Display(ResourceType = typeof(Properties.Text), Name = "M2")]
        M2,
        /// <summary>
        /// M3
        /// </summary>
        [Display(ResourceType = typeof(Properties.Text), Name = "M3")]
        M3,
        /// <summary>
        /// Astm000
        /// </summary>
        [Display(ResourceType = typeof(Properties.Text), Name = "Astm000")]
        Astm000,
        /// <summary>
        /// Astm00
        /// </summary>
        [Display(ResourceType = typeof(Properties.Text), Name = "Astm00")]
        Astm00,
        /// <summary>
        /// Astm0
        /// </summary>
        [Display(ResourceType = typeof(Properties.Text), Name = "Astm0")]
        Astm0,
        /// <summary>
        /// Astm1
        /// </summary>
        [Display(ResourceType = typeof(Properties.Text), Name = "Astm1")]
        Astm1,
        /// <summary>
        /// Astm2
        /// </summary>
        [Display(ResourceType = typeof(Properties.Text), Name = "Astm2")]
        Astm2,
        /// <summary>
        /// Astm3
        /// </summary>
        [Display(ResourceType = typeof(Properties.Text), Name = "Astm3")]
        Astm3,
        /// <summary>
        /// Astm4
        /// </summary>
        [Display(ResourceType = typeof(Properties.Text), Name = "Astm4")]
        Astm4,
        /// <summary>
        /// Astm5
        /// </summary>
        [Display(ResourceType = typeof(Properties.Text), Name = "Astm5")]
        Astm5,
        /// <summary>
        /// Astm6
        /// </summary>
        [Display(ResourceType = typeof(Properties.Text), Name = "Astm6")]
        Astm6,
        /// <summary>
        /// Astm7
        /// </summary>
        [Display(ResourceType = typeof(Properties.Text), Name = "Astm7")]
        Astm7,
        // The names the OEM balances (part 028) use.
        [Display(ResourceType = typeof(Properties.Text), Name = "WorkingStandard")] Unknown = WorkingStandard, [Display(ResourceType = typeof(Properties.Text), Name = "WorkingStandard")] Unspecified = WorkingStandard
    }
}
