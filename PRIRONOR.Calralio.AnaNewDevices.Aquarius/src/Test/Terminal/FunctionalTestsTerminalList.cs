/*
 * Defines the terminal functional test as one untitled checklist group with three checks: touch,
 * display and status light, in that order. Each check, and the group itself, gets pass, fail and
 * N/A options, which map to ExecutorResult values.
 */
using System.Collections.Generic;
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.Activity.MultipleChecklist;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Test.Terminal
{
  public class FunctionalTestsTerminalList : IFunctionalTestsTerminalList
  {
    #region internal fields and constructors

    /// <summary>
    /// One group with the items of the list, in the order they are done.
    /// </summary>
    public IEnumerable<IChecklistItems> ChecklistList => new IChecklistItems[]
    {
      new ChecklistItems
      {
        // The title key is kept although ShowTitle is false, so the group has a name without a
        // visible heading.
        TitleNameKey = "Aquarius:TerminalTests",
        ShowTitle = false,
        Options = CreateOptions(),
        Checklist = new IChecklistItem[]
        {
          new ChecklistItem("A)", "TouchFunctionalityWorks", "Aquarius:TouchFunctionalityWorksProperly", CreateOptions()),
          new ChecklistItem("B)", "DisplayWorksWithoutErrors", "Aquarius:DisplayWorksWithoutErrors", CreateOptions()),
          new ChecklistItem("C)", "StatusLightWorks", "Aquarius:StatusLightFunctionsProperly", CreateOptions())
        }
      }
    };

    /// <summary>
    /// Each call returns new option objects, so no two items share an option instance. The order
    /// pass, fail, N/A is the order passed to each item, and N/A maps to
    /// ExecutorResult.NotPerformed.
    /// </summary>
    private static IChecklistItemOption[] CreateOptions()
    {
      return new IChecklistItemOption[] { new ChecklistItemOption
                                          {
                                              Name           = "Balance:ChecklistResultPass",
                                              RelatedResult = ExecutorResult.Passed
                                          },
                                          new ChecklistItemOption
                                          {
                                              Name           = "Balance:ChecklistResultFail",
                                              RelatedResult = ExecutorResult.Failed
                                          },
                                          new ChecklistItemOption
                                          {
                                              Name           = "Balance:NA",
                                              RelatedResult = ExecutorResult.NotPerformed
                                          }
                                        };
    }
    #endregion
  }
}
