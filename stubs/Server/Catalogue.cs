// Stand-in for the app's web API server: its sample catalogue (data/catalogue.json and the article
// content in data/content), with generated placeholder images and audio and their checksums.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using QuaviLio.Meltetec.Common;
using QuaviLio.Meltetec.Common.Payments;

namespace QuaviLio.SatoriReader.StandInServer
{
    public class Catalogue
    {
        #region Constants

        public static readonly string SERIES_IMAGE_PATH = "/images/series/";
        public static readonly string SET_IMAGE_PATH = "/images/sets/";
        private static readonly int AUDIO_SAMPLES_PER_SECOND = 8000;
        /// <summary>Audio that runs on after the last sentence starts.</summary>
        private static readonly double AUDIO_TAIL_SECONDS = 3;

        #endregion

        #region Loaded data

        public List<Contributor> Contributors { get; set; }
        public List<ArticleSeries> ArticleSeries { get; set; }
        public List<PaymentProviderPlan> Plans { get; set; }
        public List<Promotion> Promotions { get; set; }

        #endregion

        [JsonIgnore]
        public string DataDirectory { get; private set; }
        [JsonIgnore]
        public Dictionary<string, ArticleInstance> InstancesByCode { get; private set; }
        /// <summary>Article content (Article JSON) by instance code.</summary>
        [JsonIgnore]
        public Dictionary<string, string> ContentByCode { get; private set; }
        [JsonIgnore]
        public Dictionary<string, byte[]> AudioByFilename { get; private set; }
        [JsonIgnore]
        public Dictionary<string, byte[]> ImagesByName { get; private set; }

        private readonly ConcurrentDictionary<string, Tuple<string, string>> hierarchyJsonByBaseUrl = new ConcurrentDictionary<string, Tuple<string, string>>();

        public static Catalogue Load(string dataDirectory)
        {
            var catalogue = JsonConvert.DeserializeObject<Catalogue>(File.ReadAllText(Path.Combine(dataDirectory, "catalogue.json")));
            catalogue.DataDirectory = dataDirectory;
            catalogue.InstancesByCode = new Dictionary<string, ArticleInstance>();
            catalogue.ContentByCode = new Dictionary<string, string>();
            catalogue.AudioByFilename = new Dictionary<string, byte[]>();
            catalogue.ImagesByName = new Dictionary<string, byte[]>();

            foreach (var series in catalogue.ArticleSeries)
            {
                series.ArticleSetCodes = series.ArticleSets.Select(s => s.Code).ToList();
                series.ImageChecksum1x1 = catalogue.AddImage(series.ImageName1x1, 300, 300, series.Title);
                series.ImageChecksum2x1 = catalogue.AddImage(series.ImageName2x1, 600, 300, series.Title);
                series.ImageChecksum4x1 = catalogue.AddImage(series.ImageName4x1, 1200, 300, series.Title);
                series.ImageChecksum6x1 = catalogue.AddImage(series.ImageName6x1, 1800, 300, series.Title);
                foreach (var set in series.ArticleSets)
                {
                    set.Series = series;
                    set.SeriesCode = series.Code;
                    set.InstanceCodes = set.Instances.Select(i => i.Code).ToList();
                    set.ImageChecksum = catalogue.AddImage(set.ImageName, 600, 400, set.Title);
                    foreach (var instance in set.Instances)
                    {
                        instance.ArticleSet = set;
                        instance.ArticleSetCode = set.Code;
                        var content = File.ReadAllText(Path.Combine(dataDirectory, "content", instance.Code + ".json"));
                        var article = content.ToArticle();
                        instance.ContentChecksum = article.ToChecksum();
                        var audio = CreateSilentWave(article.GetAllSentences().Max(s => s.AudioPosition) + AUDIO_TAIL_SECONDS);
                        instance.AudioFileChecksum = audio.ToChecksum();
                        catalogue.ContentByCode[instance.Code] = content;
                        catalogue.AudioByFilename[instance.AudioFilename] = audio;
                        catalogue.InstancesByCode[instance.Code] = instance;
                    }
                }
            }
            foreach (var promotion in catalogue.Promotions)
            {
                foreach (var resource in promotion.WebResources)
                {
                    catalogue.AddImage(Path.GetFileName(resource), 1200, 300, promotion.Code);
                }
            }
            return catalogue;
        }

        /// <summary>
        /// The public hierarchy JSON with image url prefixes on this server, and its ETag.
        /// </summary>
        public Tuple<string, string> GetHierarchyJsonAndETag(string baseUrl)
        {
            return this.hierarchyJsonByBaseUrl.GetOrAdd(baseUrl, url =>
            {
                var hierarchy = ArticleHierarchy.Build(this.ArticleSeries, ArticleHierarchy.ResourceVisibility.Public, url + SERIES_IMAGE_PATH, url + SET_IMAGE_PATH);
                // The public copies leave out the sets' instance codes, which the app reads to keep
                // a bookmarked episode's picture.
                foreach (var set in hierarchy.ArticleSeries.SelectMany(s => s.ArticleSets))
                {
                    set.InstanceCodes = set.Instances.Select(i => i.Code).ToList();
                }
                hierarchy.Contributors = this.Contributors;
                var json = JsonConvert.SerializeObject(hierarchy, SerializationUtilities.GetGlobalJsonSettings(false));
                var etag = "\"" + Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(json))).ToLowerInvariant() + "\"";
                return Tuple.Create(json, etag);
            });
        }

        /// <summary>Generates a placeholder picture (SVG) under the name; returns its checksum.</summary>
        private string AddImage(string name, int width, int height, string caption)
        {
            var colour = Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(name)), 0, 3);
            var svg = $"<svg xmlns=\"http://www.w3.org/2000/svg\" width=\"{width}\" height=\"{height}\" viewBox=\"0 0 {width} {height}\">"
                + $"<rect width=\"100%\" height=\"100%\" fill=\"#{colour}\"/>"
                + $"<text x=\"50%\" y=\"50%\" text-anchor=\"middle\" dominant-baseline=\"middle\" font-size=\"{height / 8}\" fill=\"#ffffff\">{System.Net.WebUtility.HtmlEncode(caption)}</text></svg>";
            var bytes = Encoding.UTF8.GetBytes(svg);
            this.ImagesByName[name] = bytes;
            return bytes.ToChecksum();
        }

        /// <summary>Placeholder audio: a silent 8 kHz, 8-bit mono WAV file of the given length.</summary>
        private static byte[] CreateSilentWave(double seconds)
        {
            var sampleCount = (int)(seconds * AUDIO_SAMPLES_PER_SECOND);
            using (var stream = new MemoryStream())
            using (var writer = new BinaryWriter(stream))
            {
                writer.Write(Encoding.ASCII.GetBytes("RIFF"));
                writer.Write(36 + sampleCount);
                writer.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
                writer.Write(16);
                writer.Write((short)1);
                writer.Write((short)1);
                writer.Write(AUDIO_SAMPLES_PER_SECOND);
                writer.Write(AUDIO_SAMPLES_PER_SECOND);
                writer.Write((short)1);
                writer.Write((short)8);
                writer.Write(Encoding.ASCII.GetBytes("data"));
                writer.Write(sampleCount);
                writer.Write(Enumerable.Repeat((byte)128, sampleCount).ToArray());
                writer.Flush();
                return stream.ToArray();
            }
        }
    }
}
