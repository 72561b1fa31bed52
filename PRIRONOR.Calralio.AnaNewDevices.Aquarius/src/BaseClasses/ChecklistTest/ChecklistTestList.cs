/*
 * Named list of checklist test items whose option template is taken from the first item in the
 * list.
 */
using System.Collections.Generic;
using System.Linq;
using PRIRONOR.Calralio.Activity.Checklist;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ChecklistTest
{
    public class ChecklistTestList : ITestList
    {
        private readonly IChecklistItemOption[] _checklistOptions;
        public IEnumerable<IChecklistTestItem> TestList { get; protected set; }

        public string Title { get; }

        public IChecklistItemOption[] CreateOptions()
        {
            // Returns the same array on every call, so all callers share one set of option
            // objects.
            return _checklistOptions;
        }

        /// <summary>
        /// The first test's options are copied into new AquariusChecklistItemOption objects,
        /// checked state included; an empty list yields an empty option array.
        /// </summary>
        public ChecklistTestList(IEnumerable<IChecklistTestItem> testList,string title)
        {
            TestList = testList;
            Title = title;

            List<IChecklistItemOption> options = new List<IChecklistItemOption>();
            var test = TestList.FirstOrDefault();
            if (test != null)
            {
                foreach (var option in test.Options)
                {
                    options.Add(new AquariusChecklistItemOption
                    {
                        Name = option.Name,
                        NameKey = option.NameKey,
                        RelatedResult = option.RelatedResult,
                        IsChecked = option.IsChecked
                    });
                }
            }

            _checklistOptions = options.ToArray();
        }
    }
}
