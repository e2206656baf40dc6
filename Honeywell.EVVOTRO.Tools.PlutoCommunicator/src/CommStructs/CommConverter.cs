/*
 * Converts ImpExFile and gConfigFile structs to and from byte arrays through a temporary unmanaged
 * buffer. Each method sizes the buffer with Marshal.SizeOf, copies through it, then frees it. The
 * byte layout is whatever the structs' marshalling definitions produce.
 */
using System.Runtime.InteropServices;

namespace Honeywell.EVVOTRO.Tools.PlutoCommunicator.CommStructs
{
    public class CommConverter
    {
        public byte[] ConvertImpexFileToByteArray(ImpExFile configStruct)
        {
            var structSize = Marshal.SizeOf(configStruct);
            var arrBytes = new byte[structSize];
            var ptr = Marshal.AllocHGlobal(structSize);
            // fDeleteOld is false because the buffer was just allocated and holds no earlier
            // structure.
            Marshal.StructureToPtr(configStruct, ptr, false);
            Marshal.Copy(ptr, arrBytes, 0, structSize);
            Marshal.FreeHGlobal(ptr);
            return arrBytes;
        }

        /// <summary>
        /// The input must hold at least Marshal.SizeOf(ImpExFile) bytes; a shorter array makes
        /// Marshal.Copy throw, and any bytes past that size are ignored.
        /// </summary>
        public ImpExFile ConvertByteArrayToImpexFile(byte[] arrBytes)
        {
            // This instance only supplies the size and runtime type for unmarshalling, and is then
            // replaced by the unmarshalled copy.
            var configStruct = new ImpExFile(1);
            var structSize = Marshal.SizeOf(configStruct);
            var ptr = Marshal.AllocHGlobal(structSize);
            Marshal.Copy(arrBytes, 0, ptr, structSize);

            configStruct = (ImpExFile)Marshal.PtrToStructure(ptr, configStruct.GetType());

            Marshal.FreeHGlobal(ptr);
            return configStruct;
        }

        public byte[] ConvertConfigFileToByteArray(gConfigFile configStruct)
        {
            var structSize = Marshal.SizeOf(configStruct);
            var arrBytes = new byte[structSize];
            var ptr = Marshal.AllocHGlobal(structSize);
            Marshal.StructureToPtr(configStruct, ptr, false);
            Marshal.Copy(ptr, arrBytes, 0, structSize);
            Marshal.FreeHGlobal(ptr);
            return arrBytes;
        }

        /// <summary>
        /// The same size rule applies as for ImpExFile: shorter input throws, and extra bytes are
        /// ignored.
        /// </summary>
        public gConfigFile ConvertBytesToConfigStruct(byte[] bytes)
        {
            var configStruct = new gConfigFile();
            var structSize = Marshal.SizeOf(configStruct);
            var ptr = Marshal.AllocHGlobal(structSize);
            Marshal.Copy(bytes, 0, ptr, structSize);

            configStruct = (gConfigFile)Marshal.PtrToStructure(ptr, configStruct.GetType());

            Marshal.FreeHGlobal(ptr);
            return configStruct;
        }
    }
}
