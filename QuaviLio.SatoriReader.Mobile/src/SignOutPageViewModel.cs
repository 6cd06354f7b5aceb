/*
 * Signs the current user out when the sign-out page initializes, then either redirects to Welcome
 * or exposes an error message for the page to show. With no session, sign-out counts as already
 * done. Navigation history is cleared after every logout attempt, whether it succeeded or not.
 */
using System;
using System.Threading.Tasks;
using QuaviLio.SatoriReader.Mobile.Engine;

namespace QuaviLio.SatoriReader.Mobile
{
    public class SignOutPageViewModel : WebViewPageViewModel
    {
        private SatoriReaderEngine engine;

        public bool SuccessfullySignedOut { get; private set; }
        public string Message { get; private set; }

        public SignOutPageViewModel(SatoriReaderEngine engine)
        {
            this.engine = engine;

            this.ForceDefaultTheme = true;
        }

        public override async Task InitializeAsync()
        {
            await base.InitializeAsync();

            bool success = false;
            string message = null;

            if (this.engine.UserManager.CurrentUserSession != null)
            {
                UserManagerResult result = await this.engine.UserManager.LogOutAsync();
                success = result.Success;
                await NavigationManager.Main.ClearAsync();

                if (!success)
                {
                    message = result.Message;
                }
            }
            else
            {
                // Nobody is signed in, so there is nothing to log out and the page goes straight
                // to Welcome.
                success = true;
            }

            if (success)
            {
                this.RedirectPage = PageIdentifier.Welcome;
                this.RedirectPageParameters = null;
            }
            else
            {
                this.Message = message;
            }
        }
    }
}
