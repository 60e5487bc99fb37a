/*
 * Declares a project-wide coroutine runner in which each start and stop call carries a publisher
 * object. The publisher lets StopAllCoroutines target one owner, while the parameterless overload
 * takes none.
 */
using System.Collections;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Architecture.Logic;
using UnityEngine;

namespace ElleLia.Core.Management.Logic
{
    /// <summary>
    /// Represents project wide manager for handling coroutines.
    /// </summary>
    public interface ICoroutinesProjectManager : ILogicManager<IProjectContainer>
    {
        Coroutine StartCoroutine(IEnumerator p_enumerator, object p_publisher);
        void StopCoroutine(Coroutine p_coroutine, object p_publisher);
        void StopAllCoroutines(object p_publisher);
        void StopAllCoroutines();
    }
}
