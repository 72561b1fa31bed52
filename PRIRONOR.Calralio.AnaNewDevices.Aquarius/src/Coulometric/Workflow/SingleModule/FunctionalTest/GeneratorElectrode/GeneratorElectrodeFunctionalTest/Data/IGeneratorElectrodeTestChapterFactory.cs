/*
 * Empty interface that gives the generator electrode test chapter factory its own type over the
 * base factory contract.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Coulometric.Workflow.SingleModule.FunctionalTest.GeneratorElectrode.GeneratorElectrodeFunctionalTest.Data
{
    public interface IGeneratorElectrodeTestChapterFactory : IAquariusBaseTestChapterFactory
    {
    }
}
