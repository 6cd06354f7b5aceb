/*
 * Turns a page name, a satori protocol URL or a page identifier into a rendered HTML page. The
 * first step is a prerender, which picks a view model, a layout and a body template for the page
 * and bundles them in a ContentPrerenderResult. RenderWebContent then initializes the view model,
 * follows any redirects it asks for, and fills both templates to produce a ContentRenderResult.
 * Any failure in either step is logged and replaced by the invalid-page error result. As a result,
 * callers of the string and identifier overloads of RenderWebContent get an error page on failure
 * instead of an exception.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using QuaviLio.SatoriReader.Mobile.Engine;
using QuaviLio.SatoriReader.Mobile.Razor;
using QuaviLio.Meltetec.Common;
using Plugin.InAppBilling;

namespace QuaviLio.SatoriReader.Mobile
{
    public class ContentManager
    {
        #region Constructors

        /// <summary>
        /// The engine is passed into most page view models and supplies the logger used for
        /// redirect and failure messages.
        /// </summary>
        public ContentManager(SatoriReaderEngine engine)
        {
            this.engine = engine;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Maps free text onto a PageIdentifier and never throws; any text that does not parse
        /// gives InvalidPage.
        /// </summary>
        public static PageIdentifier ParsePageIdentifier(string pageCode)
        {
            // Null becomes empty and surrounding spaces are removed, so " Dashboard " parses the
            // same as "Dashboard". Empty input fails to parse and ends as InvalidPage.
            pageCode = (pageCode ?? string.Empty).Trim();

            PageIdentifier pageIdentifier;
            // ignoreCase lets "dashboard" match Dashboard. Enum.TryParse also accepts numeric text
            // and casts it to the enum. InvalidPage has no case in GetRenderIngredientsAsync, so
            // it later falls to the default branch and throws ArgumentException.
            if(!Enum.TryParse(pageCode, ignoreCase: true, result: out pageIdentifier))
            {
                pageIdentifier = PageIdentifier.InvalidPage;
            }

            return pageIdentifier;
        }

        #endregion

        #region Private Properties

        /// <summary>
        /// Shared by every view model this class creates and used for logging; it is set once in
        /// the constructor.
        /// </summary>
        private SatoriReaderEngine engine;
        /// <summary>
        /// Holds the view model of the last page that rendered successfully, after all redirects
        /// have been followed.
        /// </summary>
        private WebViewPageViewModel currentPageViewModel;

        #endregion

        #region PrerenderWebContent Overloads

        /// <summary>
        /// Parses a page name or satori protocol url; asynchronously prepares a web page for rendering.
        /// </summary>
        public async Task<ContentPrerenderResult> PrerenderWebContent(string pageCodeOrSatoriProtocolUrl)
        {
            return (await PrerenderWebContent(pageCodeOrSatoriProtocolUrl, parameters: null));
        }

        /// <summary>
        /// Parses a page name or satori protocol url, and accompanying parameters for data to be displayed on the web page; asynchronously prepares a web page for rendering.
        /// </summary>
        public async Task<ContentPrerenderResult> PrerenderWebContent(string pageCodeOrSatoriProtocolUrl, Dictionary<string, string> parameters)
        {
            // On a protocol URL, the page and its parameters come from the parsed page reference.
            // In that case the parameters argument is ignored.
            if (SatoriProtocolHandler.IsNavigationCall(pageCodeOrSatoriProtocolUrl))
            {
                // This is a Satori Protocol call.
                var parseResult = SatoriProtocolHandler.GetNavigationPageReference(pageCodeOrSatoriProtocolUrl);
                return (await PrerenderWebContent(parseResult));
            }
            else
            {
                // Text that is not a protocol URL is treated as a page name; an unknown name
                // becomes InvalidPage here and fails in the page switch.
                PageIdentifier pageIdentifier = ContentManager.ParsePageIdentifier(pageCodeOrSatoriProtocolUrl);
                return (await PrerenderWebContent(pageIdentifier, parameters));
            }
        }

        /// <summary>
        /// Asynchronously prepares the web page described by a page reference for rendering.
        /// </summary>
        public async Task<ContentPrerenderResult> PrerenderWebContent(PageReference pageReference)
        {
            return (await PrerenderWebContent(pageReference.Identifier, pageReference.Parameters));
        }

        /// <summary>
        /// Asynchronously prepares the identified web page for rendering.
        /// </summary>
        public async Task<ContentPrerenderResult> PrerenderWebContent(PageIdentifier pageIdentifier)
        {
            return (await PrerenderWebContent(pageIdentifier, null));
        }

        /// <summary>
        /// Asynchronously prepares the identified web page, with parameters for data to be displayed on it, for rendering.
        /// </summary>
        public async Task<ContentPrerenderResult> PrerenderWebContent(PageIdentifier pageIdentifier, Dictionary<string, string> parameters)
        {
            // GetRenderIngredientsAsync throws synchronously for unknown pages or missing required
            // parameters. Because this method is async, the exception is stored in the returned
            // task and rethrown at the caller's await.
            return (await GetRenderIngredientsAsync(pageIdentifier, parameters));
        }

        #endregion

        #region RenderWebContent Overloads

        /// <summary>
        /// Only the prerender step is wrapped here. Failures while initializing or filling the
        /// templates are caught inside the ContentPrerenderResult overload, so both kinds of
        /// failure end as the invalid-page result.
        /// </summary>
        public async Task<ContentRenderResult> RenderWebContent(string pageCodeOrSatoriProtocolUrl)
        {
            ContentPrerenderResult prerendered;
            try
            {
                prerendered = await PrerenderWebContent(pageCodeOrSatoriProtocolUrl);
            }
            catch (Exception ex)
            {
                // Typical causes are an unknown page name or a required parameter key that is
                // absent from the dictionary.
                return (await RenderPrerenderFailureAsync(ex));
            }
            return (await RenderWebContent(prerendered));
        }

        /// <summary>
        /// parameters defaults to null. Pages that index the dictionary directly, such as Article
        /// or SignInMagic, then throw and return the error page.
        /// </summary>
        public async Task<ContentRenderResult> RenderWebContent(PageIdentifier pageIdentifier, Dictionary<string, string> parameters = null)
        {
            ContentPrerenderResult prerendered;
            try
            {
                prerendered = await PrerenderWebContent(pageIdentifier, parameters);
            }
            catch (Exception ex)
            {
                return (await RenderPrerenderFailureAsync(ex));
            }
            return (await RenderWebContent(prerendered));
        }

        /// <summary>
        /// Initialization, redirect handling and template filling all run inside one try, so any
        /// exception becomes the invalid-page result instead of reaching the caller. A null
        /// argument also ends in the catch, which is why the catch uses null-conditional access.
        /// </summary>
        public async Task<ContentRenderResult> RenderWebContent(ContentPrerenderResult prerendered)
        {
            var stopwatch = Stopwatch.StartNew();

            try
            {
                // RedirectPage is read only after InitializeAsync, because a view model may decide
                // during initialization that another page must be shown.
                await prerendered.ViewModel.InitializeAsync();

                // Handle redirects jumping from one page to another.
                // Note: If the redirect loops infinitely, we'll eventually have to let it fail.
                while (prerendered.ViewModel.RedirectPage != PageIdentifier.Unspecified)
                {
                    await engine.Logger.LogInfoAsync(COMPONENT_NAME, "Redirecting to {0}.", prerendered.ViewModel.RedirectPage);
                    // Called with the view model that is asking to redirect, before prerendered is
                    // replaced by the target page.
                    NavigationManager.Main.RemoveOldRedirectsFromHistory(prerendered.ViewModel);

                    // The target gets its own fresh view model and templates from the redirect
                    // page and parameters. An unknown target throws and is handled by the catch
                    // below.
                    prerendered = await this.PrerenderWebContent(prerendered.ViewModel.RedirectPage, prerendered.ViewModel.RedirectPageParameters);
                    await prerendered.ViewModel.InitializeAsync();
                }

                // Set only after the redirect loop ends, so it refers to the page actually shown,
                // not to any page that redirected away.
                this.currentPageViewModel = prerendered.ViewModel;

                string renderedHtml = null;
                string externalUrl = null;

                // A view model with an ExternalUrl produces no HTML; the result then carries only
                // the URL and Html stays null.
                if (string.IsNullOrEmpty(prerendered.ViewModel.ExternalUrl))
                {
                    // The layout and the body each need the model before generation, because both
                    // templates read from it when the body is rendered inside the layout.
                    prerendered.Layout.SetModel(prerendered.ViewModel);
                    prerendered.Body.SetModel(prerendered.ViewModel);
                    renderedHtml = prerendered.Body.GenerateStringFromLayout(prerendered.Layout);
                }
                else
                {
                    externalUrl = prerendered.ViewModel.ExternalUrl;
                }

                // PageIdentifier and Parameters describe the final page after redirects, not the
                // page first requested.
                var contentRenderResult = new ContentRenderResult()
                {
                    Html = renderedHtml,
                    ShouldRenderModally = prerendered.ViewModel.ShouldRenderModally,
                    PageIdentifier = prerendered.PageIdentifier,
                    Parameters = prerendered.Parameters,
                    ExternalUrl = externalUrl
                };

                return (contentRenderResult);
            }
            catch (Exception ex)
            {
                try
                {
                    // prerendered may already point at a redirect target, so the log names the
                    // page that was being attempted when the exception occurred.
                    var failedPageIdentifier = prerendered?.PageIdentifier;
                    // Each entry becomes "key: value"; for example {a=1, b=2} gives the pieces "a:
                    // 1" and "b: 2", which are then joined.
                    var parameterSummary = prerendered?.Parameters?.Keys.Select(key => key + ": " + prerendered.Parameters[key]).ToCommaSeparatedString(true);
                    await engine.Logger.LogErrorAsync(ex, COMPONENT_NAME, "Could not render page: [{0}] with parameters: [{1}]", failedPageIdentifier, parameterSummary);
                }
                catch
                {
                    // Used if building the detailed message or logging it throws, so that at least
                    // the original exception is recorded.
                    await engine.Logger.LogErrorAsync(ex, COMPONENT_NAME, "Could not render page.");
                }

                // The error page is built synchronously here, without going through the prerender
                // path.
                return RenderErrorInvalidPage();
            }
            finally
            {
                stopwatch.Stop();
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Logs the exception from a failed prerender, then returns the same error page that render
        /// failures produce.
        /// </summary>
        private async Task<ContentRenderResult> RenderPrerenderFailureAsync(Exception ex)
        {
            await engine.Logger.LogErrorAsync(ex, COMPONENT_NAME, "Could not render page.");
            return RenderErrorInvalidPage();
        }

        /// <summary>
        /// Builds the invalid-page error directly, using the standard layout and a fresh error view
        /// model.
        /// </summary>
        private ContentRenderResult RenderErrorInvalidPage()
        {
            var errorModel = new ErrorInvalidPageViewModel(this.engine);
            var errorLayout = new _Layout();
            var errorBody = new ErrorInvalidPage();
            errorLayout.SetModel(errorModel);
            errorBody.SetModel(errorModel);
            var errorHtml = errorBody.GenerateStringFromLayout(errorLayout);

            // Parameters and ExternalUrl are left null. The ErrorInvalid identifier is what lets
            // this page be rebuilt later through the ErrorInvalid case.
            return (new ContentRenderResult()
            {
                Html = errorHtml,
                ShouldRenderModally = false,
                PageIdentifier = PageIdentifier.ErrorInvalid
            });
        }

        /// <summary>
        /// Asynchronously prepares the view model, layout and body needed to render a web page.
        /// </summary>
        private Task<ContentPrerenderResult> GetRenderIngredientsAsync(PageIdentifier pageIdentifier, Dictionary<string, string> parameters)
        {
            var stopwatch = Stopwatch.StartNew();

            WebViewPageViewModel model = null;
            RazorBase layout = null;
            RazorBase body = null;
            // Each case creates a new view model, layout and body, so no template or model
            // instance is shared between renders. Cases that index parameters directly require a
            // non-null dictionary that contains the named keys.
            switch (pageIdentifier)
            {
                case PageIdentifier.Account:
                    model = new AccountPageViewModel(this.engine);
                    layout = new _Layout();
                    body = new Account();
                    break;

                case PageIdentifier.Article:
                    // ARTICLE_INSTANCE_CODE is required, and this indexer runs before any
                    // ContainsKey call. A null dictionary or a missing key therefore throws here.
                    var articleInstanceCode = parameters[PageParameters.ARTICLE_INSTANCE_CODE];
                    var selectedSentenceId = parameters.ContainsKey(PageParameters.SELECTED_SENTENCE_ID) ? parameters[PageParameters.SELECTED_SENTENCE_ID] : null;
                    var discussionHighlightedCommentId = parameters.ContainsKey(PageParameters.DISCUSSION_HIGHLIGHTED_COMMENT_ID) ? parameters[PageParameters.DISCUSSION_HIGHLIGHTED_COMMENT_ID] : null;
                    bool shouldRenderArticleModally;
                    // A missing key is replaced by "false", and text that does not parse also
                    // leaves the flag false. For example, "True" gives true, while "yes" gives
                    // false.
                    bool.TryParse(parameters.ContainsKey(PageParameters.SHOULD_RENDER_ARTICLE_MODALLY) ? parameters[PageParameters.SHOULD_RENDER_ARTICLE_MODALLY] : "false", out shouldRenderArticleModally);
                    model = new ArticlePageViewModel(articleInstanceCode, selectedSentenceId, discussionHighlightedCommentId, shouldRenderArticleModally, this.engine);
                    layout = new _Layout();
                    body = new Razor.Article();
                    break;

                case PageIdentifier.BrowserAdHocTesting:
                    model = new BrowserAdHocTestingPageViewModel();
                    // The only page that uses the simple layout; its view model is also built
                    // without the engine.
                    layout = new _SimpleLayout();
                    body = new BrowserAdHoc();
                    break;

                case PageIdentifier.Dashboard:
                    model = new DashboardPageViewModel(this.engine);
                    layout = new _Layout();
                    body = new Dashboard();
                    break;

                case PageIdentifier.DeleteAccount:
                    model = new DeleteAccountPageViewModel(this.engine);
                    layout = new _Layout();
                    body = new DeleteAccount();
                    break;

                case PageIdentifier.DeviceSettings:
                    model = new DeviceSettingsPageViewModel(this.engine);
                    layout = new _Layout();
                    body = new DeviceSettings();
                    break;

                case PageIdentifier.Diagnostics:
                    model = new DiagnosticsPageViewModel(this.engine);
                    layout = new _Layout();
                    body = new Diagnostics();
                    break;

                case PageIdentifier.Discussion:
                    model = new DiscussionPageViewModel(this.engine);
                    layout = new _Layout();
                    body = new Discussion();
                    break;

                case PageIdentifier.DiscussionExternal:
                    // Unlike most cases, this one checks for null first, so it works with no
                    // parameters at all and passes a null topic.
                    var discussionExternalTopicName = parameters != null && parameters.ContainsKey(PageParameters.DISCUSSION_TOPIC_NAME) ? parameters[PageParameters.DISCUSSION_TOPIC_NAME] : null;
                    model = new DiscussionExternalPageViewModel(this.engine, discussionExternalTopicName);
                    layout = new _Layout();
                    body = new DiscussionExternal();
                    break;

                case PageIdentifier.DiscussionSpecial:
                    var discussionTopicName = parameters != null && parameters.ContainsKey(PageParameters.DISCUSSION_TOPIC_NAME) ? parameters[PageParameters.DISCUSSION_TOPIC_NAME] : null;
                    var discussionSpecialHighlightedCommentId = parameters != null && parameters.ContainsKey(PageParameters.DISCUSSION_HIGHLIGHTED_COMMENT_ID) ? parameters[PageParameters.DISCUSSION_HIGHLIGHTED_COMMENT_ID] : null;
                    model = new DiscussionSpecialPageViewModel(this.engine, discussionTopicName, discussionSpecialHighlightedCommentId);
                    layout = new _Layout();
                    body = new DiscussionSpecial();
                    break;

                case PageIdentifier.ErrorInvalid:
                    // Shown again from the history, as the error result put it there.
                    model = new ErrorInvalidPageViewModel(this.engine);
                    layout = new _Layout();
                    body = new ErrorInvalidPage();
                    break;

                case PageIdentifier.Logs:
                    model = new LogsPageViewModel(this.engine);
                    layout = new _Layout();
                    body = new Logs();
                    break;

                case PageIdentifier.ModalWebContent:
                    // This view model and the ModifySubscription and SignUpThankYou models take
                    // only a parameter value, not the engine.
                    model = new ModalWebContentPageViewModel(parameters[PageParameters.MODAL_WEB_CONTENT_URL_ENCODED_URL]);
                    layout = new _Layout();
                    body = new ModalWebContent();
                    break;

                case PageIdentifier.ModifySubscription:
                    model = new ModifySubscriptionPageViewModel(parameters[PageParameters.SUBSCRIPTION_PROVIDER_NAME]);
                    layout = new _Layout();
                    body = new ModifySubscription();
                    break;

                case PageIdentifier.Preferences:
                    // Preferences and PreferencesCustomKanji share the same view model type and
                    // differ only in their body template.
                    model = new PreferencesPageViewModel(this.engine, SatoriReaderApplication.Current.Environment);
                    layout = new _Layout();
                    body = new Preferences();
                    break;

                case PageIdentifier.PreferencesCustomKanji:
                    model = new PreferencesPageViewModel(this.engine, SatoriReaderApplication.Current.Environment);
                    layout = new _Layout();
                    body = new PreferencesCustomKanji();
                    break;

                case PageIdentifier.ReleaseSchedule:
                    // The release schedule reuses the series view model, with no grouping and not
                    // marked as a new subscription.
                    model = new SeriesPageViewModel(this.engine, isNewSubscription: false, groupSeriesBy: SeriesGrouping.None);
                    layout = new _Layout();
                    body = new ReleaseSchedule();
                    break;

                case PageIdentifier.Review:
                    model = new ReviewPageViewModel(this.engine);
                    layout = new _Layout();
                    body = new Review();
                    break;

                case PageIdentifier.ReviewBrowse:
                    // REVIEW_FILTER is required here and in ReviewSrs, and it is passed through
                    // unparsed.
                    string reviewBrowseFilter = parameters[PageParameters.REVIEW_FILTER];
                    model = new ReviewBrowsePageViewModel(this.engine, reviewBrowseFilter);
                    layout = new _Layout();
                    body = new ReviewBrowse();
                    break;

                case PageIdentifier.ReviewSrs:
                    string filter = parameters[PageParameters.REVIEW_FILTER];
                    model = new ReviewSrsPageViewModel(this.engine, filter);
                    layout = new _Layout();
                    body = new ReviewSrs();
                    break;

                case PageIdentifier.Series:
                    // Both series parameters are optional. For example, IS_NEW_SUBSCRIPTION "true"
                    // gives true, and a missing or unparseable value gives false.
                    var isNewSubscriptionValue = parameters != null && parameters.ContainsKey(PageParameters.IS_NEW_SUBSCRIPTION) ? parameters[PageParameters.IS_NEW_SUBSCRIPTION] : "false";
                    bool isNewSubscription = false;
                    bool isNewSubscriptionParseResult;
                    if(bool.TryParse(isNewSubscriptionValue, out isNewSubscriptionParseResult))
                    {
                        isNewSubscription = isNewSubscriptionParseResult;
                    }

                    var groupByValue = parameters != null && parameters.ContainsKey(PageParameters.GROUP_SERIES_BY) ? parameters[PageParameters.GROUP_SERIES_BY] : "None";
                    // A missing GROUP_SERIES_BY key is replaced by "None"; SeriesGrouping.None is
                    // also the fallback passed to the parser.
                    SeriesGrouping groupByIdentifier = EnumUtilities.ParseOrDefault<SeriesGrouping>(groupByValue, SeriesGrouping.None);

                    model = new SeriesPageViewModel(this.engine, isNewSubscription: isNewSubscription, groupSeriesBy: groupByIdentifier);
                    layout = new _Layout();
                    body = new Series();
                    break;

                case PageIdentifier.SeriesAudioPlayer:
                    var seriesCode = parameters[PageParameters.ARTICLE_SERIES_CODE];
                    var initialArticleInstanceCode = parameters[PageParameters.INITIAL_ARTICLE_INSTANCE_CODE];
                    model = new SeriesAudioPlayerPageViewModel(seriesCode, initialArticleInstanceCode, this.engine);
                    layout = new _Layout();
                    body = new SeriesAudioPlayer();
                    break;

                case PageIdentifier.SeriesDetail:
                    var articleSeriesCode = parameters[PageParameters.ARTICLE_SERIES_CODE];
                    model = new SeriesDetailPageViewModel(articleSeriesCode, this.engine);
                    layout = new _Layout();
                    body = new SeriesDetail();
                    break;

                case PageIdentifier.SignIn:
                    // SignIn and SignInFacebook both pass a null token; only SignInMagic supplies
                    // one from MAGIC_TOKEN.
                    model = new SignInPageViewModel(this.engine, null);
                    layout = new _Layout();
                    body = new SignIn();
                    break;

                case PageIdentifier.SignInFacebook:
                    model = new SignInPageViewModel(this.engine, null);
                    layout = new _Layout();
                    body = new SignInFacebook();
                    break;

                case PageIdentifier.SignInMagic:
                    var magicToken = parameters[PageParameters.MAGIC_TOKEN];
                    model = new SignInPageViewModel(this.engine, magicToken);
                    layout = new _Layout();
                    body = new SignInMagic();
                    break;

                case PageIdentifier.SignOut:
                    model = new SignOutPageViewModel(this.engine);
                    layout = new _Layout();
                    body = new SignOut();
                    break;

                case PageIdentifier.SignUp:
                    model = new SignUpPageViewModel(this.engine);
                    layout = new _Layout();
                    body = new SignUp();
                    break;

                case PageIdentifier.SignUpThankYou:
                    model = new SignUpThankYouPageViewModel(parameters[PageParameters.EMAIL_ADDRESS]);
                    layout = new _Layout();
                    body = new SignUpThankYou();
                    break;

                case PageIdentifier.Subscribe:
                    model = new SubscribePageViewModel(this.engine);
                    layout = new _Layout();
                    body = new Subscribe();
                    break;

                case PageIdentifier.Synchronize:
                    model = new SynchronizePageViewModel(this.engine);
                    layout = new _Layout();
                    body = new Synchronize();
                    break;

                case PageIdentifier.VerifyEmailAddress:
                    var emailAddress = parameters[PageParameters.EMAIL_ADDRESS];
                    var verificationToken = parameters[PageParameters.VERIFICATION_TOKEN];
                    bool isNewUser = false;
                    // IS_NEW_USER is read only when the dictionary holds at least three entries.
                    // For example, {email, token} leaves isNewUser false, while {email, token,
                    // IS_NEW_USER="true"} sets it true.
                    if (parameters.Count >= 3)
                    {
                        bool isNewUserParseResult;
                        if (bool.TryParse(parameters[PageParameters.IS_NEW_USER], out isNewUserParseResult))
                        {
                            isNewUser = isNewUserParseResult;
                        }
                    }
                    
                    model = new VerifyEmailAddressPageViewModel(this.engine, emailAddress, verificationToken, isNewUser);
                    layout = new _Layout();
                    body = new VerifyEmailAddress();
                    break;

                case PageIdentifier.Welcome:
                    model = new WelcomePageViewModel(this.engine);
                    layout = new _Layout();
                    body = new Welcome();
                    break;
                
                case PageIdentifier.DeveloperDeleteRandomResources:
                    // int.Parse throws on text that is not a number or is out of range, and the
                    // caller turns that into the error page.
                    var percentage = int.Parse(parameters[PageParameters.DEVELOPER_DELETE_RANDOM_RESOURCES_PERCENTAGE]);
                    model = new DeveloperDeleteRandomResourcesPageViewModel(this.engine, percentage);
                    layout = new _Layout();
                    body = new DeveloperDeleteRandomResources();
                    break;

                default:
                    // Reached for InvalidPage, Unspecified and any identifier without a case. The
                    // message becomes the logged exception.
                    throw new ArgumentException("Invalid page name.");
            }

            // The view model receives the same dictionary instance that was passed in, which may
            // be null.
            model.PageParameters = parameters;

            stopwatch.Stop();
            // No asynchronous work happens here; the finished triple is wrapped in an
            // already-completed task.
            return (Task.FromResult(new ContentPrerenderResult(pageIdentifier, parameters, model, layout, body)));
        }

        #endregion

        #region Private Fields

        /// <summary>
        /// Used as the component name in every log entry this class writes.
        /// </summary>
        private static readonly string COMPONENT_NAME = "ContentManager";

        #endregion
    }
}
