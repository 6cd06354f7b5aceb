using System.Threading.Tasks;
using QuaviLio.SatoriReader.Mobile.Engine;

namespace QuaviLio.SatoriReader.Mobile
{
    /// <summary>
    /// The app's one engine, page renderer and platform environment, made once per process by
    /// the first activity or service that starts.
    /// </summary>
    public class SatoriReaderApplication
    {
        #region Properties

        public static SatoriReaderApplication Current { get; private set; }

        public SatoriReaderEngine Engine { get; private set; }
        public ContentManager Content { get; private set; }
        public IEnvironment Environment { get; private set; }

        #endregion

        #region Constructors

        private SatoriReaderApplication() { }

        #endregion

        #region Public Methods

        /// <summary>
        /// Builds the engine, points the html helpers at its folders and creates the content
        /// manager; Current is set once all of them exist.
        /// </summary>
        public static async Task<SatoriReaderApplication> CreateAsync(ISimpleFileManager fileManager, IEnvironment environment, ISubscriptionManager subscriptionManager, ILogger logger)
        {
            var application = new SatoriReaderApplication();
            application.Environment = environment;
            application.Engine = await SatoriReaderEngine.CreateAsync(fileManager, subscriptionManager, logger);
            await HtmlRenderHelpers.InitializeAsync(application.Engine, force: true);
            application.Content = new ContentManager(application.Engine);

            Current = application;

            return application;
        }

        #endregion
    }
}
