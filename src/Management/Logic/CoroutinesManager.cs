/*
 * Two layers of coroutine bookkeeping, keyed by a publisher object. CoroutinesProjectManager runs
 * coroutines on its own GameObject and records each one under its publisher, so a caller can stop
 * its own coroutines without touching anyone else's. CoroutinesSceneManager runs nothing itself;
 * it forwards to the project manager and keeps its own per-publisher list, which it uses to stop
 * everything it started when the scene container disposes it. Publishers are dictionary keys, so
 * their Equals and GetHashCode decide which entries match, and a null publisher makes the
 * dictionary throw.
 */
namespace ElleLia.Core.Management.Logic
{
    using System.Collections;
    using Architecture.Logic;
    using UnityEngine;
    using System.Collections.Generic;
    using ElleLia.Core.Architecture.Data;
    using System.Linq;

    public class CoroutinesProjectManager : LogicMonoManager<IProjectContainer>, ICoroutinesProjectManager
    {
        /// <summary>
        /// This class adds keys but never removes them; the only entries it drops are null list
        /// entries, inside the StopAll methods.
        /// </summary>
        private readonly Dictionary<object, List<Coroutine>> _coroutinesLookup = new Dictionary<object, List<Coroutine>>();

        public Coroutine StartCoroutine(IEnumerator p_enumerator, object p_publisher)
        {
            // The coroutine is started before it is recorded, so it has already run up to its
            // first yield when this method returns.
            Coroutine coroutine = base.StartCoroutine(p_enumerator);
            // For a known publisher the coroutine is appended to the existing list, and the loop
            // finds that key's entry through Equals.
            if (this._coroutinesLookup.ContainsKey(p_publisher))
            {
                foreach (KeyValuePair<object, List<Coroutine>> coroutines in this._coroutinesLookup)
                {
                    if (Equals(coroutines.Key, p_publisher))
                    {
                        coroutines.Value.Add(coroutine);
                    }
                }
            }
            else
            {
                this._coroutinesLookup.Add(p_publisher, new List<Coroutine>() { coroutine });
            }

            return coroutine;
        }

        public void StopCoroutine(Coroutine p_coroutine, object p_publisher)
        {
            // gameObject == null uses Unity's overloaded comparison, so it is also true once the
            // manager's GameObject has been destroyed, and stopping is then skipped.
            if (this.gameObject == null || p_coroutine == null)
            {
                return;
            }

            if (this._coroutinesLookup.ContainsKey(p_publisher))
            {
                foreach (KeyValuePair<object, List<Coroutine>> coroutines in this._coroutinesLookup)
                {
                    if (Equals(coroutines.Key, p_publisher))
                    {
                        // Only a coroutine recorded under this publisher is stopped; one started
                        // for a different publisher is ignored even if it is passed here.
                        Coroutine coroutineToStop = coroutines.Value.FirstOrDefault(x => x == p_coroutine);
                        if (coroutineToStop != null)
                        {
                            base.StopCoroutine(coroutineToStop);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Stops every recorded coroutine of one publisher and prunes null entries from its list on
        /// the way; the list itself stays in the lookup.
        /// </summary>
        public void StopAllCoroutines(object p_publisher)
        {
            if (this.gameObject == null)
            {
                return;
            }

            if (this._coroutinesLookup.ContainsKey(p_publisher))
            {
                foreach (KeyValuePair<object, List<Coroutine>> coroutines in this._coroutinesLookup)
                {
                    if (!Equals(coroutines.Key, p_publisher))
                    {
                        continue;
                    }

                    if (coroutines.Value == null)
                    {
                        return;
                    }

                    for (int i = 0; i < coroutines.Value.Count; i++)
                    {
                        if (coroutines.Value[i] != null)
                        {
                            base.StopCoroutine(coroutines.Value[i]);
                        }
                        else
                        {
                            // RemoveAt shifts the list, so i steps back to visit the element
                            // that moved into the removed null's place.
                            coroutines.Value.RemoveAt(i--);
                        }
                    }
                }
            }
        }

        public void StopAllCoroutines()
        {
            if (this.gameObject is null)
            {
                return;
            }

            foreach (KeyValuePair<object, List<Coroutine>> coroutines in this._coroutinesLookup)
            {
                for (int i = 0; i < coroutines.Value.Count; i++)
                {
                    if (coroutines.Value[i] != null)
                    {
                        base.StopCoroutine(coroutines.Value[i]);
                    }
                    else
                    {
                        coroutines.Value.RemoveAt(i--);
                    }
                }
            }
        }
    }

    public class CoroutinesSceneManager : LogicManager<ISceneContainer>, ICoroutinesSceneManager
    {
        public CoroutinesSceneManager(ISceneContainer p_container) : base(p_container)
        {
            // The project manager is resolved while this manager is being constructed, so the
            // project container must already hold ICoroutinesProjectManager.
            this._coroutinesProjectManager = this.Container.Project.GetElement<ICoroutinesProjectManager>();
        }

        private ICoroutinesProjectManager _coroutinesProjectManager;
        private readonly Dictionary<object, List<Coroutine>> _sceneCoroutines = new Dictionary<object, List<Coroutine>>();

        public void DisposeElement()
        {
            // Disposing together with the scene container stops only the coroutines started
            // through this manager.
            this.StopAllCoroutines();
        }

        public Coroutine StartCoroutine(IEnumerator p_enumerator, object p_publisher)
        {
            Coroutine coroutine = this._coroutinesProjectManager.StartCoroutine(p_enumerator, p_publisher);

            if (this._sceneCoroutines.ContainsKey(p_publisher))
            {
                this._sceneCoroutines[p_publisher].Add(coroutine);
                return coroutine;
            }

            this._sceneCoroutines.Add(p_publisher, new List<Coroutine>() { coroutine });
            
            return coroutine;
        }

        public void StopCoroutine(Coroutine p_coroutine, object p_publisher)
        {
            if (p_coroutine == null || this._sceneCoroutines.ContainsKey(p_publisher) == false)
            {
                return;   
            }

            this._coroutinesProjectManager.StopCoroutine(p_coroutine, p_publisher);
            this._sceneCoroutines[p_publisher].Remove(p_coroutine);
        }

        public void StopAllCoroutines(object p_publisher)
        {
            if (this._sceneCoroutines.ContainsKey(p_publisher) == false)
            {
                return;
            }

            // The project manager stops every coroutine it holds for this publisher, including
            // ones started on it directly and not through this scene manager.
            this._coroutinesProjectManager.StopAllCoroutines(p_publisher);
            this._sceneCoroutines.Remove(p_publisher);
        }

        public void StopAllCoroutines()
        {
            foreach (object key in this._sceneCoroutines.Keys)
            {
                foreach (Coroutine coroutine in this._sceneCoroutines[key])
                {
                    // Each coroutine is stopped individually under its own publisher; the
                    // null-conditional skips the call when the project manager reference is null.
                    this._coroutinesProjectManager?.StopCoroutine(coroutine, key);
                }
            }

            this._sceneCoroutines.Clear();
        }
    }
}
