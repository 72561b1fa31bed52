/*
 * Holds an ordered list of workflows supplied by a subclass, initializes each one and sets it
 * inactive, and finds the workflow that follows a given one.
 */
using PRIRONOR.Calralio.Workflow;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow
{
    public abstract class AquariusBaseWorkflowCollection : IAquariusBaseWorkflowCollection
    {
        public abstract ObservableCollection<IAquariusBaseWorkflow> List { get; }

        public Task InitializeAsync()
        {
            for (Int32 i = 0; i < List.Count; i++)
            {
                IAquariusBaseWorkflow workflow = List[i];

                workflow.InitializeAsync();
                // Runs right after initialization, so each workflow starts with no chapters shown.
                workflow.SetToInactive();
            }
            return Task.FromResult(0);
        }

        public IAquariusBaseWorkflow GetNextWorkflow(IAquariusBaseWorkflow currentWorkflow)
        {
            // IndexOf gives -1 for a workflow not in List, so that case and the last entry both
            // return null.
            Int32 indexCurrentWorkflow = List.IndexOf(currentWorkflow);
            Int32 indexNextWorkflow = indexCurrentWorkflow + 1;
            if (indexCurrentWorkflow >= 0 && indexNextWorkflow < List.Count)
            {
                return List[indexNextWorkflow];
            }
            return null;
        }
    }
}
