using System;

namespace RennoMex.Startup
{
    /// <summary>
    /// Version of the program, taken from the assembly version of the exe: major.minor is the
    /// program version, the fourth number the revision of the source.
    /// </summary>
    public static class SvnClass
    {
        private static Version AssemblyVersion
        {
            get { return typeof(SvnClass).Assembly.GetName().Version; }
        }

        /// <summary>
        /// Program version as major + minor / 100, e.g. 1.05
        /// </summary>
        public static double ProgramVersion
        {
            get { return AssemblyVersion.Major + AssemblyVersion.Minor / 100.0; }
        }

        /// <summary>
        /// Revision of the source the program was built from
        /// </summary>
        public static int SvnRevision
        {
            get { return AssemblyVersion.Revision; }
        }

        /// <summary>
        /// Version as text, e.g. 1.05.0123
        /// </summary>
        public static string FullVersion
        {
            get
            {
                return AssemblyVersion.Major.ToString() + "." +
                    AssemblyVersion.Minor.ToString("00") + "." +
                    AssemblyVersion.Revision.ToString("0000");
            }
        }
    }
}
