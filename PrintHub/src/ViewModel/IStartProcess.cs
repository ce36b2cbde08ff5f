/*
 * Declares one interface whose method takes a file name and returns an IProcess.
 */
namespace PrintHub.ViewModel
{
    public interface IStartProcess
    {
        IProcess Start(string fileName);
    }
}
