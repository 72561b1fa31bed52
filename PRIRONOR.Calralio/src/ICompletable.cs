/*
 * Contract for anything that signals through one Completed event that it has finished.
 */
using System;

namespace PRIRONOR.Calralio
{
    public interface ICompletable
    {
        event EventHandler Completed;
    }
}
