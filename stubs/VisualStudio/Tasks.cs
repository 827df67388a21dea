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
        public bool IsFaulted => Task.IsFaulted;
        public bool IsCanceled => Task.IsCanceled;
        public CancellationToken CancellationToken => CancellationToken.None;
        public object GetResult() => Task.GetAwaiter().GetResult();
        public void Wait() => Task.Wait();
        public bool WaitEx(int millisecondsTimeout, uint options) => Task.Wait(millisecondsTimeout);

        public IVsTask ContinueWith(uint context, IVsTaskBody body) => ContinueWithEx(context, 0, body, null);

        public IVsTask ContinueWithEx(uint context, uint options, IVsTaskBody body, object asyncState)
        {
            return Then(Task, context, body, new[] { Proxy }, ui);
        }

        /// <summary>Runs body in the given context once parent is done.</summary>
        public static IVsTask Then(Task parent, uint context, IVsTaskBody body, IVsTask[] parents, TaskScheduler ui)
        {
            VsTask next = new VsTask(ui);
            next.Task = parent.ContinueWith(_ =>
            {
                body.DoWork(next.Proxy, (uint)parents.Length, parents, out object result);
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
        public void SetCanceled() => source.TrySetCanceled();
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
        public IVsTaskCompletionSource CreateTaskCompletionSource() => Source();
        public IVsTaskCompletionSource CreateTaskCompletionSourceEx(uint options, object asyncState) => Source();
        public IVsTask CreateTask(uint runContext, IVsTaskBody body) => CreateTaskEx(runContext, 0, body, null);

        public IVsTask CreateTaskEx(uint runContext, uint options, IVsTaskBody body, object asyncState)
        {
            return VsTask.Then(System.Threading.Tasks.Task.CompletedTask, runContext, body, new IVsTask[0], ui);
        }

        private IVsTaskCompletionSource Source()
        {
            return Stand.Of<IVsTaskCompletionSource>(new VsTaskSource(ui));
        }
    }
}
