/*
 * Keeps a registry of detectables grouped by type and answers which of them lie within a range of
 * a point or a transform. Slot 0 holds a catch-all list of every registered detectable. Each other
 * list holds one registered type T and is found by the exact runtime type DetectableList<T>. Range
 * queries use a plain distance loop or a Burst-compiled parallel job, and both count a distance
 * equal to the range as inside. Queries for a type that was never registered return an empty list
 * or default.
 */
using System.Collections.Generic;
using System.Linq;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Architecture.Logic;
using ElleLia.Core.Detection.Data;
using Unity.Burst;
using Unity.Collections;
using Unity.Jobs;
using Unity.Mathematics;
using UnityEngine;

namespace ElleLia.Core.Detection.Logic
{
    public class DetectionSceneManager : LogicManager<ISceneContainer>, IDetectionSceneManager
    {
        /// <summary>
        /// Index 0 is the catch-all list, created on the first add. Typed lists follow in the order
        /// their types were first added.
        /// </summary>
        private readonly IList<IDetectableList> _detectableLists = new List<IDetectableList>();
        
        public DetectionSceneManager(ISceneContainer p_container) : base(p_container)
        {
        }

        public void AddDetectableElement<T>(IDetectable p_detectable) where T : IDetectable
        {
            if (_detectableLists.Count == 0)
            {
                // When T is IDetectable itself, the typed list found below is this same list. Its
                // duplicate check keeps the object from being added twice.
                _detectableLists.Add(new DetectableList<IDetectable>());
            }
            
            // An object is found only under the same T it was registered with; a query for a base
            // or derived type looks in a different list.
            var list = _detectableLists.FirstOrDefault(x => x.GetType() == typeof(DetectableList<T>));
            if (list != null)
            {
                list.Add(p_detectable);
            }
            else
            {
                var detectableList = new DetectableList<T>();
                detectableList.Add(p_detectable);
                _detectableLists.Add(detectableList);
            }

            // Every detectable also joins the catch-all list, whatever its typed list.
            _detectableLists[0].Add(p_detectable);
        }

        public void RemoveDetectableElement<T>(IDetectable p_detectable) where T : IDetectable
        {
            // If no list exists for T, the method returns before touching the catch-all list, so
            // removal must use the same T as the add.
            var list = _detectableLists.FirstOrDefault(p_list => p_list.GetType() == typeof(DetectableList<T>));
            if (list == null)
            {
                return;
            }

            list.Remove(p_detectable);
            _detectableLists[0].Remove(p_detectable);
        }

        public List<T> GetAllDetectablesOfTypeInRange<T>(Transform p_callerTransform, float p_range) where T : IDetectable
        {
            var list = _detectableLists.FirstOrDefault(p_list => p_list.GetType() == typeof(DetectableList<T>));
            if (list != null)
            {
                return GetObjectsInRange<T>(list, p_callerTransform, p_range);
            }
            
            return new List<T>();
        }
        
        public List<T> GetAllDetectablesOfTypeInRange<T>(Vector3 p_position, float p_range) where T : IDetectable
        {
            var list = _detectableLists.FirstOrDefault(p_list => p_list.GetType() == typeof(DetectableList<T>));
            if (list != null)
            {
                return GetObjectsInRange<T>(list, p_position, p_range);
            }
            
            return new List<T>();
        }

        public List<T> GetAllDetectablesOfType<T>() where T : IDetectable
        {
            var result = new List<T>();
            var list = _detectableLists.FirstOrDefault(p_list => p_list.GetType() == typeof(DetectableList<T>));
            if (list != null)
            {
                for (var i = 0; i < list.Count; i++)
                {
                    // Entries are copied into a new list, so the caller can change the result
                    // without changing the registry.
                    result.Add((T)list.Detectables[i]);
                }
            }

            return result;
        }

        public T GetDetectableOfType<T>(Transform p_transform) where T : IDetectable
        {
            var list = _detectableLists.FirstOrDefault(p_list => p_list.GetType() == typeof(DetectableList<T>));
            if (list == null)
            {
                return default;
            }
            
            for (var i = 0; i < list.Count; i++)
            {
                var detectable = list.Detectables[i];
                // Returns the first entry whose transform is exactly the given one, or default if
                // none matches.
                if (p_transform == detectable.DetectableTransform)
                {
                    return (T)list.Detectables[i];
                }   
            }

            return default;
        }
        
