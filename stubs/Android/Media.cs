// Stand-in for the Android platform: the Android.Media player the app calls. It plays no sound: it
// reads the audio file's length, keeps the player state and a position clock, and calls its
// listeners on the UI thread as a player does (prepared, seek complete, completion, error).
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;

namespace Android.Media
{
    public enum MediaError
    {
        Unknown = 1
    }

    public enum MediaPlayerSeekMode
    {
        ClosestSync = 2
    }

    public class PlaybackParams : Java.Lang.Object
    {
        public float Speed { get; private set; } = 1f;

        public PlaybackParams SetSpeed(float speed)
        {
            this.Speed = speed;
            return this;
        }
    }

    public class MediaPlayer : Java.Lang.Object
    {
        #region Listener Interfaces

        public interface IOnPreparedListener
        {
            void OnPrepared(MediaPlayer mp);
        }

        public interface IOnErrorListener
        {
            bool OnError(MediaPlayer mp, MediaError what, int extra);
        }

        public interface IOnSeekCompleteListener
        {
            void OnSeekComplete(MediaPlayer mp);
        }

        public interface IOnCompletionListener
        {
            void OnCompletion(MediaPlayer mp);
        }

        #endregion

        #region Fields

        // Error extras as a player reports them.
        private const int MEDIA_ERROR_IO = -1004;
        private const int MEDIA_ERROR_UNSUPPORTED = -1010;
        private const int INVALID_OPERATION = -38;

        private readonly object gate = new object();
        private readonly Stopwatch clock = new Stopwatch();
        private State state = State.Idle;
        private string dataSource;
        private int duration = -1;
        private long basePosition;
        private float speed = 1f;
        private int generation;
        private int clockRun;
        private Timer completionTimer;

        private IOnPreparedListener onPrepared;
        private IOnErrorListener onError;
        private IOnSeekCompleteListener onSeekComplete;
        private IOnCompletionListener onCompletion;

        private enum State { Idle, Initialized, Preparing, Prepared, Started, Paused, Stopped, PlaybackCompleted, Error, End }

        #endregion

        #region Public Properties

        public bool IsPlaying
        {
            get
            {
                lock (this.gate)
                {
                    return this.state == State.Started;
                }
            }
        }

        public int CurrentPosition
        {
            get
            {
                lock (this.gate)
                {
                    return (int)this.Position();
                }
            }
        }

        /// <summary>
        /// The length in milliseconds, -1 until prepared.
        /// </summary>
        public int Duration
        {
            get
            {
                lock (this.gate)
                {
                    return this.duration;
                }
            }
        }

        /// <summary>
        /// The speed; a new speed while playing moves the clock on at that rate from now.
        /// </summary>
        public PlaybackParams PlaybackParams
        {
            get
            {
                lock (this.gate)
                {
                    return new PlaybackParams().SetSpeed(this.speed);
                }
            }
            set
            {
                lock (this.gate)
                {
                    this.basePosition = this.Position();
                    this.speed = value.Speed;
                    if (this.state == State.Started)
                    {
                        this.RunClock();
                    }
                }
            }
        }

        #endregion

        #region Public Methods

        public void SetOnPreparedListener(IOnPreparedListener listener) => this.onPrepared = listener;
        public void SetOnErrorListener(IOnErrorListener listener) => this.onError = listener;
        public void SetOnSeekCompleteListener(IOnSeekCompleteListener listener) => this.onSeekComplete = listener;
        public void SetOnCompletionListener(IOnCompletionListener listener) => this.onCompletion = listener;

        // No CPU sleeps here, so there is no wake lock to hold.
        public void SetWakeMode(Context context, WakeLockFlags mode)
        {
        }

        public void SetDataSource(string path)
        {
            lock (this.gate)
            {
                if (this.state != State.Idle)
                {
                    throw new InvalidOperationException("SetDataSource called in state " + this.state);
                }
                this.dataSource = path;
                this.state = State.Initialized;
            }
        }

        /// <summary>
        /// Reads the file's length off the UI thread, then calls the prepared listener (or the
        /// error listener when the file can't be read as audio) on the UI thread.
        /// </summary>
        public void PrepareAsync()
        {
            int token;
            string path;
            lock (this.gate)
            {
                if (this.state != State.Initialized && this.state != State.Stopped)
                {
                    this.Fail(INVALID_OPERATION);
                    return;
                }
                this.state = State.Preparing;
                token = this.generation;
                path = this.dataSource;
            }

            Looper.MainLooper.BeginBackgroundWork();
            Task.Run(() =>
            {
                try
                {
                    int length;
                    using (var file = TagLib.File.Create(path))
                    {
                        length = (int)file.Properties.Duration.TotalMilliseconds;
                    }
                    lock (this.gate)
                    {
                        if (token == this.generation && this.state == State.Preparing)
                        {
                            this.duration = length;
                            this.basePosition = 0;
                            this.state = State.Prepared;
                            this.Dispatch(token, () => this.onPrepared?.OnPrepared(this));
                        }
                    }
                }
                catch (Exception ex)
                {
                    lock (this.gate)
                    {
                        if (token == this.generation)
                        {
                            this.Fail(ex is IOException || ex is UnauthorizedAccessException ? MEDIA_ERROR_IO : MEDIA_ERROR_UNSUPPORTED);
                        }
                    }
                }
                finally
                {
                    Looper.MainLooper.EndBackgroundWork();
                }
            });
        }

