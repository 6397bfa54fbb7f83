/*
 * Adds game-specific fields to ServerBase, mapped from the listing JSON by the keys shown,
 * including an array of mods. Each setter routes through the inherited Set helper.
 */
using System;
using Newtonsoft.Json;

namespace Client.Entity
{
    public class DayZServer : ServerBase
    {
        private bool _battlEye;

        private bool _firstPersonOnly;

        private string _shard;

        private int _timeAcceleration;

        private string _time;

        private DayZServerMod[] _mods;

        [JsonProperty("battlEye")]
        public bool BattlEye
        {
            get => _battlEye;
            set
            {
                Set(ref _battlEye, value);
            }
        }

        [JsonProperty("firstPersonOnly")]
        public bool FirstPersonOnly
        {
            get => _firstPersonOnly;
            set
            {
                Set(ref _firstPersonOnly, value);
            }
        }

        [JsonProperty("shard")]
        public string Shard
        {
            get => _shard;
            set
            {
                Set(ref _shard, value);
            }
        }
     
        [JsonProperty("timeAcceleration")]
        public int TimeAcceleration
        {
            get => _timeAcceleration;
            set
            {
                Set(ref _timeAcceleration, value);
            }
        }

        /// <summary>
        /// Time is kept as raw text. DateTime.TryParse reads a time-only string such as "14:30" as
        /// today's date at 14:30, using the current culture.
        /// </summary>
        [JsonProperty("time")]
        public string Time
        {
            get => _time;
            set
            {
                Set(ref _time, value);
            }
        }

        /// <summary>
        /// Time read as a time of day, for the day/night column; null when it does not parse.
        /// </summary>
        [JsonIgnore]
        public DateTime? TimeOfDay => DateTime.TryParse(Time, out var time) ? time : (DateTime?) null;

        /// <summary>
        /// Mods is null when the JSON lacks "mods", because the field has no default array.
        /// </summary>
        [JsonProperty("mods")]
        public DayZServerMod[] Mods
        {
            get => _mods;
            set
            {
                Set(ref _mods, value);
            }
        }
    }
}
