using PRIRONOR.Calralio.Workflow;

namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Workflow
{
    /// <summary>
    /// A chapter of the sample changer's sub-workflows.
    /// </summary>
    public class DrabeBexChapter : Chapter
    {
    }
}
