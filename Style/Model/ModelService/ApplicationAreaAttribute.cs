using System;

namespace PRIRONOR.Calralio.Style.Model.ModelService
{
    /// <summary>
    /// Names the <see cref="ApplicationArea"/> an exported view is shown in.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public sealed class ApplicationAreaAttribute : Attribute
    {
        public ApplicationAreaAttribute(ApplicationArea area)
        {
            Area = area;
        }

        public ApplicationArea Area { get; }
    }
}
