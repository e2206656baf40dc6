using ICSharpCode.SharpZipLib.Zip;
using Honeywell.EVVOTRO.Tools.PlutoCommunicator.CommStructs;


namespace Honeywell.EVVOTRO.Tools.PlutoCommunicator.CommStructs
{
    /// <summary>
    /// Interface to define the structure parsing functionality.
    /// This will be implemented in the structures to parse the byte array into 
    /// structures.
    /// </summary>
    interface IStructParser
    {
        /// <summary>
        /// The parser reads from data starting at i and moves i past the bytes it used, so that
        /// consecutive structures can be parsed from one buffer.
        /// </summary>
        void Parse(byte[] data, ref int i);
    }
    /// <summary>
    /// Interface to define the functionality for serializing structures
    /// into byte arrays.
    /// </summary>
    interface IStructSerializer
    {
        /// <summary>
        /// Method for converting structures into byte arrays
        /// </summary>
        /// <returns>Converted byte array</returns>
        byte[] Serialize();
    }
}
