/*
 * Holds one configuration value tagged with its kind; the value starts empty until Arguments fills
 * it from project defaults or from the config file.
 */
namespace DalraBex.Extensions.VisualStudio.Packager
{
    /// <summary>
    /// Configuration arguments
    /// </summary>
    public class Argument
    {
        public enum ArgumentType { EXTENSION_NAME = 1, PRODUCT_CODE, SOURCE_FOLDER, DESTINATION_FOLDER }
        public ArgumentType Type { get; }
        public string Value { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="type">Argument Type</param>
        public Argument(ArgumentType type)
        {
            Type = type;
            Value = "";
        }
    }
}
