// Part of the stand-in for Visual Studio: its task library (SVsTaskSchedulerService and IVsTask),
// built on System.Threading.Tasks, with the UI contexts run on the stand-in's UI thread.
using System;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.Threading;

namespace VisualStudio
{
    /// <summary>The target of an IVsTask: a Task that gives an object.</summary>
    public sealed class VsTask
    {
        public Task<object> Task;
        public IVsTask Proxy;
        private readonly TaskScheduler ui;

        private VsTask(TaskScheduler ui)
        {
            this.ui = ui;
            Proxy = Stand.Of<IVsTask>(this, typeof(IVsTaskJoinableTask), typeof(IVsTaskEvents));
        }

        public static IVsTask Of(Task<object> task, TaskScheduler ui)
        {
            return new VsTask(ui) { Task = task }.Proxy;
        }

        public bool IsCompleted => Task.IsCompleted;
        public CancellationToken CancellationToken => CancellationToken.None;
        public object GetResult() => Task.GetAwaiter().GetResult();

        /// <summary>Runs body in the given context once this task is done.</summary>
        public IVsTask ContinueWith(uint context, IVsTaskBody body)
        {
            VsTask next = new VsTask(ui);
            next.Task = Task.ContinueWith(_ =>
            {
                body.DoWork(next.Proxy, 1, new[] { Proxy }, out object result);
                return result;
            }, CancellationToken.None, TaskContinuationOptions.None, Scheduler(context, ui));
            return next.Proxy;
        }

        public static TaskScheduler Scheduler(uint context, TaskScheduler ui)
        {
            switch ((__VSTASKRUNCONTEXT)context)
            {
                case __VSTASKRUNCONTEXT.VSTC_BACKGROUNDTHREAD:
                case __VSTASKRUNCONTEXT.VSTC_BACKGROUNDTHREAD_LOW_IO_PRIORITY:
                    return TaskScheduler.Default;
                default:
                    return ui;
            }
        }
    }

    /// <summary>The target of an IVsTaskCompletionSource.</summary>
    public sealed class VsTaskSource
    {
        private readonly TaskCompletionSource<object> source = new TaskCompletionSource<object>();

        public VsTaskSource(TaskScheduler ui)
        {
            Task = VsTask.Of(source.Task, ui);
        }

        public IVsTask Task { get; }
        public void SetResult(object result) => source.TrySetResult(result);
        public void SetFaulted(int hr) => source.TrySetException(Marshal.GetExceptionForHR(hr));
    }

    /// <summary>The target of SVsTaskSchedulerService (IVsTaskSchedulerService and its second version).</summary>
    public sealed class TaskSchedulerService
    {
        private readonly JoinableTaskContext context;
        private readonly TaskScheduler ui;

        public TaskSchedulerService(JoinableTaskContext context, TaskScheduler ui)
        {
            this.context = context;
            this.ui = ui;
        }

        public object GetAsyncTaskContext() => context;
        public object GetTaskScheduler(uint runContext) => VsTask.Scheduler(runContext, ui);
        public IVsTaskCompletionSource CreateTaskCompletionSource() => Stand.Of<IVsTaskCompletionSource>(new VsTaskSource(ui));
    }
}
