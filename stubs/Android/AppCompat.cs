// Stand-in for the Android platform: the AndroidX.AppCompat types the app calls. Dialogs draw
// nothing: a shown dialog is recorded (Device.ShownDialogs) and the host presses its buttons.
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;

namespace AndroidX.AppCompat.App
{
    /// <summary>
    /// Adds nothing to Activity in this stub, unlike AndroidX, where AppCompatActivity adds support
    /// for the action bar and fragments.
    /// </summary>
    public class AppCompatActivity : Activity
    {
    }

    public class AlertDialog : Java.Lang.Object
    {
        #region Fields

        private readonly Dictionary<DialogButtonType, (string text, EventHandler<DialogClickEventArgs> handler)> buttons;

        #endregion

        #region Constructors

        private AlertDialog(string title, string message, Dictionary<DialogButtonType, (string text, EventHandler<DialogClickEventArgs> handler)> buttons)
        {
            this.Title = title;
            this.Message = message;
            this.buttons = buttons;
        }

        #endregion

        #region Public Members

        public string Title { get; }

        public string Message { get; }

        public bool IsShowing { get; private set; }

        /// <summary>
        /// The text of each button the dialog has.
        /// </summary>
        public IReadOnlyDictionary<DialogButtonType, string> Buttons
        {
            get
            {
                var texts = new Dictionary<DialogButtonType, string>();
                foreach (var button in this.buttons)
                {
                    texts[button.Key] = button.Value.text;
                }
                return texts;
            }
        }

        public void Show()
        {
            this.IsShowing = true;
            Device.Record(Device.shownDialogs, this);
        }

        public void Dismiss()
        {
            this.IsShowing = false;
        }

        /// <summary>
        /// Host: a press on one of the dialog's buttons. Its handler runs on the UI thread, then the
        /// dialog closes.
        /// </summary>
        public void PressButton(DialogButtonType which)
        {
            Looper.MainLooper.Send(() =>
            {
                this.buttons[which].handler?.Invoke(this, new DialogClickEventArgs((int)which));
                this.Dismiss();
            });
        }

        #endregion

        #region Inner Classes

        public class Builder : Java.Lang.Object
        {
            private readonly Dictionary<DialogButtonType, (string text, EventHandler<DialogClickEventArgs> handler)> buttons = new Dictionary<DialogButtonType, (string text, EventHandler<DialogClickEventArgs> handler)>();
            private string title;
            private string message;

            /// <summary>
            /// The context is ignored in this stub, whereas the real builder uses it to make and
            /// theme the dialog.
            /// </summary>
            public Builder(Context context)
            {
            }

            public Builder SetTitle(string title)
            {
                this.title = title;
                return this;
            }

            public Builder SetMessage(string message)
            {
                this.message = message;
                return this;
            }

            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler)
            {
                this.buttons[DialogButtonType.Positive] = (text, handler);
                return this;
            }

            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler)
            {
                this.buttons[DialogButtonType.Negative] = (text, handler);
                return this;
            }

            /// <summary>
            /// The buttons are copied, so later setter calls on the builder do not change a dialog
            /// that was already created.
            /// </summary>
            public AlertDialog Create() => new AlertDialog(this.title, this.message, new Dictionary<DialogButtonType, (string text, EventHandler<DialogClickEventArgs> handler)>(this.buttons));
        }

        #endregion
    }
}
