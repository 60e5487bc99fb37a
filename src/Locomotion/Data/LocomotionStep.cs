namespace ElleLia.Core.Locomotion.Data
{
    /// <summary>
    /// Steps of character's locomotion.
    /// </summary>
    public enum LocomotionStep
    {
        /// <summary>
        /// Values rise with speed, so steps can be compared by value. Keep this order.
        /// </summary>
        Idle = 0,
        Walk = 1,
        Run = 2,
        Sprint = 3,
    }
}
