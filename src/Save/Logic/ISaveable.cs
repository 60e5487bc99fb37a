namespace ElleLia.Core.Save.Logic
{
    /// <summary>
    /// State kept in a register of its own, made from the register definition whose GUID is
    /// SaveRegisterID.
    /// </summary>
    public interface ISaveable
    {
        /// <summary>
        /// GUID of the register definition in the save elements database.
        /// </summary>
        string SaveRegisterID { get; }

        void Save(ISaveRegisterController p_register);
        void Load(ILoadRegisterController p_register);
    }
}
