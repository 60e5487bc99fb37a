// Stand-in for Unity.Jobs (Unity engine, not rebuilt): IJobParallelFor and its Schedule, which hands
// back a JobHandle. No worker threads: JobHandle.Complete first completes the job it depends on, then
// calls the job's Execute for every index from 0 to arrayLength - 1, once; later Completes do nothing.
// The job is copied at Schedule, as in Unity; its NativeArrays share storage with the caller's.
using System;

namespace Unity.Jobs
{
    public interface IJobParallelFor
    {
        void Execute(int index);
    }

    public static class IJobParallelForExtensions
    {
        public static JobHandle Schedule<T>(this T jobData, int arrayLength, int innerloopBatchCount,
            JobHandle dependsOn = default(JobHandle)) where T : struct, IJobParallelFor
        {
            if (arrayLength < 0) throw new ArgumentOutOfRangeException(nameof(arrayLength));
            return new JobHandle(() =>
            {
                dependsOn.Complete();
                for (var i = 0; i < arrayLength; i++) jobData.Execute(i);
            });
        }
    }

    public struct JobHandle
    {
        private sealed class Work
        {
            internal Action Run;
        }

        private readonly Work _work;

        internal JobHandle(Action p_run)
        {
            _work = new Work { Run = p_run };
        }

        public void Complete()
        {
            if (_work?.Run == null) return;
            var run = _work.Run;
            _work.Run = null;
            run();
        }
    }
}
