/*
 * Runs a delegate on a new background thread and records completion in a volatile flag, so a
 * polling dispatcher can later run a follow-up callback on its own thread. The non-generic form
 * chooses between a success callback and a failure callback. The generic form stores the
 * delegate's return value and passes it to its callback.
 */
using System;
using System.Threading;
using UnityEngine;

namespace ElleLia.Core.Save.Logic
{
    internal class AsyncTask : IAsyncTask
    {
        private readonly Action _func;
        private readonly Action? _postFunc;
        private readonly Action? _failedFunc;
        /// <summary>
        /// Written last by the worker thread. Because it is a volatile store, it publishes _failed,
        /// so a thread that reads IsDone as true also sees the failure flag.
        /// </summary>
        private volatile bool   _done;
        private          bool   _failed;
        
        public bool IsDone => this._done;
        
        private Thread? _thread;

        internal AsyncTask(Action p_func, Action? p_postFunc, Action? p_failedFunc = null)
        {
            this._done   = false;
            this._func   = p_func;
            this._postFunc = p_postFunc;
            this._failedFunc = p_failedFunc;
        }

        public void Run()
        {
            this._done  = false; 
            // A throwing _func is logged and the task still reports done, so the dispatcher runs
            // its failed logic, or its post logic when it has none.
            this._thread = new Thread(() =>
            {
                try
                {
                    this._func();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    this._failed = true;
                }

                this._done = true;
            });

            this._thread.Start();
        }

        /// <summary>
        /// If _func threw but no failure callback was given, _postFunc runs anyway. If both
        /// callbacks are null, nothing happens.
        /// </summary>
        public void RunPostLogic() => (this._failed && this._failedFunc != null ? this._failedFunc : this._postFunc)?.Invoke();
    }

    internal class AsyncTask<T> : IAsyncTask
    {
        private readonly Func<T>    _func;
        private readonly Action<T>? _postFunc;
        private volatile bool       _done;
        /// <summary>
        /// Is not assigned when _func throws, so after a single failed run the callback receives
        /// default(T) rather than a result.
        /// </summary>
        private          T?         _result;
        
        public bool IsDone => this._done;
        
        private Thread? _thread;

        internal AsyncTask(Func<T> p_func, Action<T>? p_postFunc)
        {
            this._done     = false;
            this._func     = p_func;
            this._postFunc = p_postFunc;
        }

        public void Run()
        {
            this._done   = false;
            this._thread = new Thread(() =>
            {
                try
                {
                    this._result = this._func();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }

                this._done   = true;
            });

            this._thread.Start();
        }

        public void RunPostLogic() => this._postFunc?.Invoke(this._result);
    }
}
