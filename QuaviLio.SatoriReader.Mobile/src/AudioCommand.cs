/*
 * Holds a named audio action plus string parameters whose keys are stored in lowercase, trimmed
 * form, so lookups ignore case and surrounding whitespace. AudioCommandActions and
 * AudioCommandParameters supply the action names and parameter keys that callers pass in.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace QuaviLio.SatoriReader.Mobile
{
    public class AudioCommand
    {
        /// <summary>
        /// Keys are always stored in canonical form, because the constructor and GetParameter both
        /// pass names through GetCannonicalParameterName.
        /// </summary>
        private Dictionary<string, string> parameters { get; set; }

        public AudioCommand(string action)
        {
            this.Action = action;
            this.parameters = new Dictionary<string, string>();
        }

        public AudioCommand(string action, Dictionary<string, string> parameters)
        {
            this.Action = action;
            this.parameters = new Dictionary<string, string>();

            // When two incoming keys canonicalize to the same name, such as "Rate" and " rate ",
            // only the first one enumerated is kept. Later ones are skipped instead of making Add
            // throw.
            foreach (var key in parameters.Keys)
            {
                var value = parameters[key];

                var cannonicalKey = this.GetCannonicalParameterName(key);
                if (!this.parameters.ContainsKey(cannonicalKey))
                {
                    this.parameters.Add(cannonicalKey, value);
                }
            }
        }

        public string Action { get; set; }

        /// <summary>
        /// Returns defaultValue when the canonical name is absent. For example,
        /// GetParameter("TrackIndex", "0") finds a value stored under "trackindex".
        /// </summary>
        public string GetParameter(string name, string defaultValue)
        {
            var cannonicalKey = this.GetCannonicalParameterName(name);

            return this.parameters.ContainsKey(cannonicalKey) ? this.parameters[cannonicalKey] : defaultValue;
        }

        private string GetCannonicalParameterName(string name)
        {
            // A null name maps to the empty string, so a lookup with a null name falls back to the
            // default instead of passing null to the dictionary.
            return name == null ? "" : name.ToLowerInvariant().Trim();
        }
    }

    public class AudioCommandActions
    {
        public const string PREPARE = "prepare";
        public const string PLAY = "play";
        public const string PAUSE = "pause";
        public const string PLAY_CLIP = "play-clip";
        public const string SEEK = "seek";
        public const string SKIP = "skip";
        public const string SET_PLAYBACK_RATE = "set-playback-rate";
    }

    public class AudioCommandParameters
    {
        /// <summary>
        /// Because GetParameter canonicalizes names, mixed-case keys like this one match entries
        /// stored as "tracksjson".
        /// </summary>
        public static readonly string TRACKS_JSON = "tracksJson";
        public static readonly string PLAYBACK_MODE = "mode";
        public static readonly string START_PLAYBACK_IMMEDIATELY = "startPlaybackImmediately";
        public static readonly string URL = "url";
        public static readonly string TRACK_INDEX = "trackIndex";
        public static readonly string RATE = "rate";
        public static readonly string START_POSITION = "startPosition";
        public static readonly string END_POSITION = "endPosition";
        public static readonly string POSITION = "position";
        public static readonly string SKIP_DIRECTION = "direction";
    }
}
