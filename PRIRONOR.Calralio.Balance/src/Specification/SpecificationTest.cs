namespace PRIRONOR.Calralio.Balance.Specification
{
    /// <summary>
    /// Tests that GetTestSpecification can pick.
    /// </summary>
    public enum SpecificationTest
    {
        Repeatability,
        RepeatabilityAbaMC,
        RepeatabilityAbaWindowMC,
        LevelSensitivityAxWindowMC,
        // The names the Tigris balances (part 032) use.
        SensitivityAdjustment
    }
}
