// Stand-in for the COM Windows Script Host (WshShell of IWshRuntimeLibrary), which does not exist
// on this machine. Only what DataBaseFactory calls is here: CreateShortcut reads an existing
// Windows shell link (.lnk) file and gives its target path, as the real one does for a link that
// is read and not saved. Compiled into RennoMex.Data beside the IWshShortcut interface it returns.
namespace IWshRuntimeLibrary
{
    using System;
    using System.IO;
    using System.Text;

    public class WshShell
    {
        /// <summary>
        /// Reads the shell link at pathLink. A missing file gives a shortcut with an empty target.
        /// </summary>
        public object CreateShortcut(string pathLink)
        {
            WshShortcut shortcut = new WshShortcut();
            if (File.Exists(pathLink))
            {
                shortcut.TargetPath = ReadTargetPath(File.ReadAllBytes(pathLink));
            }
            return shortcut;
        }

        /// <summary>
        /// The target of a shell link (MS-SHLLINK): the LinkInfo's local base path followed by its
        /// common path suffix.
        /// </summary>
        private static string ReadTargetPath(byte[] link)
        {
            const int headerSize = 0x4C;
            if (link.Length < headerSize || BitConverter.ToInt32(link, 0) != headerSize)
            {
                return string.Empty;
            }
            int flags = BitConverter.ToInt32(link, 0x14);
            int pos = headerSize;
            // HasLinkTargetIDList: the ID list comes first and is skipped.
            if ((flags & 0x1) != 0)
            {
                pos += 2 + BitConverter.ToUInt16(link, pos);
            }
            // HasLinkInfo
            if ((flags & 0x2) == 0)
            {
                return string.Empty;
            }
            int linkInfoFlags = BitConverter.ToInt32(link, pos + 8);
            // VolumeIDAndLocalBasePath
            if ((linkInfoFlags & 0x1) == 0)
            {
                return string.Empty;
            }
            int localBasePathOffset = BitConverter.ToInt32(link, pos + 16);
            int commonPathSuffixOffset = BitConverter.ToInt32(link, pos + 24);
            return ReadAnsiString(link, pos + localBasePathOffset) + ReadAnsiString(link, pos + commonPathSuffixOffset);
        }

        private static string ReadAnsiString(byte[] data, int start)
        {
            int end = start;
            while (end < data.Length && data[end] != 0)
            {
                end++;
            }
            return Encoding.Default.GetString(data, start, end - start);
        }

        private class WshShortcut : IWshShortcut
        {
            public string TargetPath { get; set; }
        }
    }
}
