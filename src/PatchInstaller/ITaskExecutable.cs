/*
 * Contract for a patch step that can run and be undone.
 */
namespace PatchInstaller
{
    interface ITaskExecutable
    {
        bool Execute();
        bool Rollback(bool forceRollback);
    }
}
