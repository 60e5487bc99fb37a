/*
 * Condition that watches one exhaustible statistic and compares its value with an integer
 * threshold. Activate finds the statistic through the container's statistics manager and
 * subscribes to its updates, and each update reruns the comparison, raises OnProcess and, when the
 * comparison holds, raises OnMet. Deactivate unsubscribes and resets the result, while Save and
 * Load keep the settings and the result in five numbered register slots.
 */
using System;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Effects.Data;
using ElleLia.Core.Save.Logic;
using ElleLia.Core.Statistics.Data;
using UnityEngine;

namespace ElleLia.Core.Statistics.Logic
{
    public class ExStatCondition : ICondition
    {
        [SerializeField]
        private Type _type;
        [SerializeField]
        private bool _keyCondition;
        [SerializeField]
        private InspectorExhaustibleStatisticReference _statisticReference;
        [SerializeField]
        private IntSO _threshold;
        
        private bool _isMet;
        private IExhaustibleStatistic _exStatistic;
        
        /// <summary>
        /// Applied as value-operator-threshold, e.g. LessThan holds for 3 against a threshold of 5.
        /// </summary>
        private enum Type
        {
            GreaterThan,
            LessThan,
            GreaterOrEqual,
            LessOrEqual,
            Equal
        }
        
        public override string ToString() => "Exhaustible Stat OnDisableCondition";
        
        public event Action OnProcess;
        public event Action OnMet;
        
        public bool IsMet => _isMet;
        public bool KeyCondition => _keyCondition;
        
        /// <summary>
        /// A missing manager or a missing statistic is treated as met at once and reported through
        /// OnMet. After subscribing, _isMet is not recomputed until the statistic first reports an
        /// update.
        /// </summary>
        public void Activate(IObjectContainer p_container)
        {
            IStatisticsObjectManager manager = p_container.GetElement<IStatisticsObjectManager>(false);

            if (manager == null)
            {
                _isMet = true;
                OnMet?.Invoke();
                return;
            }
            
            // The condition is already subscribed, so returning here keeps a second Activate from
            // adding CheckStatValue twice.
            if (_exStatistic != null)
            {
                return;
            }

            _exStatistic = manager.GetExhaustibleStatistic(new UlongID(_statisticReference.ReferenceID).GetUintID(), false);

            if (_exStatistic == null)
            {
                _isMet = true;
                OnMet?.Invoke();
                return;
            }
            
            _exStatistic.OnValueUpdate += CheckStatValue;
        }

        public void Deactivate(IObjectContainer p_container)
        {
            if (_exStatistic != null)
            {
                _exStatistic.OnValueUpdate -= CheckStatValue;
                // Cleared, so the condition can be activated again.
                _exStatistic = null;
            }
            // A reused condition starts unmet, as a copy does.
            _isMet = false;
        }

        /// <summary>
        /// Copies only the settings: the threshold asset and the reference object are shared with
        /// this instance, and the copy starts unsubscribed and unmet.
        /// </summary>
        public ICondition Copy() => new ExStatCondition
        {
            _type = _type,
            _keyCondition = _keyCondition,
            _threshold = _threshold,
            _statisticReference = _statisticReference
        };
        
        /// <summary>
        /// Compares a float value with an int threshold, e.g. 49.6 against 50 under GreaterOrEqual
        /// is not met; Equal uses Mathf.Approximately to absorb float rounding. OnMet fires on
        /// every update while the comparison holds, not only on the first.
        /// </summary>
        private void CheckStatValue()
        {
            float value = _exStatistic.GetValue();

            switch (_type)
            {
                case Type.GreaterThan:
                    _isMet = value > _threshold.Int;
                    break;
                case Type.LessThan:
                    _isMet = value < _threshold.Int;
                    break;
                case Type.GreaterOrEqual:
                    _isMet = value >= _threshold.Int;
                    break;
                case Type.LessOrEqual:
                    _isMet = value <= _threshold.Int;
                    break;
                case Type.Equal:
                    _isMet = Mathf.Approximately(value, _threshold.Int);
                    break;
            }
            
            OnProcess?.Invoke();
            if (_isMet)
                OnMet?.Invoke();
        }

        /// <summary>
        /// The slot numbers and value types here must match those read back in Load.
        /// </summary>
        public void Save(ISaveRegisterController p_register)
        {
            p_register.SetValue(0, _type);
            p_register.SetValue<bool>(1, _keyCondition);
            p_register.SetValue(2, new UlongID(_statisticReference.ReferenceID).GetUintID());
            p_register.SetValue(3, _threshold.Int);
            p_register.SetValue<bool>(4, _isMet);
        }

        public void Load(ILoadRegisterController p_register)
        {
            _type = p_register.GetValue<Type>(0);
            _keyCondition = p_register.GetValue<bool>(1);
            // The statistic ID is kept in the high half, as the inspector reference holds it.
            _statisticReference = new InspectorExhaustibleStatisticReference(
                new ReferenceID(new UlongID(p_register.GetValue<UintID>(2).Value, 0)));
            // Creates a fresh threshold asset holding the saved number, since the register does
            // not store the original asset.
            _threshold = ScriptableObject.CreateInstance<IntSO>();
            _threshold.Int = p_register.GetValue<int>(3);
            _isMet = p_register.GetValue<bool>(4);
        }
    }
}
