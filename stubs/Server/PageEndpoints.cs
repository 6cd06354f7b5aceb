// Stand-in for the app's web API server: the web pages the app opens (sign-up, help, terms and the
// other pages shown in its modal, contributors, discussions). The part the app shows sits between
// the start/end mobile-content markers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;

namespace QuaviLio.SatoriReader.StandInServer
{
    public static class PageEndpoints
    {
        #region Constants

        public static readonly int COMMENTS_PAGE_SIZE = 20;

        #endregion

        public static void Map(IEndpointRouteBuilder app, ServerState state, Catalogue catalogue, TextWriter mailOutput)
        {
            var pagesDirectory = Path.Combine(catalogue.DataDirectory, "pages");

            app.MapGet("/signup/mobile", (HttpRequest request) =>
            {
                if (request.Query["connectivityTestOnly"] == "true")
                {
                    return Results.Text("OK");
                }
                return Page("Sign up", File.ReadAllText(Path.Combine(pagesDirectory, "signup-mobile.html")));
            });
            app.MapGet("/signin/facebook", () => Page("Sign in with Facebook", "<p>Signing in with Facebook is not available. Please sign in with your e-mail address.</p>"));
            app.MapGet("/forgotpassword", () => Page("Forgot your password?",
                "<form method=\"post\"><p>Enter your e-mail address and we will send you a link that signs you in.</p>"
                + "<input type=\"email\" name=\"email\"> <button type=\"submit\">Send link</button></form>"));
            app.MapPost("/forgotpassword", (HttpRequest request) =>
            {
                lock (state.Lock)
                {
                    var account = state.FindAccountByEmailAddress(request.Form["email"]);
                    if (account != null)
                    {
                        AccountEndpoints.SendMagicSignInLink(state, account, mailOutput);
                        state.Save();
                    }
                }
                return Page("Check your e-mail", "<p>If an account uses that address, a sign-in link is on its way.</p>");
            });

            app.MapGet("/contributors/{code}", (string code) =>
            {
                var contributor = catalogue.Contributors.FirstOrDefault(c => c.Code == code);
                return contributor == null ? Results.NotFound() : Page(contributor.Name, "<p>" + WebUtility.HtmlEncode(contributor.Description) + "</p>");
            });

            app.MapGet("/discussion/mobile/{topic}", (string topic) => DiscussionPage(state, topic));
            app.MapPost("/discussion/mobile/{topic}", (string topic, HttpRequest request) =>
            {
                lock (state.Lock)
                {
                    var session = state.FindSession(request.Form["token"]);
                    var text = ((string)request.Form["text"])?.Trim();
                    if (session == null || string.IsNullOrEmpty(text))
                    {
                        return Results.BadRequest();
                    }
                    var account = state.Accounts[session.UserID];
                    if (!state.DiscussionComments.ContainsKey(topic))
                    {
                        state.DiscussionComments[topic] = new List<DiscussionComment>();
                    }
                    state.DiscussionComments[topic].Add(new DiscussionComment { UserID = account.UserID, Name = account.GivenName, Text = text, WhenPosted = DateTimeOffset.UtcNow });
                    state.Save();
                }
                return DiscussionPage(state, topic);
            });

            // Other pages (help, terms, privacy, legal, videos/mobile) come from data/pages, with "/"
            // in the path written as "-" in the file name.
            app.MapGet("/{**path}", (string path) =>
            {
                var fileName = Path.Combine(pagesDirectory, (path ?? "").Trim('/').Replace('/', '-') + ".html");
                if (path == null || path.Contains("..") || !File.Exists(fileName))
                {
                    return Results.NotFound();
                }
                var lines = File.ReadAllLines(fileName);
                return Page(lines[0], string.Join("\n", lines.Skip(1)));
            });
        }

        private static IResult DiscussionPage(ServerState state, string topic)
        {
            List<DiscussionComment> comments;
            lock (state.Lock)
            {
                comments = state.DiscussionComments.TryGetValue(topic, out var list) ? list.OrderByDescending(c => c.WhenPosted).Take(COMMENTS_PAGE_SIZE).ToList() : new List<DiscussionComment>();
            }
            var body = comments.Count == 0 ? "<p>No comments yet.</p>"
                : string.Join("\n", comments.Select(c => $"<div class=\"comment\"><strong>{WebUtility.HtmlEncode(c.Name)}</strong> <span>{c.WhenPosted:yyyy-MM-dd}</span><p>{WebUtility.HtmlEncode(c.Text)}</p></div>"));
            var form = "<form method=\"post\"><input type=\"hidden\" name=\"token\" id=\"token\"><textarea name=\"text\"></textarea><button type=\"submit\">Post</button></form>"
                + "<script>document.getElementById('token').value = new URLSearchParams(location.search).get('token');</script>";
            return Page("Discussion: " + topic, body + form);
        }

        /// <summary>A whole html page; the app cuts out what lies between the mobile-content markers.</summary>
        private static IResult Page(string title, string bodyHtml)
        {
            var html = "<!DOCTYPE html>\n<html><head><meta charset=\"utf-8\"><title>" + WebUtility.HtmlEncode(title) + "</title></head><body>\n"
                + "<header>Satori Reader</header>\n<!-- start-mobile-content -->\n<h1>" + WebUtility.HtmlEncode(title) + "</h1>\n" + bodyHtml
                + "\n<!-- end-mobile-content -->\n<footer>&copy; Satori Reader</footer>\n</body></html>";
            return Results.Content(html, "text/html; charset=utf-8");
        }
    }
}
