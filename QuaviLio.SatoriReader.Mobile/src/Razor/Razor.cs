namespace QuaviLio.SatoriReader.Mobile.Razor
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("RazorTemplatePreprocessor", "16.7.0.456")]
    public class Razor : RazorBase
    {

#line hidden
        public override void Execute()
        {
            WebViewPageViewModel model = GetModel<WebViewPageViewModel>();

            WriteLiteral(@"
<html>
<body");

            WriteLiteral(" onload='init();'");

            WriteLiteral(@">
    <script>

        function init() {
            //setTimeout(function () { console.debug(""Sending loaded message.""); NavigationHelper.navigate('satori://loaded'); }, 5000);
        }

    </script>
    <h1>Rendered from Razor: ");


#line 17 "WebViewPage.cshtml"
                            Write(model.Session.Token);


#line default
#line hidden
            WriteLiteral(@"</h1>
    <h2>Navigate</h2>
    <a href='satori://nav/series'>All Series</a><br />
    <a href='satori://nav/seriesdetail/kona-adventure'>Series Detail</a><br />
    <a href='satori://nav/article/kona-adventure-episode-1-edition-m'>Article</a><br />
    <a href='satori://nav/dashboard'>Dashboard</a><br />
    <a href='satori://nav/account'>Account</a><br />
    <a href='satori://nav/review'>Review</a><br />
    <a href='satori://nav/reviewsrs'>SRS</a><br />

    <h2>Simulate REST API calls</h2>
    <a href='satori://api/get/preferences/article-kanji'>Get Article Kanji</a><br />

</body>
</html>");
        }
    }
}
#pragma warning restore 1591
