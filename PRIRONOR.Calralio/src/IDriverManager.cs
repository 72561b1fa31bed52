/*
 * Looks up a driver, with its description and installer path, by type string.
 */
namespace PRIRONOR.Calralio
{
    public interface IDriverManager
    {
        IDriver GetDriver(string type);
    }
}
