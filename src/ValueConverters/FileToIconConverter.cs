/*
 * Gets the Windows shell's small icon for a file name's type through SHGetFileInfo, working from
 * the given attributes rather than reading the file. It returns the icon as a frozen WPF bitmap at
 * the square size asked for and then releases the native handle.
 */
namespace Infusion.SyneLin.ValueConverters
{
    using System;
    using System.Runtime.InteropServices;
    using System.Windows;
    using System.Windows.Interop;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;

    /// <summary>The shell's icon of a file, by the file's extension (the file need not exist).</summary>
    public class FileToIconConverter
    {
        private const uint FileAttributeNormal = 0x80;
        private const uint ShgfiIcon = 0x100;
        private const uint ShgfiSmallIcon = 0x1;
        private const uint ShgfiUseFileAttributes = 0x10;

        /// <summary>The small shell icon, at the size asked; null when the shell has none.</summary>
        public ImageSource GetImage(string fileName, int size)
        {
            var info = new ShFileInfo();
            uint flags = ShgfiIcon | ShgfiUseFileAttributes | ShgfiSmallIcon;
            // A zero return means the call failed, and a zero hIcon means no icon came back;
            // either way there is no handle to destroy.
            if (SHGetFileInfo(fileName, FileAttributeNormal, ref info, (uint)Marshal.SizeOf(info), flags) == IntPtr.Zero || info.hIcon == IntPtr.Zero)
            {
                return null;
            }

            try
            {
                BitmapSource icon = Imaging.CreateBitmapSourceFromHIcon(info.hIcon, Int32Rect.Empty, BitmapSizeOptions.FromWidthAndHeight(size, size));
                // A frozen bitmap is read-only and can be used from threads other than the one
                // that created it.
                icon.Freeze();
                return icon;
            }
            finally
            {
                // This runs even when the conversion throws, so the shell's icon handle is
                // released on every path past the check.
                DestroyIcon(info.hIcon);
            }
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct ShFileInfo
        {
            public IntPtr hIcon;
            public int iIcon;
            public uint dwAttributes;
            /// <summary>
            /// The native struct holds its strings inline, so each needs a fixed length for
            /// Marshal.SizeOf and the field layout to match.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
            public string szDisplayName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
            public string szTypeName;
        }

        [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr SHGetFileInfo(string path, uint fileAttributes, ref ShFileInfo info, uint infoSize, uint flags);

        [DllImport("user32.dll")]
        private static extern bool DestroyIcon(IntPtr icon);
    }
}
