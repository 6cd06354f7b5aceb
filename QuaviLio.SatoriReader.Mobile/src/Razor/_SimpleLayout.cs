namespace QuaviLio.SatoriReader.Mobile.Razor
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("RazorTemplatePreprocessor", "17.1.0.309")]
    public class _SimpleLayout : RazorBase
    {
        public override void Execute()
        {
            WebViewPageViewModel pageViewModel = this.GetModel<WebViewPageViewModel>();
WriteLiteral("\r\n<!DOCTYPE html>\r\n<html");

WriteLiteral(" lang=\"en\"");

WriteLiteral(">\r\n<head>\r\n    <meta");

WriteLiteral(" charset=\"utf-8\"");

WriteLiteral(" />\r\n    <meta");

WriteLiteral(" name=\"viewport\"");

WriteLiteral(" content=\"width=device-width, initial-scale=1.0, user-scalable=1.0, minimum-scale" +
"=1.0, maximum-scale=1.0, viewport-fit=cover\"");

WriteLiteral(">\r\n\r\n    <script>\r\n        // Defer jQuery\r\n        window.q = [];\r\n        window" +
".$ = function (f) {\r\n            q.push(f);\r\n        };\r\n\r\n    </script>\r\n\r\n    <link" +
"");

WriteLiteral(" rel=\'stylesheet prefetch\'");

WriteLiteral(" href=\'styles/jquery-ui.min.css\'");

WriteLiteral(">\r\n    <link");

WriteLiteral(" rel=\'stylesheet prefetch\'");

WriteLiteral(" href=\'styles/pure-min.css\'");

WriteLiteral(">\r\n    <link");

WriteLiteral(" rel=\'stylesheet prefetch\'");

WriteLiteral(" href=\'styles/pure-grids-responsive-min.css\'");

WriteLiteral(">\r\n    <link");

WriteLiteral(" rel=\'stylesheet prefetch\'");

WriteLiteral(" href=\'styles/frontend.css\'");

WriteLiteral(">\r\n    <link");

WriteLiteral(" rel=\'stylesheet prefetch\'");

WriteLiteral(" href=\'styles/overrides.css\'");

WriteLiteral(">\r\n    <link");

WriteLiteral(" rel=\'stylesheet prefetch\'");

WriteLiteral(" href=\'styles/overrides-platform-specific.css\'");

WriteLiteral(">\r\n\r\n    <style");

WriteLiteral(" type=\"text/css\"");

WriteLiteral(@">
        /* These are fixes for paths specified in the CSS, which are absolute on the web server but which must be
           relative paths on mobile. Also, specifying them in the CSS makes them relative to the CSS file instead of the document root.
        */
        .play-button-standard {
            background-image: url('images/play-sentence-off.png');
        }

        .play-button-yellow {
            background-image: url('images/play-sentence-yellow-off.png');
        }

        .play-button-blue {
            background-image: url('images/play-sentence-blue-off.png');
        }

        .play-button-green {
            background-image: url('images/play-sentence-green-off.png');
        }

        .play-button-red {
            background-image: url('images/play-sentence-red-off.png');
        }

        .play-button-standard:hover {
            background-image: url('images/play-sentence-on.png');
        }

        .play-button-yellow:hover {
            background-image: url('images/play-sentence-yellow-on.png');
        }

        .play-button-blue:hover {
            background-image: url('images/play-sentence-blue-on.png');
        }

        .play-button-green:hover {
            background-image: url('images/play-sentence-green-on.png');
        }

        .play-button-red:hover {
            background-image: url('images/play-sentence-red-on.png');
        }

        .notes-button-standard {
            background-image: url('images/sentence-notes-off.png');
        }

        .notes-button-yellow {
            background-image: url('images/sentence-notes-yellow-off.png');
        }

        .notes-button-blue {
            background-image: url('images/sentence-notes-blue-off.png');
        }

        .notes-button-green {
            background-image: url('images/sentence-notes-green-off.png');
        }

        .notes-button-red {
            background-image: url('images/sentence-notes-red-off.png');
        }

        .notes-button-standard:hover {
            background-image: url('images/sentence-notes-on.png');
        }

        .notes-button-yellow:hover {
            background-image: url('images/sentence-notes-yellow-on.png');
        }

        .notes-button-blue:hover {
            background-image: url('images/sentence-notes-blue-on.png');
        }

        .notes-button-green:hover {
            background-image: url('images/sentence-notes-green-on.png');
        }

        .notes-button-red:hover {
            background-image: url('images/sentence-notes-red-on.png');
        }

        .play-button-on {
            background-image: url('images/play-sentence-on.png');
        }

        .play-button-yellow-on {
            background-image: url('images/play-sentence-yellow-on.png');
        }

        .play-button-blue-on {
            background-image: url('images/play-sentence-blue-on.png');
        }

        .play-button-green-on {
            background-image: url('images/play-sentence-green-on.png');
        }

        .play-button-red-on {
            background-image: url('images/play-sentence-red-on.png');
        }

        .stop-button-on {
            background-image: url('images/stop-sentence-on.png');
        }

        .stop-button-yellow-on {
            background-image: url('images/stop-sentence-yellow-on.png');
        }

        .stop-button-blue-on {
            background-image: url('images/stop-sentence-blue-on.png');
        }

        .stop-button-green-on {
            background-image: url('images/stop-sentence-green-on.png');
        }

        .stop-button-red-on {
            background-image: url('images/stop-sentence-red-on.png');
        }

        .sentence-notes-button-on {
            background-image: url('images/sentence-notes-on.png');
        }

        .sentence-notes-button-yellow-on {
            background-image: url('images/sentence-notes-yellow-on.png');
        }

        .sentence-notes-button-blue-on {
            background-image: url('images/sentence-notes-blue-on.png');
        }

        .sentence-notes-button-green-on {
            background-image: url('images/sentence-notes-green-on.png');
        }

        .sentence-notes-button-red-on {
            background-image: url('images/sentence-notes-red-on.png');
        }

        .tooltip-icon-add {
            background-image: url('images/studylist-add.png');
        }

        .tooltip-icon-add-context {
            background-image: url('images/studylist-add-context.png');
        }

        .tooltip-icon-added {
            background-image: url('images/studylist-added.png');
        }

        .tooltip-icon-added-context {
            background-image: url('images/studylist-added-context.png');
        }

        .article-standard .article.extra-credit .control-panel .button.randomize .icon {
            background-image: url('images/randomize-off.png');
        }

        .article-standard .article.extra-credit .control-panel .button.randomized .icon {
            background-image: url('images/randomize-on.png');
        }

        .article-standard .article.extra-credit .control-panel .button.randomize:hover .icon {
            background-image: url('images/randomize-over.png');
        }

        .article-standard .article.extra-credit .control-panel .button.reset .icon {
            background-image: url('images/reset-off.png');
        }

        .article-standard .article.extra-credit .control-panel .button.reset:hover .icon {
            background-image: url('images/reset-over.png');
        }

        .article-standard .article.extra-credit .control-panel .button.direction .icon.je {
            background-image: url('images/english-japanese-slider-japanese.png');
        }

        .article-standard .article.extra-credit .control-panel .button.direction .icon.ej {
            background-image: url('images/english-japanese-slider-english.png');
        }

        /*
            Disable hover on links
        */
        a:hover {
            border-bottom: solid 1px transparent;
        }

        body {
            -webkit-touch-callout: none;
            -webkit-user-select: none;
            -webkit-highlight: none;
            -webkit-tap-highlight-color: rgba(0,0,0,0);
        }

        /*
            For jQuery UI
        */
        .ui-button .ui-icon {
            background-image: url('images/ui-icons_777777_256x240.png');
        }

        /*
            Custom scrollbar?
            N.B. Doesn't seem to work. Perhaps return to this.
        */
        /*
        .main::-webkit-scrollbar {
            width: 20px;
        }

        .main::-webkit-scrollbar-track {
            box-shadow: inset 0 0 5px red;
            border-radius: 10px;
        }
        */

        /*
            These are the font directives to allow the fonts we use to run within the WebView, even if not installed on the system.
        */
        ");

WriteLiteral(@"@font-face {
            font-family: 'Roboto';
            font-weight: 100;
            font-style: normal;
            src: url('fonts/Roboto-Thin.ttf');
        }

        ");

WriteLiteral(@"@font-face {
            font-family: 'Roboto';
            font-weight: 100;
            font-style: italic;
            src: url('fonts/Roboto-ThinItalic.ttf');
        }

        ");

WriteLiteral(@"@font-face {
            font-family: 'Roboto';
            font-weight: 300;
            font-style: normal;
            src: url('fonts/Roboto-Light.ttf');
        }

        ");

WriteLiteral(@"@font-face {
            font-family: 'Roboto';
            font-weight: 300;
            font-style: italic;
            src: url('fonts/Roboto-LightItalic.ttf');
        }

        ");

WriteLiteral(@"@font-face {
            font-family: 'Roboto';
            font-weight: 400;
            font-style: normal;
            src: url('fonts/Roboto-Regular.ttf');
        }

        ");

WriteLiteral(@"@font-face {
            font-family: 'Roboto';
            font-weight: 400;
            font-style: italic;
            src: url('fonts/Roboto-Italic.ttf');
        }

        ");

WriteLiteral(@"@font-face {
            font-family: 'Roboto';
            font-weight: 500;
            font-style: normal;
            src: url('fonts/Roboto-Medium.ttf');
        }

        ");

WriteLiteral(@"@font-face {
            font-family: 'Roboto';
            font-weight: 500;
            font-style: italic;
            src: url('fonts/Roboto-MediumItalic.ttf');
        }

        ");

WriteLiteral(@"@font-face {
            font-family: 'Roboto';
            font-weight: 700;
            font-style: normal;
            src: url('fonts/Roboto-Bold.ttf');
        }

        ");

WriteLiteral(@"@font-face {
            font-family: 'Roboto';
            font-weight: 700;
            font-style: italic;
            src: url('fonts/Roboto-BoldItalic.ttf');
        }

        ");

WriteLiteral(@"@font-face {
            font-family: 'Roboto';
            font-weight: 800;
            font-style: normal;
            src: url('fonts/Roboto-Black.ttf');
        }

        ");

WriteLiteral(@"@font-face {
            font-family: 'Roboto';
            font-weight: 800;
            font-style: italic;
            src: url('fonts/Roboto-BlackItalic.ttf');
        }

        ");

WriteLiteral(@"@font-face {
            font-family: 'Roboto Slab';
            font-weight: 100;
            src: url('fonts/RobotoSlab-Thin.ttf');
        }

        ");

WriteLiteral(@"@font-face {
            font-family: 'Roboto Slab';
            font-weight: 300;
            src: url('fonts/RobotoSlab-Light.ttf');
        }

        ");

WriteLiteral(@"@font-face {
            font-family: 'Roboto Slab';
            font-weight: 400;
            src: url('fonts/RobotoSlab-Regular.ttf');
        }

        ");

WriteLiteral(@"@font-face {
            font-family: 'Roboto Slab';
            font-weight: 700;
            src: url('fonts/RobotoSlab-Bold.ttf');
        }
    </style>
    <script>

        function performPostLoadInitialization() {
            // Call the ""init"" function of any pages.
            if (typeof (init) === typeof (Function)) { init(); }

            // Call into the containing code and let it know we are finished loading.
            setTimeout(function () {
                SatoriProtocolHelper.sendLoadedMessage();
            }, 500);
        }

    </script>
</head>
<body");

WriteLiteral(" onload=\"performPostLoadInitialization();\"");

WriteLiteral(">\r\n\r\n    ");
WriteLiteral("\r\n    <div");

WriteLiteral(" id=\"status-bar\"");

WriteLiteral("></div>\r\n\r\n");

            
            #line 791 "D:\QuaviLio\Repos.Github\SatoriReader\SatoriReaderMobile\Mobile\Views\SimpleLayout.cshtml"
     if (pageViewModel.ShouldShowNav) {
        this.RenderPartial<_Nav, WebViewPageViewModel>(new _Nav(), pageViewModel);
    }

            
            #line default
            #line hidden
WriteLiteral("\r\n\r\n    {RenderBody}\r\n\r\n    ");
WriteLiteral("\r\n    <script");

WriteLiteral(" src=\'scripts/jquery.min.js\'");

WriteLiteral("></script>\r\n    <script");

WriteLiteral(" src=\'scripts/jquery-ui.min.js\'");

WriteLiteral("></script>\r\n\r\n    ");
WriteLiteral("\r\n");

            
            #line 800 "D:\QuaviLio\Repos.Github\SatoriReader\SatoriReaderMobile\Mobile\Views\SimpleLayout.cshtml"
     if (HtmlRenderHelpers.IsDebug) {

            
            #line default
            #line hidden
WriteLiteral("        <script");

WriteLiteral(" type=\"text/javascript\"");

WriteLiteral(" src=\"scripts-debug-only/constants.js\"");

WriteLiteral("></script>\r\n");

            
            #line 801 "D:\QuaviLio\Repos.Github\SatoriReader\SatoriReaderMobile\Mobile\Views\SimpleLayout.cshtml"
        WriteLiteral("        <script");

WriteLiteral(" type=\"text/javascript\"");

WriteLiteral(" src=\"scripts-debug-only/enums.js\"");

WriteLiteral("></script>\r\n");

            
            #line 802 "D:\QuaviLio\Repos.Github\SatoriReader\SatoriReaderMobile\Mobile\Views\SimpleLayout.cshtml"
        WriteLiteral("        <script");

WriteLiteral(" type=\"text/javascript\"");

WriteLiteral(" src=\"scripts-debug-only/utility.js\"");

WriteLiteral("></script>\r\n");

            
            #line 803 "D:\QuaviLio\Repos.Github\SatoriReader\SatoriReaderMobile\Mobile\Views\SimpleLayout.cshtml"
        WriteLiteral("        <script");

WriteLiteral(" type=\"text/javascript\"");

WriteLiteral(" src=\"scripts-debug-only/event-router.js\"");

WriteLiteral("></script>\r\n");

            
            #line 804 "D:\QuaviLio\Repos.Github\SatoriReader\SatoriReaderMobile\Mobile\Views\SimpleLayout.cshtml"
        WriteLiteral("        <script");

WriteLiteral(" type=\"text/javascript\"");

WriteLiteral(" src=\"scripts-debug-only/ajax-helper.js\"");

WriteLiteral("></script>\r\n");

            
            #line 805 "D:\QuaviLio\Repos.Github\SatoriReader\SatoriReaderMobile\Mobile\Views\SimpleLayout.cshtml"
        WriteLiteral("        <script");

WriteLiteral(" type=\"text/javascript\"");

WriteLiteral(" src=\"scripts-debug-only/japanese-utilities.js\"");

WriteLiteral("></script>\r\n");

            
            #line 806 "D:\QuaviLio\Repos.Github\SatoriReader\SatoriReaderMobile\Mobile\Views\SimpleLayout.cshtml"
        WriteLiteral("        <script");

WriteLiteral(" type=\"text/javascript\"");

WriteLiteral(" src=\"scripts-debug-only/nav.js\"");

WriteLiteral("></script>\r\n");

            
            #line 807 "D:\QuaviLio\Repos.Github\SatoriReader\SatoriReaderMobile\Mobile\Views\SimpleLayout.cshtml"
        WriteLiteral("        <script");

WriteLiteral(" type=\"text/javascript\"");

WriteLiteral(" src=\"scripts-debug-only/known-kanji-map.js\"");

WriteLiteral("></script>\r\n");

            
            #line 808 "D:\QuaviLio\Repos.Github\SatoriReader\SatoriReaderMobile\Mobile\Views\SimpleLayout.cshtml"
        WriteLiteral("        <script");

WriteLiteral(" type=\"text/javascript\"");

WriteLiteral(" src=\"scripts-debug-only/article-object-model.js\"");

WriteLiteral("></script>\r\n");

            
            #line 809 "D:\QuaviLio\Repos.Github\SatoriReader\SatoriReaderMobile\Mobile\Views\SimpleLayout.cshtml"
        WriteLiteral("        <script");

WriteLiteral(" type=\"text/javascript\"");

WriteLiteral(" src=\"scripts-debug-only/article-presenter.js\"");

WriteLiteral("></script>\r\n");

            
            #line 810 "D:\QuaviLio\Repos.Github\SatoriReader\SatoriReaderMobile\Mobile\Views\SimpleLayout.cshtml"
        WriteLiteral("        <script");

WriteLiteral(" type=\"text/javascript\"");

WriteLiteral(" src=\"scripts-debug-only/article-options.js\"");

WriteLiteral("></script>\r\n");

            
            #line 811 "D:\QuaviLio\Repos.Github\SatoriReader\SatoriReaderMobile\Mobile\Views\SimpleLayout.cshtml"
        WriteLiteral("        <script");

WriteLiteral(" type=\"text/javascript\"");

WriteLiteral(" src=\"scripts-debug-only/article-renderer.js\"");

WriteLiteral("></script>\r\n");

            
            #line 812 "D:\QuaviLio\Repos.Github\SatoriReader\SatoriReaderMobile\Mobile\Views\SimpleLayout.cshtml"
        WriteLiteral("        <script");

WriteLiteral(" type=\"text/javascript\"");

WriteLiteral(" src=\"scripts-debug-only/article-render-options.js\"");

WriteLiteral("></script>\r\n");

            
            #line 813 "D:\QuaviLio\Repos.Github\SatoriReader\SatoriReaderMobile\Mobile\Views\SimpleLayout.cshtml"
        WriteLiteral("        <script");

WriteLiteral(" type=\"text/javascript\"");

WriteLiteral(" src=\"scripts-debug-only/article-utilities.js\"");

WriteLiteral("></script>\r\n");

            
            #line 814 "D:\QuaviLio\Repos.Github\SatoriReader\SatoriReaderMobile\Mobile\Views\SimpleLayout.cshtml"
        WriteLiteral("        <script");

WriteLiteral(" type=\"text/javascript\"");

WriteLiteral(" src=\"scripts-debug-only/article-render-utilities.js\"");

WriteLiteral("></script>\r\n");

            
            #line 815 "D:\QuaviLio\Repos.Github\SatoriReader\SatoriReaderMobile\Mobile\Views\SimpleLayout.cshtml"
        WriteLiteral("        <script");

WriteLiteral(" type=\"text/javascript\"");

WriteLiteral(" src=\"scripts-debug-only/note-renderer.js\"");

WriteLiteral("></script>\r\n");

            
            #line 816 "D:\QuaviLio\Repos.Github\SatoriReader\SatoriReaderMobile\Mobile\Views\SimpleLayout.cshtml"
        WriteLiteral("        <script");

WriteLiteral(" type=\"text/javascript\"");

WriteLiteral(" src=\"scripts-debug-only/note-render-options.js\"");

WriteLiteral("></script>\r\n");

            
            #line 817 "D:\QuaviLio\Repos.Github\SatoriReader\SatoriReaderMobile\Mobile\Views\SimpleLayout.cshtml"
        WriteLiteral("        <script");

WriteLiteral(" type=\"text/javascript\"");

WriteLiteral(" src=\"scripts-debug-only/review-context-article-presenter.js\"");

WriteLiteral("></script>\r\n");

            
            #line 818 "D:\QuaviLio\Repos.Github\SatoriReader\SatoriReaderMobile\Mobile\Views\SimpleLayout.cshtml"
        WriteLiteral("        <script");

WriteLiteral(" type=\"text/javascript\"");

WriteLiteral(" src=\"scripts-debug-only/string-hash-set.js\"");

WriteLiteral("></script>\r\n");

            
            #line 819 "D:\QuaviLio\Repos.Github\SatoriReader\SatoriReaderMobile\Mobile\Views\SimpleLayout.cshtml"
        WriteLiteral("        <script");

WriteLiteral(" type=\"text/javascript\"");

WriteLiteral(" src=\"scripts-debug-only/extra-credit-article-presenter.js\"");

WriteLiteral("></script>\r\n");

            
            #line 820 "D:\QuaviLio\Repos.Github\SatoriReader\SatoriReaderMobile\Mobile\Views\SimpleLayout.cshtml"
        WriteLiteral("        <script");

WriteLiteral(" type=\"text/javascript\"");

WriteLiteral(" src=\"scripts-debug-only/extra-credit-article-renderer.js\"");

WriteLiteral("></script>\r\n");

            
            #line 821 "D:\QuaviLio\Repos.Github\SatoriReader\SatoriReaderMobile\Mobile\Views\SimpleLayout.cshtml"
        WriteLiteral("        <script");

WriteLiteral(" type=\"text/javascript\"");

WriteLiteral(" src=\"scripts-debug-only/extra-credit-article-render-options.js\"");

WriteLiteral("></script>\r\n");

            
            #line 822 "D:\QuaviLio\Repos.Github\SatoriReader\SatoriReaderMobile\Mobile\Views\SimpleLayout.cshtml"
        WriteLiteral("        <script");

WriteLiteral(" type=\"text/javascript\"");

WriteLiteral(" src=\"scripts-debug-only/proofing-note-renderer.js\"");

WriteLiteral("></script>\r\n");

            
            #line 823 "D:\QuaviLio\Repos.Github\SatoriReader\SatoriReaderMobile\Mobile\Views\SimpleLayout.cshtml"
        WriteLiteral("        <script");

WriteLiteral(" type=\"text/javascript\"");

WriteLiteral(" src=\"scripts-debug-only/proofing-data-manager.js\"");

WriteLiteral("></script>\r\n");

            
            #line 824 "D:\QuaviLio\Repos.Github\SatoriReader\SatoriReaderMobile\Mobile\Views\SimpleLayout.cshtml"
        WriteLiteral("        <script");

WriteLiteral(" type=\"text/javascript\"");

WriteLiteral(" src=\"scripts-debug-only/article-status-feedback.js\"");

WriteLiteral("></script>\r\n");

            
            #line 825 "D:\QuaviLio\Repos.Github\SatoriReader\SatoriReaderMobile\Mobile\Views\SimpleLayout.cshtml"
        WriteLiteral("        <script");

WriteLiteral(" type=\"text/javascript\"");

WriteLiteral(" src=\"scripts-debug-only/review-presenter.js\"");

WriteLiteral("></script>\r\n");

            
            #line 826 "D:\QuaviLio\Repos.Github\SatoriReader\SatoriReaderMobile\Mobile\Views\SimpleLayout.cshtml"
        WriteLiteral("        <script");

WriteLiteral(" type=\"text/javascript\"");

WriteLiteral(" src=\"scripts-debug-only/article-display-controls.js\"");

WriteLiteral("></script>\r\n");

            
            #line 827 "D:\QuaviLio\Repos.Github\SatoriReader\SatoriReaderMobile\Mobile\Views\SimpleLayout.cshtml"
        WriteLiteral("        <script");

WriteLiteral(" type=\"text/javascript\"");

WriteLiteral(" src=\"scripts-debug-only/audio-player.js\"");

WriteLiteral("></script>\r\n");

            
            #line 828 "D:\QuaviLio\Repos.Github\SatoriReader\SatoriReaderMobile\Mobile\Views\SimpleLayout.cshtml"
        WriteLiteral("        <script");

WriteLiteral(" type=\"text/javascript\"");

WriteLiteral(" src=\"scripts-debug-only/audio-controls-presenter.js\"");

WriteLiteral("></script>\r\n");

            
            #line 829 "D:\QuaviLio\Repos.Github\SatoriReader\SatoriReaderMobile\Mobile\Views\SimpleLayout.cshtml"
        WriteLiteral("        <script");

WriteLiteral(" type=\"text/javascript\"");

WriteLiteral(" src=\"scripts-debug-only/tooltip.js\"");

WriteLiteral("></script>\r\n");

            
            #line 830 "D:\QuaviLio\Repos.Github\SatoriReader\SatoriReaderMobile\Mobile\Views\SimpleLayout.cshtml"
        WriteLiteral("        <script");

WriteLiteral(" type=\"text/javascript\"");

WriteLiteral(" src=\"scripts-debug-only/url-helper.js\"");

WriteLiteral("></script>\r\n");

            
            #line 831 "D:\QuaviLio\Repos.Github\SatoriReader\SatoriReaderMobile\Mobile\Views\SimpleLayout.cshtml"
        WriteLiteral("        <script");

WriteLiteral(" type=\"text/javascript\"");

WriteLiteral(" src=\"scripts-debug-only/dialog.js\"");

WriteLiteral("></script>\r\n");

            
            #line 832 "D:\QuaviLio\Repos.Github\SatoriReader\SatoriReaderMobile\Mobile\Views\SimpleLayout.cshtml"
        WriteLiteral("        <script");

WriteLiteral(" type=\"text/javascript\"");

WriteLiteral(" src=\"scripts-debug-only/sort-helper.js\"");

WriteLiteral("></script>\r\n");

            
            #line 833 "D:\QuaviLio\Repos.Github\SatoriReader\SatoriReaderMobile\Mobile\Views\SimpleLayout.cshtml"
        WriteLiteral("        <script");

WriteLiteral(" type=\"text/javascript\"");

WriteLiteral(" src=\"scripts-debug-only/sequence.js\"");

WriteLiteral("></script>\r\n");

            
            #line 834 "D:\QuaviLio\Repos.Github\SatoriReader\SatoriReaderMobile\Mobile\Views\SimpleLayout.cshtml"
        WriteLiteral("        <script");

WriteLiteral(" type=\"text/javascript\"");

WriteLiteral(" src=\"scripts-debug-only/sticky-element.js\"");

WriteLiteral("></script>\r\n");

            
            #line 835 "D:\QuaviLio\Repos.Github\SatoriReader\SatoriReaderMobile\Mobile\Views\SimpleLayout.cshtml"
        WriteLiteral("        <script");

WriteLiteral(" type=\"text/javascript\"");

WriteLiteral(" src=\"scripts-debug-only/heatmap.js\"");

WriteLiteral("></script>\r\n");

            
            #line 836 "D:\QuaviLio\Repos.Github\SatoriReader\SatoriReaderMobile\Mobile\Views\SimpleLayout.cshtml"
        WriteLiteral("        <script");

WriteLiteral(" type=\"text/javascript\"");

WriteLiteral(" src=\"scripts-debug-only/tour.js\"");

WriteLiteral("></script>\r\n");

            
            #line 837 "D:\QuaviLio\Repos.Github\SatoriReader\SatoriReaderMobile\Mobile\Views\SimpleLayout.cshtml"
        WriteLiteral("        <script");

WriteLiteral(" type=\"text/javascript\"");

WriteLiteral(" src=\"scripts-debug-only/subscriptions-object-model.js\"");

WriteLiteral("></script>\r\n");

            
            #line 838 "D:\QuaviLio\Repos.Github\SatoriReader\SatoriReaderMobile\Mobile\Views\SimpleLayout.cshtml"
    } else {

            
            #line default
            #line hidden
WriteLiteral("        <script");

WriteLiteral(" src=\'scripts/frontend.js\'");

WriteLiteral("></script>\r\n");

            
            #line 840 "D:\QuaviLio\Repos.Github\SatoriReader\SatoriReaderMobile\Mobile\Views\SimpleLayout.cshtml"
    }

            
            #line default
            #line hidden
WriteLiteral("\r\n    ");
WriteLiteral("\r\n    <script");

WriteLiteral(" src=\'scripts/ajax-helper-mobile.js\'");

WriteLiteral("></script>\r\n    <script");

WriteLiteral(" src=\'scripts/navigation-helper.js\'");

WriteLiteral("></script>\r\n    <script");

WriteLiteral(" src=\'scripts/satori-protocol-helper.js\'");

WriteLiteral("></script>\r\n    <script");

WriteLiteral(" src=\'scripts/pollable-status-helper.js\'");

WriteLiteral("></script>\r\n    <script");

WriteLiteral(" src=\'scripts/common-mobile.js\'");

WriteLiteral(@"></script>

    <script>
        // Now we can run our deferred scripts
        
        $.each(q, function (index, f) {
            $(f)
        });
        
    </script>

</body>
</html>");

        }
    }
}
