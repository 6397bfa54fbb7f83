/*
 * Holds settings serialized as JSON, with each property mapped to a key and written through the
 * inherited Set. Field initializers supply defaults that stay in place when a key is missing from
 * the JSON, because deserialization only overwrites keys that are present. The two list properties
 * never return null.
 */
using System;
using System.Collections.Generic;
using Client.ViewModel;
using Newtonsoft.Json;

namespace Client.Entity
{
    /// <summary>
    /// SettingsServerJoin records one past join as the endpoint plus the time it was joined, under
    /// the joined and endpoint keys.
    /// </summary>
    public class SettingsServerJoin
    {
        [JsonProperty("joined")]
        public DateTime Joined { get; set; }

        [JsonProperty("endpoint")]
        public ServerEndpoint Endpoint { get; set; }
    }

    public class Settings : ObservableObject
    {
        /// <summary>
        /// Every new instance gets its own random GUID. When settings are loaded, a stored guid
        /// replaces it, so a fresh value survives only for a file that has none.
        /// </summary>
        private string _guid = System.Guid.NewGuid().ToString();

        private string _dayZPath;
        
        private string _additionalParameters;

        private string _additionalMods;

        private string _lastPassword;

        private bool _noSplash;

        private bool _noPause;

        private bool _window;
        
        private bool _noBenchmark;

        private bool _scriptDebug;

        private string _ingameName;
        
        private int _changeLogSeen;

        /// <summary>
        /// PreviousSymLinks starts as an empty array rather than null, so it can be enumerated
        /// without a null check unless the JSON sets it to null explicitly.
        /// </summary>
        private string[] _previousSymLinks = new string[0];

        private bool _skipBe;

        private bool _runAsAdmin;

        /// <summary>
        /// Presence starts enabled, so a file without the discordPresence key keeps it on; this key
        /// alone is camel-cased rather than all lowercase.
        /// </summary>
        private bool _discordPresence = true;

        /// <summary>
        /// QueryThreads defaults to ten threads. Nothing here checks the range, so zero or negative
        /// values from the JSON pass through unchanged.
        /// </summary>
        private int _queryThreads = 10;

        private List<ServerEndpoint> _favourites;
        
        private List<SettingsServerJoin> _latestJoined;

        private ActiveFilter _activeFilters;

        [JsonProperty("guid")]
        public string Guid
        {
            get => _guid;
            set
            {
                Set(ref _guid, value);
            }
        }

        [JsonProperty("dayzpath")]
        public string DayZPath
        {
            get => _dayZPath;
            set
            {
                Set(ref _dayZPath, value);
            }
        }

        [JsonProperty("additionalparameters")]
        public string AdditionalParameters
        { 
            get => _additionalParameters;
            set
            {
                Set(ref _additionalParameters, value);
            }
        }

        [JsonProperty("additionalmods")]
        public string AdditionalMods
        {
            get => _additionalMods;
            set
            {
                Set(ref _additionalMods, value);
            }
        }

        [JsonProperty("lastpassword")]
        public string LastPassword
        {
            get => _lastPassword;
            set
            {
                Set(ref _lastPassword, value);
            }
        }

        [JsonProperty("nosplash")]
        public bool NoSplash
        {
            get => _noSplash;
            set
            {
                Set(ref _noSplash, value);
            }
        }

        [JsonProperty("nopause")]
        public bool NoPause
        {
            get => _noPause;
            set
            {
                Set(ref _noPause, value);
            }
        }

        [JsonProperty("window")]
        public bool Window
        {
            get => _window;
            set
            {
                Set(ref _window, value);
            }
        }

        [JsonProperty("nobenchmark")]
        public bool NoBenchmark
        {
            get => _noBenchmark;
            set
            {
                Set(ref _noBenchmark, value);
            }
        }

        [JsonProperty("scriptdebug")]
        public bool ScriptDebug
        {
            get => _scriptDebug;
            set
            {
                Set(ref _scriptDebug, value);
            }
        }
        
        /// <summary>
        /// Favourites and LatestJoined are the only collections that repair themselves on read.
        /// </summary>
        [JsonProperty("favourites")]
        public List<ServerEndpoint> Favourites
        {
            // The getter creates and stores an empty list on first read, so callers can add to it
            // directly, and a missing key or JSON null still ends up as an empty list. This
            // assignment bypasses Set.
            get => _favourites ?? (_favourites = new List<ServerEndpoint>());
            set
            {
                Set(ref _favourites, value);
            }
        }

        [JsonProperty("latestjoined")]
        public List<SettingsServerJoin> LatestJoined
        {
            // LatestJoined uses the same lazy empty list as Favourites, here for the record of
            // recent joins.
            get => _latestJoined ?? (_latestJoined = new List<SettingsServerJoin>());
            set
            {
                Set(ref _latestJoined, value);
            }
        }

        [JsonProperty("activefilters")]
        public ActiveFilter ActiveFilters
        {
            // No fallback here, so this is no filter (0) when "activefilters" is missing.
            get => _activeFilters;
            set
            {
                Set(ref _activeFilters, value);
            }
        }

        [JsonProperty("ingamename")]
        public string IngameName
        {
            get => _ingameName;
            set
            {
                Set(ref _ingameName, value);
            }
        }

        [JsonProperty("changelogseen")]
        public int ChangeLogSeen
        {
            get => _changeLogSeen;
            set
            {
                Set(ref _changeLogSeen, value);
            }
        }

        [JsonProperty("previoussymlinks")]
        public string[] PreviousSymLinks
        {
            get => _previousSymLinks;
            set
            {
                Set(ref _previousSymLinks, value);
            }
        }

        [JsonProperty("skipbe")]
        public bool SkipBe
        {
            get => _skipBe;
            set
            {
                Set(ref _skipBe, value);
            }
        }

        [JsonProperty("runasadmin")]
        public bool RunAsAdmin
        {
            get => _runAsAdmin;
            set
            {
                Set(ref _runAsAdmin, value);
            }
        }

        [JsonProperty("discordPresence")]
        public bool DiscordPresence
        {
            get => _discordPresence;
            set
            {
                Set(ref _discordPresence, value);
            }
        }
        
        [JsonProperty("querythreads")]
        public int QueryThreads
        {
            get => _queryThreads;
            set
            {
                Set(ref _queryThreads, value);
            }
        }
    }
}
