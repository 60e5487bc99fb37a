using System;
using System.Threading;

namespace ElleLia.Core.Save.Logic
{
    internal class AsyncTask : IAsyncTask
    {
        private readonly Action _func;
        private readonly Action? _postFunc;
        private          bool   _done;
        
        public bool IsDone => this._done;
        
        private Thread? _thread;

        internal AsyncTask(Action p_func, Action? p_postFunc)
        {
            this._done   = false;
            this._func   = p_func;
            this._postFunc = p_postFunc;
        }

        public void Run()
        {
            this._done  = false; 
            // The done flag is set only after _func returns normally; if _func throws, the task
            // never reports done and stays in the dispatcher.
            this._thread = new Thread(() =>
            {
                this._func();
                this._done = true;
            });

            this._thread.Start();
        }

        public void RunPostLogic() => this._postFunc?.Invoke();
    }

    internal class AsyncTask<T> : IAsyncTask
    {
        private readonly Func<T>    _func;
        private readonly Action<T>? _postFunc;
        private          bool       _done;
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
            // The result is stored before the done flag is set, so post logic that runs once the
            // task is done sees the computed value.
            this._thread = new Thread(() =>
            {
                this._result = this._func();
                this._done   = true;
            });

            this._thread.Start();
        }

        /// <summary>
        /// A result of default(T) is passed when the task had no result to store.
        /// </summary>
        public void RunPostLogic() => this._postFunc?.Invoke(this._result);
    }
}
