using System;
using System.Collections.Generic;
using System.IO;
using System.Web;

namespace QuaviLio.SatoriReader.Mobile.Razor
{
    /// <summary>
    /// Base of the precompiled Razor templates: holds the model and named parameters, writes the
    /// output (html-encoded unless literal), renders partials and puts a body into a layout.
    /// </summary>
    public abstract class RazorBase
    {
        #region Private Fields

        private static readonly string RENDER_BODY_MARKER = "{RenderBody}";

        private TextWriter output;
        private object model;
        private Dictionary<string, object> namedParameters = new Dictionary<string, object>();

        #endregion

        #region Public Methods

        /// <summary>
        /// Writes the template's content to the current output.
        /// </summary>
        public abstract void Execute();

        public void SetModel(object model)
        {
            this.model = model;
        }

        public T GetModel<T>()
        {
            return ((T)this.model);
        }

        public void SetNamedParameter<T>(string name, T value)
        {
            this.namedParameters[name] = value;
        }

        /// <summary>
        /// The value set under that name, or the type's default when none was set.
        /// </summary>
        public T GetNamedParameter<T>(string name)
        {
            object value;
            if (this.namedParameters.TryGetValue(name, out value))
                return ((T)value);

            return (default(T));
        }

        public string GenerateString()
        {
            var previousOutput = this.output;
            using (var writer = new StringWriter())
            {
                this.output = writer;
                try
                {
                    this.Execute();
                }
                finally
                {
                    this.output = previousOutput;
                }

                return (writer.ToString());
            }
        }

        /// <summary>
        /// Renders this template as the body of the layout, in place of the layout's {RenderBody}.
        /// </summary>
        public string GenerateStringFromLayout(RazorBase layout)
        {
            string body = this.GenerateString();
            string layoutHtml = layout.GenerateString();
            return (layoutHtml.Replace(RENDER_BODY_MARKER, body));
        }

        #endregion

        #region Protected Methods

        protected void WriteLiteral(string text)
        {
            this.output.Write(text);
        }

        protected void Write(object value)
        {
            this.WriteTo(this.output, value);
        }

        protected void WriteTo(TextWriter writer, object value)
        {
            if (value == null)
                return;

            writer.Write(HttpUtility.HtmlEncode(value.ToString()));
        }

        /// <summary>
        /// Writes an attribute as the Razor generator means it: each value is (prefix, value,
        /// isLiteral); null and false values are skipped, true writes the attribute name, a code
        /// block value writes itself. Nothing is written when every value is skipped.
        /// </summary>
        protected void WriteAttribute(string name, string prefix, string suffix, params Tuple<string, object, bool>[] values)
        {
            if (values.Length == 0)
            {
                this.WriteLiteral(prefix);
                this.WriteLiteral(suffix);
                return;
            }

            bool isFirst = true;
            foreach (var attributeValue in values)
            {
                object value = attributeValue.Item2;
                if (value == null || (value is bool && !(bool)value))
                    continue;

                this.WriteLiteral(isFirst ? prefix : attributeValue.Item1);
                isFirst = false;

                if (value is Action<TextWriter> writeValue)
                    writeValue(this.output);
                else if (value is bool)
                    this.WriteLiteral(name);
                else if (attributeValue.Item3)
                    this.WriteLiteral(value.ToString());
                else
                    this.Write(value);
            }

            if (!isFirst)
                this.WriteLiteral(suffix);
        }

        protected void RenderPartial<T>(T partial) where T : RazorBase
        {
            this.WriteLiteral(partial.GenerateString());
        }

        /// <summary>
        /// Renders the partial with its own model and the named parameters set on it.
        /// </summary>
        protected void RenderPartial<T, TModel>(T partial, TModel model) where T : RazorBase
        {
            partial.SetModel(model);
            this.WriteLiteral(partial.GenerateString());
        }

        /// <summary>
        /// Writes text with its light markup (italics, bold, line breaks, links) as html.
        /// </summary>
        protected void RenderFormattedHtml(string text)
        {
            if (text == null)
                return;

            this.WriteLiteral(HtmlRenderHelpers.FormatHtml(text));
        }

        protected void RenderFormattedHtmlLink(string text, string url)
        {
            this.WriteLiteral("<a href=\"");
            this.Write(url);
            this.WriteLiteral("\">");
            this.RenderFormattedHtml(text);
            this.WriteLiteral("</a>");
        }

        #endregion
    }
}
