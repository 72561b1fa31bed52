/*
 * Lists the pan pictures by implicit value: EmptyPan is 0, the centre/side pairs are 1 to 17, and
 * the one-to-seven weight pictures are 18 to 24.
 */
namespace PRIRONOR.Calralio.Balance.BaseClasses.Linearity.Test
{
    public enum PanImage
    {
        EmptyPan,
        CenterGreen_Side0,
        CenterNone_Side1,
        CenterGreen_Side1,
        CenterNone_Side2,
        CenterGreen_Side2,
        CenterNone_Side3,
        CenterGreen_Side3,
        /// <summary>
        /// From Side4 on, the Green member comes before the None member, the reverse of Sides 1 to
        /// 3, so Side4 gives Green 8 and None 9.
        /// </summary>
        CenterGreen_Side4,
        CenterNone_Side4,
        CenterGreen_Side5,
        CenterNone_Side5,
        CenterGreen_Side6,
        CenterNone_Side6,
        CenterGreen_Side7,
        CenterNone_Side7,
        CenterGreen_Side8,
        CenterNone_Side8,
        OneWeight_Green_Abs,
        TwoWeights_Green_Abs,
        ThreeWeights_Green_Abs,
        FourWeights_Green_Abs,
        FiveWeights_Green_Abs,
        SixWeights_Green_Abs,
        SevenWeights_Green_Abs,
    }
}
