/*
 * A result of a method, exposed only through its file name.
 */
namespace ServiceInterface
{
    public interface IMethodResult
    {
        string FileName { get; }
    }
}
