/*
 * Unit of work the scheduler runs, passing whether it should run synchronously.
 */
namespace Lorvolin.Scheduler.Task
{
    public interface ITask
    {
        void Run(bool isSync);
    }
}