        public void Start()
        {
            lock (this.gate)
            {
                switch (this.state)
                {
                    case State.Started:
                        return;
                    case State.PlaybackCompleted:
                        this.basePosition = 0;
                        break;
                    case State.Prepared:
                    case State.Paused:
                        break;
                    default:
                        this.Fail(INVALID_OPERATION);
                        return;
                }
                this.state = State.Started;
                this.RunClock();
            }
        }

        public void Pause()
        {
            lock (this.gate)
            {
                if (this.state == State.Started)
                {
                    this.StopClock();
                    this.state = State.Paused;
                }
                else if (this.state != State.Paused)
                {
                    this.Fail(INVALID_OPERATION);
                }
            }
        }

        public void Stop()
        {
            lock (this.gate)
            {
                switch (this.state)
                {
                    case State.Prepared:
                    case State.Started:
                    case State.Paused:
                    case State.Stopped:
                    case State.PlaybackCompleted:
                        this.StopClock();
                        this.state = State.Stopped;
                        break;
                    default:
                        this.Fail(INVALID_OPERATION);
                        break;
                }
            }
        }

        public void SeekTo(int msec)
        {
            this.SeekTo(msec, MediaPlayerSeekMode.ClosestSync);
        }

        /// <summary>
        /// Moves the clock to the position, then calls the seek complete listener on the UI thread.
        /// </summary>
        public void SeekTo(long msec, MediaPlayerSeekMode mode)
        {
            lock (this.gate)
            {
                switch (this.state)
                {
                    case State.Prepared:
                    case State.Started:
                    case State.Paused:
                    case State.PlaybackCompleted:
                        this.basePosition = System.Math.Clamp(msec, 0, this.duration);
                        if (this.state == State.Started)
                        {
                            this.RunClock();
                        }
                        this.Dispatch(this.generation, () => this.onSeekComplete?.OnSeekComplete(this));
                        break;
                    default:
                        this.Fail(INVALID_OPERATION);
                        break;
                }
            }
        }

        public void Reset()
        {
            lock (this.gate)
            {
                this.StopClock();
                this.generation++;
                this.state = State.Idle;
                this.dataSource = null;
                this.duration = -1;
                this.basePosition = 0;
            }
        }

        public void Release()
        {
            lock (this.gate)
            {
                this.StopClock();
                this.generation++;
                this.state = State.End;
                this.onPrepared = null;
                this.onError = null;
                this.onSeekComplete = null;
                this.onCompletion = null;
            }
        }

        #endregion

        #region Private Methods

        // Called under the lock.
        private long Position()
        {
            var position = this.basePosition + (long)(this.clock.ElapsedMilliseconds * this.speed);
            return this.duration < 0 ? position : System.Math.Min(position, this.duration);
        }

        // Called under the lock: the clock runs from basePosition and the end of the audio is due
        // when the rest of it has played at the current speed.
        private void RunClock()
        {
            this.completionTimer?.Dispose();
            this.clock.Restart();
            var token = ++this.clockRun;
            var remaining = (long)((this.duration - this.basePosition) / this.speed);
            this.completionTimer = new Timer(_ => this.Complete(token), null, System.Math.Max(remaining, 0), Timeout.Infinite);
        }

        // Called under the lock.
        private void StopClock()
        {
            this.basePosition = this.Position();
            this.clock.Reset();
            this.clockRun++;
            this.completionTimer?.Dispose();
            this.completionTimer = null;
        }

        // Runs when the end of the audio is due, unless the clock was stopped or moved since.
        private void Complete(int run)
        {
            lock (this.gate)
            {
                if (run != this.clockRun || this.state != State.Started)
                {
                    return;
                }
                this.StopClock();
                this.basePosition = this.duration;
                this.state = State.PlaybackCompleted;
                this.Dispatch(this.generation, () => this.onCompletion?.OnCompletion(this));
            }
        }

        // Called under the lock: the player goes to the error state and the error listener is told;
        // an error it does not handle ends playback, so the completion listener is called.
        private void Fail(int extra)
        {
            this.StopClock();
            this.state = State.Error;
            this.Dispatch(this.generation, () =>
            {
                var handled = this.onError != null && this.onError.OnError(this, MediaError.Unknown, extra);
                if (!handled)
                {
                    this.onCompletion?.OnCompletion(this);
                }
            });
        }

        // Listener calls run on the UI thread and are dropped if the player was reset or released since.
        private void Dispatch(int token, Action call)
        {
            Looper.MainLooper.Post(() =>
            {
                if (token == this.generation)
                {
                    call();
                }
            });
        }

        #endregion
    }
}
