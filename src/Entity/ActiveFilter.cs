/*
 * Server list filters as bit flags, one distinct bit each, so any combination can be joined with
 * bitwise OR and tested with HasFlag.
 */
using System;

namespace Client.Entity {
    [Flags]
    public enum ActiveFilter {
        Favourite = 0b1,
        Joined = 0b10,
        Full = 0b100,
        Empty = 0b1000,
        Password = 0b10000,
        Offline = 0b100000,
        Modded = 0b1000000,
        FirstPerson = 0b10000000,
        ThirdPerson = 0b100000000,
        NotFull = 0b1000000000,
    }
}
