using System.Collections.Generic;
using jalraRio;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Properties;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex
{
    /// <summary>
    /// One row of a test's error list: the test, then the instrument's error code, message,
    /// source and detail.
    /// </summary>
    public class DrabeBexTestError : IDrabeBexTestError
    {
        public string ItemText1 { get; set; }

        public string ItemText2 { get; set; }

        public string ItemText3 { get; set; }

        public string ItemText4 { get; set; }

        public string ItemText5 { get; set; }

        /// <summary>
        /// Adds the instrument's error to the list; a zero error code is no error. Empty texts are
        /// shown as "-".
        /// </summary>
        public static void AddTo(ICollection<IDrabeBexTestError> errorList, string test, DrabeBexError error)
        {
            if (error.errorCode == 0)
            {
                return;
            }
            errorList.Add(new DrabeBexTestError
            {
                ItemText1 = test,
                ItemText2 = error.errorCode.ToString(),
                ItemText3 = error.errorMessage.Length > 0 ? error.errorMessage : "-",
                ItemText4 = error.errorSource.Length > 0 ? error.errorSource : "-",
                ItemText5 = error.errorDetail.Length > 0 ? error.errorDetail : "-"
            });
        }

        /// <summary>
        /// The record's device error section, written only when there are errors.
        /// </summary>
        public static void AppendTo(FormattedResult result, ICollection<IDrabeBexTestError> errorList)
        {
            if (errorList.Count == 0)
            {
                return;
            }
            result.AppendTitle(new Title { Key = "DrabeBex:DeviceErrorStatus" });
            foreach (var item in errorList)
            {
                result.AppendTableRow(new TableRow
                {
                    Values = new[] { item.ItemText1, DrabeBexText.Code + ": " + item.ItemText2, DrabeBexText.Message + ": " + item.ItemText3, DrabeBexText.Source + ": " + item.ItemText4, DrabeBexText.Detail + ": " + item.ItemText5 }
                });
            }
        }
    }
}
