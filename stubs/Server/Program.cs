// Stand-in for the app's web API server: a small working replacement that runs on this machine
// (127.0.0.1 only) and also plays the three kanji-knowledge services the importers call.
// Start it with: dotnet run --project stubs/Server -- --urls http://127.0.0.1:5080
using System;
using System.IO;
using System.Linq;
using System.Net;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;

namespace QuaviLio.SatoriReader.StandInServer
{
    public class Program
    {
        #region Constants

        private static readonly int DEFAULT_PORT = 5080;

        #endregion

        public static void Main(string[] args)
        {
            CreateApp(args, Console.Out).Run();
        }

        /// <summary>
        /// Builds the server: it listens on 127.0.0.1 at the port of --urls (0 picks a free one).
        /// Settings: --StateFile (accounts, sessions and user data as JSON; default in the temp
        /// folder) and --DataDirectory (the sample catalogue; default the data folder beside it).
        /// Mail the real server would send is printed to mailOutput.
        /// </summary>
        public static WebApplication CreateApp(string[] args, TextWriter mailOutput)
        {
            var builder = WebApplication.CreateBuilder(args);
            // Request logs would bury the printed mail.
            builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
            var port = GetPort(builder.Configuration["urls"]);
            builder.WebHost.ConfigureKestrel(options => options.Listen(IPAddress.Loopback, port));

            var dataDirectory = builder.Configuration["DataDirectory"] ?? Path.Combine(AppContext.BaseDirectory, "data");
            var stateFile = builder.Configuration["StateFile"] ?? Path.Combine(Path.GetTempPath(), "satori-reader-stand-in-server", "state.json");

            var app = builder.Build();
            var state = ServerState.Load(stateFile);
            var catalogue = Catalogue.Load(dataDirectory);

            AccountEndpoints.Map(app, state, mailOutput);
            ContentEndpoints.Map(app, state, catalogue);
            StoreEndpoints.Map(app, state, catalogue);
            SyncEndpoints.Map(app, state);
            PageEndpoints.Map(app, state, catalogue, mailOutput);
            KanjiServiceEndpoints.Map(app, KanjiServiceData.Load(dataDirectory));
            return app;
        }

        /// <summary>
        /// The port of the first url given, e.g. 5080 for "http://127.0.0.1:5080"; the host part is
        /// not used, since the server only ever binds the loopback address.
        /// </summary>
        private static int GetPort(string urls)
        {
            if (string.IsNullOrWhiteSpace(urls))
            {
                return DEFAULT_PORT;
            }
            var first = urls.Split(';').First().Trim().Replace("*", "localhost").Replace("+", "localhost");
            return new Uri(first).Port;
        }
    }
}
