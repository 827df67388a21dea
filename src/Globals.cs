using System;
using System.ComponentModel.Design;
using System.Drawing;

namespace DalraBex.Extensions.VisualStudio.Packager
{
    /// <summary>
    /// Package Globals
    /// </summary>
    public static class Globals
    {
        /// <summary>
        /// Application Name
        /// </summary>
        public const string AppName = "DalraBex Extension Packager for Visual Studio";
        /// <summary>
        /// Font to use in high dpi displays
        /// </summary>
        public static Font AppFont = System.Drawing.SystemFonts.IconTitleFont;
        /// <summary>
        /// DPI Scaling factor for the display we se this application.
        /// </summary>
        public static float DPIScalingFactor;
        /// <summary>
        /// Run Command ID
        /// </summary>
        public static CommandID RunCommandID = new CommandID(new Guid("ef8ecb1e-7309-42a9-8d4d-90f4c8d93716"), 0x0100);
        /// <summary>
        /// XML File Name
        /// </summary>
        public const string XMLFileName = "otex.config";
        /// <summary>
        /// XML Root Name
        /// </summary>
        public const string XMLRootName = "DalraBexExtension";
        /// <summary>
        /// ExtensionName Property Name
        /// </summary>
        public const string ExtensionNamePropertyName = "ExtensionName";
        /// <summary>
        /// ProductCode Property Name
        /// </summary>
        public const string ProductCodePropertyName = "ProductCode";
    }
}
