/*
 * Scene-scoped counterpart of the project coroutine manager. Coroutines are started and stopped
 * with a publisher object, and the manager is also a dispose element in its container.
 */
using System.Collections;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Architecture.Logic;
using UnityEngine;

namespace ElleLia.Core.Management.Logic
{
    /// <summary>
    /// Represents scene wide manager for handling coroutines.
    /// </summary>
    public interface ICoroutinesSceneManager : ILogicManager<ISceneContainer>, IDisposeElement
    {
        Coroutine StartCoroutine(IEnumerator p_enumerator, object p_publisher);
        void StopCoroutine(Coroutine p_coroutine, object p_publisher);
        void StopAllCoroutines(object p_publisher);
        void StopAllCoroutines();
    }
}
