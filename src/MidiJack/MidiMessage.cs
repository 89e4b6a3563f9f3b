using UnityEngine;

namespace MidiJack
{
/// MIDI message struct
public struct MidiMessage
{
    // uint, higher 24 bits: 0 (unused)
    public uint source;

    // 0xF0...0xFF: reserved for system messages
    // 0x80...0xEF: normal channel messages
    public byte status;

    // Data byte (note number, control number, ...)
    public byte data1;

    // Data byte (velocity, control value, ...)
    public byte data2;

    // Constructor
    public MidiMessage(ulong data)
    {
        // The packed value holds the source in bits 0 to 31, then status, data1 and data2, one
        // byte each.
        source = (uint)(data & 0xffffffff);
        status = (byte)((data >> 32) & 0xff);
        data1 = (byte)((data >> 40) & 0xff);
        data2 = (byte)((data >> 48) & 0xff);
    }

    // Converts to a string.
    public override string ToString()
    {
        return string.Format
          ("s({0:X2}) d({1:X2},{2:X2}) from {3:X8}",
           status, data1, data2, source);
    }
}

} 
