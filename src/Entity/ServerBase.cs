/*
 * Holds the fields shared by every listed server and serializes them under the camel-case JSON
 * keys shown. Bindable properties route writes through the inherited Set, while LastQueried and
 * Queue are plain auto-properties. Properties marked JsonIgnore are neither read from nor written
 * to the JSON. Under default serializer settings, StaticName and Profile have no attribute and use
 * their own names as keys.
 */
using System;
using Client.ViewModel;
using Newtonsoft.Json;

namespace Client.Entity
{
    public class ServerBase : ObservableObject
    {
        private bool _sponsor;

        private bool _profile;
        
        private bool _staticName;
        
        private ServerEndpoint _endpoint;

        private string _name;

        private string _map;

        private int _players;

        private int _maxPlayer;

        private string _environment;

        private bool _password;

        private string _version;

        private bool _vac;

        private int _gamePort;

        private long _ping;

        private bool _isFavourite;

        private DateTime _lastJoined;

        /// <summary>
        /// LastQueried starts at DateTime.MinValue, so a server that has never been queried
        /// compares as older than any real timestamp.
        /// </summary>
        [JsonIgnore]
        public DateTime LastQueried { get; set; } = DateTime.MinValue;

        public bool StaticName
        {
            get => _staticName;
            set
            {
                Set(ref _staticName, value);
            }
        }
        
        public bool Profile
        {
            get => _profile;
            set
            {
                Set(ref _profile, value);
            }
        }
        
        /// <summary>
        /// Queue defaults to 0 and is not serialized; PlayerCountConverter appends a queue value
        /// only when it is above zero.
        /// </summary>
        [JsonIgnore]
        public int Queue{get;set;}

        [JsonProperty("sponsor")]
        public bool Sponsor
        {
            get => _sponsor;
            set
            {
                Set(ref _sponsor, value);
            }
        }

        [JsonProperty("endpoint")]
        public ServerEndpoint Endpoint
        {
            get => _endpoint;
            set
            {
                Set(ref _endpoint, value);
            }
        }

        [JsonProperty("name")]
        public string Name
        {
            get => _name;
            set
            {
                Set(ref _name, value);
            }
        }

        [JsonProperty("map")]
        public string Map
        {
            get => _map;
            set
            {
                Set(ref _map, value);
            }
        }

        [JsonProperty("players")]
        public int Players
        {
            get => _players;
            set
            {
                Set(ref _players, value);
            }
        }

        /// <summary>
        /// The property name is singular, but the JSON key is maxPlayers.
        /// </summary>
        [JsonProperty("maxPlayers")]
        public int MaxPlayer
        {
            get => _maxPlayer;
            set
            {
                Set(ref _maxPlayer, value);
            }
        }

        [JsonProperty("environment")]
        public string Environment
        {
            get => _environment;
            set
            {
                Set(ref _environment, value);
            }
        }

        [JsonProperty("password")]
        public bool Password
        {
            get => _password;
            set
            {
                Set(ref _password, value);
            }
        }

        [JsonProperty("version")]
        public string Version
        {
            get => _version;
            set
            {
                Set(ref _version, value);
            }
        }

        [JsonProperty("vac")]
        public bool Vac
        {
            get => _vac;
            set
            {
                Set(ref _vac, value);
            }
        }

        /// <summary>
        /// GamePort is read from its own key, separately from the port inside Endpoint.
        /// </summary>
        [JsonProperty("gamePort")]
        public int GamePort
        {
            get => _gamePort;
            set
            {
                Set(ref _gamePort, value);
            }
        }

        /// <summary>
        /// Ping is not serialized, so a server list read back from the cached JSON keeps the
        /// default 0 until it is set again.
        /// </summary>
        [JsonIgnore]
        public long Ping
        {
            get => _ping;
            set
            {
                Set(ref _ping, value);
            }
        }

        [JsonIgnore]
        public bool IsFavourite
        {
            get => _isFavourite;
            set
            {
                Set(ref _isFavourite, value);
            }
        }

        /// <summary>
        /// LastJoined stays at default(DateTime), which is DateTime.MinValue, until set, because
        /// its field has no initializer.
        /// </summary>
        [JsonIgnore]
        public DateTime LastJoined
        {
            get => _lastJoined;
            set
            {
                Set(ref _lastJoined, value);
            }
        }
    }
}
