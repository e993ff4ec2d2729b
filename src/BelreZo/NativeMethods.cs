// The Win32 structures and constants that Container and MyBinder use. System.Windows.Forms
// declares the same ones internally; MyBinder copies these public ones into those by field name.
using System;
using System.Runtime.InteropServices;

namespace BelreZo
{
    /// <summary>
    /// Keep the field names and their order as they are: the names are what the copy into the
    /// System.Windows.Forms types matches on, and the sequential order must match the native
    /// layout.
    /// </summary>
    public static class NativeMethods
    {
        public const int S_OK = 0;
        /// <summary>
        /// -7 is the standard OLE verb number that asks an object to show its properties.
        /// </summary>
        public const int OLEIVERB_PROPERTIES = -7;
        /// <summary>
        /// These are bit flags; ORed together the four give 0x20181, which is 131457 in decimal.
        /// </summary>
        public const int OLEMISC_RECOMPOSEONRESIZE = 0x1;
        public const int OLEMISC_INSIDEOUT = 0x80;
        public const int OLEMISC_ACTIVATEWHENVISIBLE = 0x100;
        public const int OLEMISC_SETCLIENTSITEFIRST = 0x20000;

        /// <summary>
        /// The structures are declared as classes so they marshal by reference and a caller can
        /// pass null, as Program does for the rectangle of DoVerb.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public class COMRECT
        {
            public int left;
            public int top;
            public int right;
            public int bottom;

            public COMRECT()
            {
            }

            public COMRECT(int left, int top, int right, int bottom)
            {
                this.left = left;
                this.top = top;
                this.right = right;
                this.bottom = bottom;
            }
        }

        [StructLayout(LayoutKind.Sequential)]
        public sealed class tagSIZEL
        {
            public int cx;
            public int cy;
        }

        [StructLayout(LayoutKind.Sequential)]
        public sealed class tagCONTROLINFO
        {
            /// <summary>
            /// cb starts as the structure's own marshaled size, which size-prefixed Win32
            /// structures carry.
            /// </summary>
            public int cb = Marshal.SizeOf(typeof(tagCONTROLINFO));
            public IntPtr hAccel;
            public short cAccel;
            public int dwFlags;
        }

        [StructLayout(LayoutKind.Sequential)]
        public sealed class tagLOGPALETTE
        {
            public short palVersion;
            public short palNumEntries;
        }

        [StructLayout(LayoutKind.Sequential)]
        public sealed class tagDVTARGETDEVICE
        {
            public int tdSize;
            public short tdDriverNameOffset;
            public short tdDeviceNameOffset;
            public short tdPortNameOffset;
            public short tdExtDevmodeOffset;
        }

        /// <summary>
        /// MSG is a struct, so the interfaces pass it with ref.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct MSG
        {
            public IntPtr hwnd;
            public int message;
            public IntPtr wParam;
            public IntPtr lParam;
            public int time;
            /// <summary>
            /// The point is flattened into pt_x and pt_y, which keeps the native POINT layout.
            /// </summary>
            public int pt_x;
            public int pt_y;
        }
    }
}
