/*
 * Names the stages a Worker passes through during one update run.
 */
namespace Updater.Core
{
    enum ExitState
    {
        Inited,
        Downloading,
        UnZiping,
        CopyingFiles,
        Success
    }
}
