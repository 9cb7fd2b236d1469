/*
 * Exposes the i8093W native library to managed code as static methods of pac8093W. Each public
 * method passes its slot, channel and value arguments unchanged to a matching P/Invoke declaration
 * in the nested NativeMethods class, and returns the native result code. Read-style methods take
 * ref parameters, which marshal as pointers, so the native function writes its answer straight
 * into the caller's variable. LibDate is the only method that allocates a buffer and
 * post-processes it, turning the returned ASCII bytes into a string. The class holds no fields, so
 * nothing is cached or shared between calls.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

namespace pac8093WNet
{
    /// <summary>
    /// Every member is static, so callers supply slot and channel on each call and no handle or
    /// session object is kept between calls.
    /// </summary>
    public class pac8093W
    {
        /// <summary>
        /// The DLL is found and loaded on the first call to any of these entry points, not when the
        /// app starts. A missing DLL surfaces as DllNotFoundException at that call, and a missing
        /// export as EntryPointNotFoundException. The file name ties these bindings to an x64 UWP
        /// build.
        /// </summary>
        static private class NativeMethods
        {
            [DllImport("pac_i8093W_UWP_x64.dll")]
            public static extern short pac_i8093W_GetFirmwareVersion(int Slot);

            [DllImport("pac_i8093W_UWP_x64.dll")]
            public static extern short pac_i8093W_GetLibVersion();

            /// <summary>
            /// A byte[] is blittable and is pinned for the call, so bytes the native side writes
            /// land in the caller's array. No length is passed, so the array must hold everything
            /// the function writes.
            /// </summary>
            [DllImport("pac_i8093W_UWP_x64.dll")]
            public static extern void pac_i8093W_GetLibDate(byte[] libDate);

            [DllImport("pac_i8093W_UWP_x64.dll")]
            public static extern short pac_i8093W_Init(int Slot);

            [DllImport("pac_i8093W_UWP_x64.dll")]
            public static extern short pac_i8093W_SetMode(int Slot, int Channel, int Mode);

            /// <summary>
            /// ref int passes the address of the caller's variable; the value read from the device
            /// appears there once the call returns.
            /// </summary>
            [DllImport("pac_i8093W_UWP_x64.dll")]
            public static extern short pac_i8093W_GetMode(int Slot, int Channel, ref int Mode);

            [DllImport("pac_i8093W_UWP_x64.dll")]
            public static extern short pac_i8093W_GetLineStatus(int Slot, int Channel, ref int A_Status, ref int B_Status, ref int C_Status);

            [DllImport("pac_i8093W_UWP_x64.dll")]
            public static extern short pac_i8093W_GetIndex(int Slot, int Channel, ref int C_Index);

            [DllImport("pac_i8093W_UWP_x64.dll")]
            public static extern short pac_i8093W_SetXOR(int Slot, int Channel, int XOR);

            [DllImport("pac_i8093W_UWP_x64.dll")]
            public static extern short pac_i8093W_GetXOR(int Slot, int Channel, ref int XOR);

            [DllImport("pac_i8093W_UWP_x64.dll")]
            public static extern short pac_i8093W_Read32BitEncoder(int Slot, int Channel, ref int EncoderValue);

            [DllImport("pac_i8093W_UWP_x64.dll")]
            public static extern short pac_i8093W_ResetEncoder(int Slot, int Channel);

            [DllImport("pac_i8093W_UWP_x64.dll")]
            public static extern short pac_i8093W_SetPresetValue(int Slot, int Channel, int preset);

            [DllImport("pac_i8093W_UWP_x64.dll")]
            public static extern short pac_i8093W_GetPresetValue(int slot, int channel, ref int presetValue);

            [DllImport("pac_i8093W_UWP_x64.dll")]
            public static extern short pac_i8093W_ReadFreq(int Slot, int Channel, ref float freq);

            /// <summary>
            /// The native outputs come back in the order latched, then status; the public wrapper
            /// gives them different names.
            /// </summary>
            [DllImport("pac_i8093W_UWP_x64.dll")]
            public static extern short pac_i8093W_GetIndexLatchStatus(int slot, int ch, ref int latched, ref int status);

            [DllImport("pac_i8093W_UWP_x64.dll")]
            public static extern short pac_i8093W_SetIndexLatchStatus(int Slot, int Channel, int status);

            [DllImport("pac_i8093W_UWP_x64.dll")]
            public static extern short pac_i8093W_ClearLatchedIndex(int Slot, int Channel);


            /// <summary>
            /// From this entry point on, the native functions return int instead of short, and the
            /// public wrappers keep that width. Callers comparing results must handle both types.
            /// </summary>
            [DllImport("pac_i8093W_UWP_x64.dll")]
            public static extern int pac_i8093W_SetLowPassFilter(int slot, int ch, int filter);

            [DllImport("pac_i8093W_UWP_x64.dll")]
            public static extern int pac_i8093W_GetLowPassFilter(int slot, int ch, ref int filter);

            [DllImport("pac_i8093W_UWP_x64.dll")]
            public static extern int pac_i8093W_ReadIndexLatchedPosition(int slot, int ch, ref int Data32);


            /// <summary>
            /// Byte parameters limit mode, edge and step values to 0–255 at the managed boundary;
            /// larger values cannot be passed without an explicit narrowing cast by the caller.
            /// </summary>
            [DllImport("pac_i8093W_UWP_x64.dll")]
            public static extern int pac_i8093W_SetExTrigMode(int slot, int ch, Byte Mode);

            [DllImport("pac_i8093W_UWP_x64.dll")]
            public static extern int pac_i8093W_GetExTrigMode(int slot, int ch, ref Byte Mode);

            /// <summary>
            /// Takes a slot but no channel, so the edge setting applies to the whole module rather
            /// than to one channel.
            /// </summary>
            [DllImport("pac_i8093W_UWP_x64.dll")]
            public static extern int pac_i8093W_SetExSignal(int slot, Byte Edge);

            [DllImport("pac_i8093W_UWP_x64.dll")]
            public static extern int pac_i8093W_GetExSignal(int slot, ref Byte Edge);

            [DllImport("pac_i8093W_UWP_x64.dll")]
            public static extern int pac_i8093W_ReadExTrigLatchedPosition(int slot, int ch, ref int Data32);

            /// <summary>
            /// Trigger positions and distances are unsigned 32-bit here, while the latched and next
            /// positions read back below are signed int.
            /// </summary>
            [DllImport("pac_i8093W_UWP_x64.dll")]
            public static extern int pac_i8093W_SetFirstTrigPosition(int slot, int ch, UInt32 Position);

            [DllImport("pac_i8093W_UWP_x64.dll")]
            public static extern int pac_i8093W_GetFirstTrigPosition(int slot, int ch, ref UInt32 Position);


            [DllImport("pac_i8093W_UWP_x64.dll")]
            public static extern int pac_i8093W_SetTrigDistance(int slot, int ch, int dir, UInt32 Distance);

            [DllImport("pac_i8093W_UWP_x64.dll")]
            public static extern int pac_i8093W_GetTrigDistance(int slot, int ch, ref int dir, ref UInt32 Distance);


            [DllImport("pac_i8093W_UWP_x64.dll")]
            public static extern int pac_i8093W_SetPreTriggerSteps(int slot, int ch, Byte Steps);

            [DllImport("pac_i8093W_UWP_x64.dll")]
            public static extern int pac_i8093W_ReadNextPosition(int slot, int ch, ref int Data32);

            [DllImport("pac_i8093W_UWP_x64.dll")]
            public static extern int pac_i8093W_ClearNextPosition(int slot, int ch);


            [DllImport("pac_i8093W_UWP_x64.dll")]
            public static extern int pac_i8093W_GetPreTriggerSteps(int slot, int ch, ref Byte Steps);

            [DllImport("pac_i8093W_UWP_x64.dll")]
            public static extern int pac_i8093W_ConfigTriggerOut(int slot, int ch, Byte enStatus);

            [DllImport("pac_i8093W_UWP_x64.dll")]
            public static extern int pac_i8093W_GetTriggerOutConfig(int slot, int ch, ref Byte enStatus);
        }
        public static short LibVersion()
        {
            return (NativeMethods.pac_i8093W_GetLibVersion());
        }

        public static short FirmwareVersion(int slot)
        {
            return (NativeMethods.pac_i8093W_GetFirmwareVersion(slot));
        }

        public static string LibDate()
        {
            // Bytes the native call leaves unwritten stay zero and come back as NUL characters,
            // because the result is not trimmed.
            byte[] b = new byte[32];
            NativeMethods.pac_i8093W_GetLibDate(b);
            // Bytes above 0x7F are not valid ASCII and decode as '?' rather than failing.
            return AscArr2Str(b);
        }
        /// <summary>
        /// Returns the native code unchanged. This layer never checks results or throws on them, so
        /// each caller must inspect the returned value itself.
        /// </summary>
        public static short Init(int slot)
        {
            return (NativeMethods.pac_i8093W_Init(slot));
        }

        /// <summary>
        /// Maps to the native SetMode; ReadChannelMode below is its read-back counterpart through
        /// GetMode.
        /// </summary>
        public static short SetChannelMode(int Slot, int Channel, int Mode)
        {
            return (NativeMethods.pac_i8093W_SetMode(Slot, Channel, Mode));
        }
        public static short ReadChannelMode(int Slot, int Channel, ref int Mode)
        {
            return (NativeMethods.pac_i8093W_GetMode(Slot, Channel, ref Mode));
        }

        /// <summary>
        /// The public name ReadXor maps to the native GetXOR; the register value is written into
        /// XorReg.
        /// </summary>
        public static short ReadXor(int Slot, int Channel, ref int XorReg)
        {
            return (NativeMethods.pac_i8093W_GetXOR(Slot, Channel, ref XorReg));
        }
        public static short SetXor(int Slot, int Channel, int XorReg)
        {
            return (NativeMethods.pac_i8093W_SetXOR(Slot, Channel, XorReg));
        }

        /// <summary>
        /// SetPreset and GetPreset map to the native SetPresetValue and GetPresetValue; the preset
        /// is a signed 32-bit int in both directions.
        /// </summary>
        public static short SetPreset(int Slot, int Channel, int Preset)
        {
            return (NativeMethods.pac_i8093W_SetPresetValue(Slot, Channel, Preset));
        }
        public static short GetPreset(int Slot, int Channel, ref int Preset)
        {
            return (NativeMethods.pac_i8093W_GetPresetValue(Slot, Channel, ref Preset));
        }

        /// <summary>
        /// Maps to the native Read32BitEncoder; the count is read as a signed 32-bit int, so values
        /// at or above 2^31 appear negative.
        /// </summary>
        public static short ReadEncoder(int Slot, int Channel, ref int EncoderVal)
        {
            return (NativeMethods.pac_i8093W_Read32BitEncoder(Slot, Channel, ref EncoderVal));
        }

        /// <summary>
        /// float marshals as a 4-byte single-precision value written into FreqVal.
        /// </summary>
        public static short ReadFreq(int Slot, int Channel, ref float FreqVal)
        {
            return (NativeMethods.pac_i8093W_ReadFreq(Slot, Channel, ref FreqVal));
        }

        /// <summary>
        /// Takes no value argument; the channel's count is changed entirely on the native side.
        /// </summary>
        public static short ResetEncoder(int Slot, int Channel)
        {
            return (NativeMethods.pac_i8093W_ResetEncoder(Slot, Channel));
        }


        /// <summary>
        /// Fills one ref int per line, A, B and C, in a single native call.
        /// </summary>
        public static short ReadLineStatus(int Slot, int Channel, ref int A_Status, ref int B_Status, ref int C_Status)
        {
            return (NativeMethods.pac_i8093W_GetLineStatus(Slot, Channel, ref A_Status, ref B_Status, ref C_Status));

        }
        /// <summary>
        /// C_Status keeps whatever value it held on entry if the driver does not write to it.
        /// </summary>
        public static short ReadIndex(int Slot, int Channel, ref int C_Status)
        {
            return (NativeMethods.pac_i8093W_GetIndex(Slot, Channel, ref C_Status));
        }

        /// <summary>
        /// latchedStatus receives the native latched output and ifEnableLatch receives the native
        /// status output, in that order.
        /// </summary>
        public static short GetIndexLatchStatus(int Slot, int Channel, ref int latchedStatus, ref int ifEnableLatch)
        {
            return (NativeMethods.pac_i8093W_GetIndexLatchStatus(Slot, Channel, ref latchedStatus, ref ifEnableLatch));
        }

        /// <summary>
        /// The caller's ifEnableLatch is passed as the native status argument.
        /// </summary>
        public static short SetIndexLatchStatus(int Slot, int Channel, int ifEnableLatch)
        {
            return (NativeMethods.pac_i8093W_SetIndexLatchStatus(Slot, Channel, ifEnableLatch));
        }

        public static short ClearLatchedIndex(int Slot, int Channel)
        {
            return (NativeMethods.pac_i8093W_ClearLatchedIndex(Slot, Channel));
        }

        /// <summary>
        /// Returns the native int result unchanged, unlike the short-returning methods above.
        /// </summary>
        public static int SetLowPassFilter(int slot, int ch, int filter)
        {
            return (NativeMethods.pac_i8093W_SetLowPassFilter(slot, ch, filter));
        }
        public static int GetLowPassFilter(int slot, int ch, ref int filter)
        {
            return (NativeMethods.pac_i8093W_GetLowPassFilter(slot, ch, ref filter));
        }

        /// <summary>
        /// The latched position is read as a signed 32-bit int into Data32.
        /// </summary>
        public static int ReadIndexLatchedPosition(int slot, int ch, ref int Data32)
        {
            return (NativeMethods.pac_i8093W_ReadIndexLatchedPosition(slot, ch, ref Data32));
        }

        public static int ReadExTrigLatchedPosition(int slot, int ch, ref int Data32)
        {
            return (NativeMethods.pac_i8093W_ReadExTrigLatchedPosition(slot, ch, ref Data32));
        }

        /// <summary>
        /// Mode is a single byte per channel; GetExTrigMode reads the same byte back.
        /// </summary>
        public static int SetExTrigMode(int slot, int ch, Byte Mode)
        {
            return (NativeMethods.pac_i8093W_SetExTrigMode(slot, ch, Mode));
        }
        public static int GetExTrigMode(int slot, int ch, ref Byte Mode)
        {
            return (NativeMethods.pac_i8093W_GetExTrigMode(slot, ch, ref Mode));
        }

        /// <summary>
        /// Only the slot is passed, so the edge setting is not per channel; GetExSignal reads it
        /// back.
        /// </summary>
        public static int SetExSignal(int slot, Byte Edge)
        {
            return (NativeMethods.pac_i8093W_SetExSignal(slot, Edge));
        }
        public static int GetExSignal(int slot,ref Byte Edge)
        {
            return (NativeMethods.pac_i8093W_GetExSignal(slot,ref Edge));
        }


        /// <summary>
        /// Position is unsigned, so it cannot hold a negative count, whereas the encoder readings
        /// are signed.
        /// </summary>
        public static int SetFirstTrigPosition(int slot, int ch, UInt32 Position)
        {
            return (NativeMethods.pac_i8093W_SetFirstTrigPosition(slot, ch, Position));
        }
        public static int GetFirstTrigPosition(int slot, int ch, ref UInt32 Position)
        {
            return (NativeMethods.pac_i8093W_GetFirstTrigPosition(slot, ch,ref Position));
        }

        /// <summary>
        /// Direction travels as a plain int next to the unsigned distance; GetTrigDistance returns
        /// both through ref parameters.
        /// </summary>
        public static int SetTrigDistance(int slot, int ch, int dir, UInt32 Distance)
        {
            return (NativeMethods.pac_i8093W_SetTrigDistance(slot, ch, dir,Distance));
        }
        public static int GetTrigDistance(int slot, int ch, ref int dir, ref UInt32 Distance)
        {
            return (NativeMethods.pac_i8093W_GetTrigDistance(slot, ch, ref dir, ref Distance));
        }


        /// <summary>
        /// Reads the next position as a signed 32-bit int into Data32; ClearNextPosition takes no
        /// value and only forwards slot and channel.
        /// </summary>
        public static int ReadNextPosition(int slot, int ch, ref int Data32)
        {
            return (NativeMethods.pac_i8093W_ReadNextPosition(slot, ch, ref Data32));
        }

        public static int ClearNextPosition(int slot, int ch)
        {
            return (NativeMethods.pac_i8093W_ClearNextPosition(slot, ch));
        }


        /// <summary>
        /// Steps is a byte, so at most 255 pre-trigger steps can be requested through this wrapper.
        /// </summary>
        public static int SetPreTriggerSteps(int slot,int ch, Byte Steps)
        {
            return (NativeMethods.pac_i8093W_SetPreTriggerSteps(slot, ch,Steps));
        }

        public static int GetPreTriggerSteps(int slot, int ch, ref Byte Steps)
        {
            return (NativeMethods.pac_i8093W_GetPreTriggerSteps(slot,ch, ref Steps));
        }

        /// <summary>
        /// enStatus is one byte per channel; GetTriggerOutConfig reads it back the same way.
        /// </summary>
        public static int ConfigTriggerOut(int slot, int ch, Byte enStatus)
        {
            return (NativeMethods.pac_i8093W_ConfigTriggerOut(slot, ch, enStatus));
        }

        public static int GetTriggerOutConfig(int slot, int ch, ref Byte enStatus)
        {
            return (NativeMethods.pac_i8093W_GetTriggerOutConfig(slot, ch, ref enStatus));
        }


        /// <summary>
        /// Converts each ASCII byte to a two-byte UTF-16 unit and decodes the whole converted
        /// buffer, so a 32-byte input gives 32 characters.
        /// </summary>
        static string AscArr2Str(Byte[] b)
        {
            // Encoding.Convert returns a new array twice the length of b, and a null b makes it
            // throw ArgumentNullException.
            return Encoding.Unicode.GetString(Encoding.Convert(Encoding.ASCII, Encoding.Unicode, b));

        }

        /// <summary>
        /// Reads buffer as UTF-16 little-endian text, two bytes per character, so a 32-byte buffer
        /// gives 16 characters. Unlike AscArr2Str, it expects bytes that are already wide text. An
        /// empty buffer gives an empty string, and a null one throws when Length is read.
        /// </summary>
        public static String Arr2Str(Byte[] buffer)
        {
            return new UnicodeEncoding().GetString(buffer, 0, buffer.Length);
        }

    }


}
