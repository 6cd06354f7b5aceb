#pragma warning disable 1591

namespace QuaviLio.SatoriReader.Mobile.Razor
{
    #line hidden
    using System.Linq;
    using QuaviLio.SatoriReader.Mobile;
    using QuaviLio.Meltetec.Common;
    
    #line default
    #line hidden
    [System.CodeDom.Compiler.GeneratedCodeAttribute("RazorTemplatePreprocessor", "16.7.0.456")]
    public class SignUp : RazorBase
    {
#line hidden
#pragma warning disable 0169
        public override void Execute()
        {
#line 1 "SignUp.cshtml"
 
    SignUpPageViewModel m = GetModel<SignUpPageViewModel>();
    UserSession session = m.Session;

#line default
#line hidden
            WriteLiteral(@"
<style type=""text/css"">
    /* Remove build number from footer on this page */
    #build-number { display:none; }

    body {
        background-color: #ff9300;
    }

    #status-bar {
        background-color: #ff9300;
    }

    .main {
        background-color: transparent;
    }

    #button-container {
        margin-top:20px;
    }

    #cancel-button {
        width: 130px;
        background-color: #ff9300;
    }

    .error-message {
        background-color:#ff9300;
        color:#ffffff;
    }

    .error-message a {
        color:white;
        border-bottom:dotted 1px white;
    }
</style>

<script>

    function cancel() {
        SatoriProtocolHelper.sendDismissModalDialogMessage();
    }

</script>

<div class=""main"">
    <div class=""special-workflow"">
        <form class=""pure-form pure-form-stacked"" action=""#"" onsubmit=""return false;"">

            <h1>Sign up</h1>

            <div class=""error-message"">
                <p>
                    Uh oh. It looks like either you are <b>offline</b>, or we were unable to reach the Satori Reader servers. 
                </p>
                <p>
                    Please make sure you have an active connection to the internet and try again. 
                </p>
                <p>
                    If you still have trouble, please contact us at <a href=""mailto:support@app.example"">support@app.example</a> for speedy assistance.
                </p>
            </div>
            
            <div id=""button-container"">
                <button type=""button"" class=""pure-button cancel"" id=""cancel-button"" onclick=""cancel();"">Back</button>
            </div>
            
            <div class=""bottom-spacer""></div>
        </form>
    </div>
</div>

");
        }
#pragma warning restore 0169
    }
}
#pragma warning restore 1591
