/*
 * Narrows IBoardExchangeTypeBaseProperties without adding members; implementers satisfy the whole
 * base chain.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.BoardExchange.Data
{
    public interface IMainboardTypeProperties : IBoardExchangeTypeBaseProperties
    {
    }
}