        private List<T> GetObjectsInRange<T>(IDetectableList p_list, Vector3 p_position, float p_range) where T : IDetectable
        {
            // The position overload always runs the job, whatever the list size, and has no caller
            // transform to filter out.
            return ExecuteGetObjectsInRangeJob<T>(p_list, p_position, p_range);
        }

        private List<T> GetObjectsInRange<T>(IDetectableList p_list, Transform p_callerTransform, float p_range) where T : IDetectable
        {
            // Above 64 entries the job is used, otherwise the direct loop. For example, 40 entries
            // take the loop and 100 take the job.
            var result = p_list.Count > 64
                             ? ExecuteGetObjectsInRangeJob<T>(p_list, p_callerTransform.position, p_range)
                             : ExecuteGetObjectsInRange<T>(p_list, p_callerTransform.position, p_range);

            var removeIndex = -1;
            
            // Drops the first result whose transform is the caller's, so a registered caller does
            // not find itself.
            for (var i = 0; i < result.Count; i++)
            {
                if (result[i].DetectableTransform != p_callerTransform)
                {
                    continue;
                }

                removeIndex = i;
                break;
            }

            if (removeIndex > -1)
            {
                result.RemoveAt(removeIndex);
            }

            return result;
        }

        private List<T> ExecuteGetObjectsInRange<T>(IDetectableList p_list, Vector3 p_position, float p_range) where T : IDetectable
        {
            var result = new List<T>(p_list.Count);
            for (var i = 0; i < p_list.Count; i++)
            {
                var detectable = p_list.Detectables[i];
                // Entries with a null transform are skipped.
                if (detectable.DetectableTransform == null)
                {
                    continue;
                }

                // The test is inclusive: with range 5, an entry exactly 5 away is kept, matching
                // the job's <= test.
                if (Vector3.Distance(detectable.DetectableTransform.position, p_position) > p_range)
                {
                    continue;
                }
                
                result.Add((T)detectable);
            }
            
            return result;
        }
        
        private List<T> ExecuteGetObjectsInRangeJob<T>(IDetectableList p_list, Vector3 p_position, float p_range) where T : IDetectable
        {
            var result = new List<T>(p_list.Count);
            
            // TempJob allocations must be disposed on every exit path.
            var positions = new NativeArray<float3>(p_list.Count, Allocator.TempJob);
            var inRange = new NativeArray<bool>(p_list.Count, Allocator.TempJob);
            
            for (var i = 0; i < p_list.Count; i++)
            {
                var detectable = p_list.Detectables[i];
                // An entry without a transform is left out of the result, as the direct path skips it.
                if (detectable.DetectableTransform == null)
                {
                    continue;
                }
                // Index i in both native arrays stands for index i in the list, which is how the
                // results below map back to objects.
                positions[i] = detectable.DetectableTransform.position;
                inRange[i] = false;
            }
            
            var job = new GetObjectsInRangeJob { Positions = positions, InRange = inRange, CheckPosition = p_position, Range = p_range };
            // Work is split into batches of 100 indices. Complete blocks until every batch is
            // done, so inRange can be read right after.
            var handle = job.Schedule(p_list.Count, 100);
            handle.Complete();

            for (var i = 0; i < inRange.Length; i++)
            {
                var detectable = (T)p_list.Detectables[i];
                // An entry with a null transform keeps position zero and may test in range, so it
                // is dropped here.
                if (!inRange[i] || detectable.DetectableTransform == null)
                {
                    continue;
                }
                
                result.Add(detectable);
            }
            
            positions.Dispose();
            inRange.Dispose();
            
            return result;
        }
    }

    [BurstCompile]
    public struct GetObjectsInRangeJob : IJobParallelFor
    {
        public NativeArray<float3> Positions;
        /// <summary>
        /// Only ever set to true by the job; entries out of range keep the false written before
        /// scheduling.
        /// </summary>
        public NativeArray<bool> InRange;
        public float3 CheckPosition;
        public float Range;

        public void Execute(int p_index)
        {
            // Each index reads and writes only its own slots, so indices can run in parallel
            // without shared writes.
            var position = Positions[p_index];
            
            var distance = math.distance(CheckPosition, position);
            if (distance <= Range)
            {
                InRange[p_index] = true;
            }
        }
    }
}
