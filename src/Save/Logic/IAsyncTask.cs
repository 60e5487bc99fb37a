/*
 * Internal task contract exposing a completion flag, a Run step and a post-logic step.
 */
namespace ElleLia.Core.Save.Logic
{
    internal interface IAsyncTask
    {
        bool IsDone { get; }

        void Run();
        void RunPostLogic();
    }
}
