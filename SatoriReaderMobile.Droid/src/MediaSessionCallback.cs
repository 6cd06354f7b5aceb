/*
 * Bridges Android media-session callbacks to C# delegates: each transport callback (play, pause,
 * seek and so on) calls the matching handler property, and custom commands arrive in OnCommand
 * with their arguments packed in a Bundle. The owner must assign every handler before the session
 * can call it, since invoking an unassigned delegate throws NullReferenceException.
 */
using System;
using System.Collections.Generic;

using Android.Content;
using Android.OS;

using Android.Support.V4.Media.Session;

using QuaviLio.Meltetec.Common;

using Java.Lang;

using Newtonsoft.Json;

namespace SatoriReaderMobile.Droid
{
    /// <summary>
    /// The handler properties are set by the owner; this class keeps no playback state of its own.
    /// </summary>
    public class MediaSessionCallback : MediaSessionCompat.Callback
    {
        public Action<List<AudioPlayerTrack>, AudioPlayerMode, int, bool> PrepareRequested { get; set; }

        public Action<int> LoadRequested { get; set; }

        public Action PlayRequested { get; set; }

        public Action PauseRequested { get; set; }

        public Action StopRequested { get; set; }

        public Action<int> SeekRequested { get; set; }

        public Action SkipBackRequested { get; set; }

        public Action SkipForwardRequested { get; set; }

        public Action PreviousTrackRequested { get; set; }

        public Action NextTrackRequested { get; set; }

        public Action<int, int> PlayClipRequested { get; set; }

        /// <summary>
        /// Nothing in this class invokes this handler.
        /// </summary>
        public Func<Intent, bool> MediaButtonEventReceived { get; set; }
        public Action<float> SetSpeedRequested { get; set; }

        public override void OnPlay()
        {
            PlayRequested();
        }

        public override void OnPause()
        {
            PauseRequested();
        }

        public override void OnStop()
        {
            StopRequested();
        }

        public override void OnSkipToPrevious()
        {
            PreviousTrackRequested();
        }

        public override void OnSkipToNext()
        {
            NextTrackRequested();
        }

        public override void OnRewind()
        {
            SkipBackRequested();
        }

        public override void OnFastForward()
        {
            SkipForwardRequested();
        }

        public override void OnSeekTo(long position)
        {
            // The long position is narrowed to int before it is handed on.
            SeekRequested((int)position);
        }

        public override void OnCommand(string command, Bundle extras, ResultReceiver cb)
        {
            // Upper-casing makes matching case-insensitive, so "prepare" and "PREPARE" both select
            // the first branch.
            switch (command.ToUpperInvariant())
            {
                case "PREPARE":
                    string tracksJson = extras.GetString("TRACKS_JSON");
                    JsonSerializerSettings settings = SerializationUtilities.GetGlobalJsonSettings(false);
                    List<AudioPlayerTrack> tracks = null;
                    // When TRACKS_JSON is missing or empty, tracks stays null and PrepareRequested
                    // receives null rather than an empty list.
                    if (!string.IsNullOrEmpty(tracksJson))
                    {
                        tracks = JsonConvert.DeserializeObject<List<AudioPlayerTrack>>(tracksJson, settings);
                    }
                    string modeStr = extras.GetString("PLAYBACK_MODE");
                    // The default value is supplied as the fallback for a missing or unparsable
                    // PLAYBACK_MODE.
                    AudioPlayerMode mode = EnumUtilities.ParseOrDefault<AudioPlayerMode>(modeStr, default);
                    // Bundle.GetInt returns 0 for an absent key, so a missing index starts at the
                    // first track; GetBoolean likewise gives false.
                    int trackIndex = extras.GetInt("INITIAL_TRACK_INDEX");
                    bool playImmediately = extras.GetBoolean("START_PLAYBACK_IMMEDIATELY");

                    PrepareRequested(tracks, mode, trackIndex, playImmediately);
                    break;
                case "PLAY_CLIP":
                    // Absent keys read as 0, so a bundle without positions asks for a clip from 0
                    // to 0.
                    int startPos = extras.GetInt("START_POSITION");
                    int endPos = extras.GetInt("END_POSITION");
                    PlayClipRequested(startPos, endPos);
                    break;
                case "SET_PLAYBACK_RATE":
                    // An absent RATE reads as 0.0f and is passed to the handler as is.
                    float playbackRate = extras.GetFloat("RATE");
                    SetSpeedRequested(playbackRate);
                    break;
                case "SKIP_BACK":
                    Console.WriteLine("Old Skip Back. Delete me.");
                    break;
                case "SKIP_FORWARD":
                    Console.WriteLine("Old Skip Forward. Delete me.");
                    break;
                // Unrecognised commands are only logged; the ResultReceiver is never answered on
                // any branch.
                default:
                    Console.WriteLine("Unknown command: " + command);
                    break;
            }
        }
    }
}
