// Stand-in for the MIDI plug-in and the two MIDI controllers: play/ and the tests put the packets
// that the controllers would send into a queue, read with src/MidiJack/MidiMessage.
using System.Collections.Generic;
using UnityEngine;

namespace MidiJack
{
    public enum MidiChannel { Ch1, Ch2, Ch3, Ch4, Ch5, Ch6, Ch7, Ch8, Ch9, Ch10, Ch11, Ch12, Ch13, Ch14, Ch15, Ch16 }

    public static class MidiMaster
    {
        /// <summary>Incoming packets: source in bits 0-31, status 32-39, data1 40-47, data2 48-55.</summary>
        public static readonly Queue<ulong> packets = new Queue<ulong>();
        static readonly Dictionary<(MidiChannel, int), float> knobs = new Dictionary<(MidiChannel, int), float>();
        static readonly Dictionary<(MidiChannel, int), float> keys = new Dictionary<(MidiChannel, int), float>();
        static readonly HashSet<(MidiChannel, int)> pressed = new HashSet<(MidiChannel, int)>();
        static int readFrame = -1;

        /// <summary>On the first call of a frame, reads the packets that came since the last one.</summary>
        static void Read()
        {
            if (readFrame == PlayerLoop.frame) { return; }
            readFrame = PlayerLoop.frame;
            pressed.Clear();
            while (packets.Count > 0)
            {
                var message = new MidiMessage(packets.Dequeue());
                var slot = ((MidiChannel)(message.status & 0x0f), (int)message.data1);
                int kind = message.status >> 4;
                if (kind == 0x9 && message.data2 > 0)
                {
                    keys[slot] = message.data2 / 127f;
                    pressed.Add(slot);
                }
                else if (kind == 0x9 || kind == 0x8) { keys.Remove(slot); }
                else if (kind == 0xB) { knobs[slot] = message.data2 / 127f; }
            }
        }

        public static float GetKnob(MidiChannel channel, int knobNumber, float defaultValue)
        {
            Read();
            return knobs.TryGetValue((channel, knobNumber), out float value) ? value : defaultValue;
        }

        public static float GetKey(MidiChannel channel, int noteNumber)
        {
            Read();
            return keys.TryGetValue((channel, noteNumber), out float value) ? value : 0;
        }

        public static bool GetKeyDown(MidiChannel channel, int noteNumber)
        {
            Read();
            return pressed.Contains((channel, noteNumber));
        }
    }
}
