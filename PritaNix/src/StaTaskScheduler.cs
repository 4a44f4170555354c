using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace System.Threading.Tasks.Schedulers {
    /// <summary>
    /// Runs tasks on its own single-threaded-apartment threads, for work that calls COM objects
    /// which need an STA. The threads are background threads and wait for work for the life of
    /// the process.
    /// </summary>
    internal sealed class StaTaskScheduler : TaskScheduler {
        private static readonly Lazy<StaTaskScheduler> one = new Lazy<StaTaskScheduler>(() => new StaTaskScheduler(1));
        private readonly BlockingCollection<Task> tasks = new BlockingCollection<Task>();
        private readonly List<Thread> threads;

        /// <summary>
        /// One STA thread shared by its callers, so their tasks run one after another.
        /// </summary>
        public static StaTaskScheduler One => one.Value;

        public StaTaskScheduler(int numberOfThreads) {
            if(numberOfThreads < 1) {
                throw new ArgumentOutOfRangeException(nameof(numberOfThreads));
            }
            threads = Enumerable.Range(0, numberOfThreads).Select(i => {
                var thread = new Thread(() => {
                    foreach(var task in tasks.GetConsumingEnumerable()) {
                        TryExecuteTask(task);
                    }
                });
                thread.IsBackground = true;
                thread.SetApartmentState(ApartmentState.STA);
                return thread;
            }).ToList();
            threads.ForEach(t => t.Start());
        }

        public override int MaximumConcurrencyLevel => threads.Count;

        protected override void QueueTask(Task task) {
            tasks.Add(task);
        }

        protected override IEnumerable<Task> GetScheduledTasks() {
            return tasks.ToArray();
        }

        /// <summary>
        /// A task may run inline only on a thread that is itself in an STA.
        /// </summary>
        protected override bool TryExecuteTaskInline(Task task, bool taskWasPreviouslyQueued) {
            return Thread.CurrentThread.GetApartmentState() == ApartmentState.STA && TryExecuteTask(task);
        }
    }
}
