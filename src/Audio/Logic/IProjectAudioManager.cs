using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Architecture.Logic;

namespace ElleLia.Core.Audio.Logic
{
    /// <summary>
    /// Handles audio routing and menagement in project scope as whole.
    /// </summary>
    public interface IProjectAudioManager : ILogicManager<IProjectContainer>, IInitializeElement, IDisposeElement
    {
        /// <summary>
        /// The applied level is p_currentValue divided by p_maxValue; for example, 5 of 10 gives
        /// 0.5. Keep p_maxValue above zero.
        /// </summary>
        void SetVolume(VolumeName p_volumeName, float p_currentValue, float p_maxValue);
    }

    /// <summary>
    /// All available volume channels.
    /// </summary>
    public enum VolumeName
    {
        /// <summary>
        /// Numeric values are fixed and may be stored in settings, so do not reorder them.
        /// </summary>
        MasterVolume = 0, MusicVolume = 1, SFXVolume = 2, AmbienceVolume = 3,
    }
}
