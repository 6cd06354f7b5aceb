namespace QuaviLio.SatoriReader.Mobile.Razor
{
    /// <summary>
    /// The layout of every page but one: _SimpleLayout with the theme class on the body and the
    /// welcome banner before the page's body.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("RazorTemplatePreprocessor", "17.1.0.309")]
    public class _Layout : RazorBase
    {
        public override void Execute()
        {
            WebViewPageViewModel pageViewModel = this.GetModel<WebViewPageViewModel>();
            var simpleLayout = new _SimpleLayout();
            simpleLayout.SetModel(pageViewModel);
            string html = simpleLayout.GenerateString();
            int afterBodyTagName = html.IndexOf("<body") + "<body".Length;
            int renderBody = html.IndexOf("{RenderBody}");

WriteLiteral(html.Substring(0, afterBodyTagName));

WriteAttribute("class", " class=\"", "\"", new System.Tuple<string, object, bool>[] {
            System.Tuple.Create<string, object, bool>("", "theme-", true),
            System.Tuple.Create<string, object, bool>("", pageViewModel.EffectiveTheme.ToString().ToLowerInvariant(), false)
});

WriteLiteral(html.Substring(afterBodyTagName, renderBody - afterBodyTagName));

     if (pageViewModel.ShouldShowWelcomeBanner) {
        this.RenderPartial<_WelcomeBanner, WebViewPageViewModel>(new _WelcomeBanner(), pageViewModel);
    }

WriteLiteral(html.Substring(renderBody));

        }
    }
}
