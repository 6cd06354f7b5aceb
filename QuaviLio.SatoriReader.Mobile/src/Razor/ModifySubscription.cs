namespace QuaviLio.SatoriReader.Mobile.Razor
{
    using QuaviLio.Meltetec.Common.Payments;

    /// <summary>
    /// Tells the user where a subscription bought through the given provider is changed or
    /// cancelled: the provider's store, or the web site for the others.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("RazorTemplatePreprocessor", "16.7.0.456")]
    public class ModifySubscription : RazorBase
    {
#line hidden
        public override void Execute()
        {
            ModifySubscriptionPageViewModel model = GetModel<ModifySubscriptionPageViewModel>();

            WriteLiteral(
                "\r\n<div class=\"main\">\r\n" +
                "    <div class=\"content-safe\">\r\n" +
                "        <div class=\"content-no-control-panel preferences\">\r\n" +
                "            <h1>Modify Subscription</h1>\r\n" +
                "            <p>Your subscription is billed through <b>");
            Write(model.SubscriptionProviderName);
            WriteLiteral(".</b></p>\r\n            <p>\r\n                ");

            switch (model.SubscriptionProviderName)
            {
                case PaymentProviderName.Apple:
                    WriteLiteral("To change or cancel it, open Settings on your device, tap your name, then Subscriptions.");
                    break;
                case PaymentProviderName.Google:
                    WriteLiteral("To change or cancel it, open the Google Play Store app, tap your profile icon, then Payments &amp; subscriptions.");
                    break;
                default:
                    WriteLiteral("To change or cancel it, sign in to your account on our web site and open the Account page.");
                    break;
            }

            WriteLiteral("\r\n            </p>\r\n            <p><a");
            WriteAttribute("href", " href=\"", "\"", System.Tuple.Create("", (object)HtmlRenderHelpers.GenerateNavigationUrl(PageIdentifier.Account), false));
            WriteLiteral(
                ">&laquo; Return to your account</a></p>\r\n" +
                "        </div>\r\n" +
                "    </div>\r\n" +
                "</div>\r\n");
        }
    }
}
