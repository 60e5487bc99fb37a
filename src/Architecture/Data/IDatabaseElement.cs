namespace ElleLia.Core.Architecture.Data
{
    /// <summary>
    ///  Represents a database element, which is a collection of data that can be accessed by name or ID.
    /// </summary>
    public interface IDatabaseElement
    {
        /// <summary>
        /// Name of the element - Exist for easier identification in editor and logs.
        /// </summary>
        string ElementName { get; }

        /// <summary>
        /// Unique ID of the element - representing database index for this element.
        /// Set automatically when db element is initialized.
        /// </summary>
        UintID ElementID { get; set; }
    }
}
