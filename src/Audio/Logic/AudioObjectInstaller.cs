/*
 * An installer whose Install creates an AudioObjectManager for this installer's object container.
 */
using ElleLia.Core.Architecture.Logic;

namespace ElleLia.Core.Audio.Logic
{
    public class AudioObjectInstaller : ObjectContainerInstaller
    {
        public override void Install()
        {
            new AudioObjectManager(Container);
        }
    }
}
