/*
 * Reports the executing assembly's version as text: BuildVersion keeps three parts and
 * PhysBuildVersion all four, e.g. 1.7.6 versus 1.7.6.119.
 */
using System.Reflection;

namespace CPDev
{
    public static class ApplicationVersion
    {
        /// <summary>Product version: major.minor.revision.</summary>
        public static string BuildVersion
        {
            get { return Assembly.GetExecutingAssembly().GetName().Version.ToString(3); }
        }

        /// <summary>Compilation number: the full assembly version.</summary>
        public static string PhysBuildVersion
        {
            get { return Assembly.GetExecutingAssembly().GetName().Version.ToString(); }
        }
    }
}
