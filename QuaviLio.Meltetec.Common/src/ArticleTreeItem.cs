using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Text;

namespace QuaviLio.Meltetec.Common
{
    /// <summary>
    /// Extends from ArticleItem, adding the concept of tree navigation, i.e.,
    /// parent/child pointers.
    /// </summary>
    public abstract class ArticleTreeItem : ArticleItem
    {
        /// <summary>
        /// Links to the parent object, if set.
        /// </summary>
        [JsonIgnore]
        public ArticleTreeItem Parent { get; set; }

        /// <summary>
        /// Arbitrary object(s) to use as metadata.
        /// </summary>
        [JsonProperty(PropertyName = "metadata", Order = 10, NullValueHandling = NullValueHandling.Ignore)]
        public object Metadata { get; set; }

        /// <summary>
        /// Gets an enumeration of child items of this object. When no children
        /// are present an empty enumeration should be returned.
        /// </summary>
        /// <returns></returns>
        public virtual IEnumerable<ArticleTreeItem> GetChildren()
        {
            // Throws rather than returning empty, so every concrete tree type has to override it.
            throw new Exception("Derived classes should override this method.");
        }

        /// <summary>
        /// Gets the text of this object recursively.
        /// </summary>
        /// <returns></returns>
        public string GetText()
        {
            StringBuilder output = new StringBuilder();
            Action<ArticleTreeItem> action = (current) =>
            {
                // Text is collected only from leaves, in depth-first order; a null Text appends
                // nothing.
                if (current is WordPart)
                {
                    output.Append(((WordPart)current).Text);
                    return;
                }
                else if (current is NonWord)
                {
                    output.Append(((NonWord)current).Text);
                    return;
                }
            };
            ExecuteRecursively(action);
            return output.ToString();
        }

        /// <summary>
        /// Gets the text of this object recursively, favoring the reading field
        /// when available.
        /// </summary>
        /// <returns></returns>
        public string GetTextFavoringReadings()
        {
            StringBuilder output = new StringBuilder();
            Action<ArticleTreeItem> action = (current) =>
            {
                // Word is handled as a whole so its parts are read once; the walk still visits its
                // WordParts, but they match neither branch.
                if (current is Word)
                {
                    output.Append(((Word)current).TextFavoringReadings);
                    return;
                }
                else if (current is NonWord)
                {
                    output.Append(((NonWord)current).Text);
                    return;
                }
            };
            ExecuteRecursively(action);
            return output.ToString();
        }

        /// <summary>
        /// Gets the first object recursively that evaluates to true when 
        /// put through the supplied evaluator method.
        /// </summary>
        /// <param name="evaluator"></param>
        /// <returns></returns>
        public ArticleTreeItem GetFirstRecursively(Func<ArticleTreeItem, bool> evaluator)
        {
            // The node itself is tested before its children (pre-order), so a matching ancestor
            // hides any matching descendants.
            if (evaluator(this))
            {
                return this;
            }

            IEnumerable<ArticleTreeItem> children = this.GetChildren();
            if (children != null)
            {
                foreach (ArticleTreeItem child in children)
                {
                    var objectFound = child.GetFirstRecursively(evaluator);
                    if (objectFound != null)
                    {
                        return objectFound;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Gets a list of all objects that evaluate to true when put through the supplied
        /// evaluator method.
        /// </summary>
        /// <param name="evaluator"></param>
        /// <returns></returns>
        public IEnumerable<ArticleTreeItem> GetAllRecursively(Func<ArticleTreeItem, bool> evaluator)
        {
            // Builds a new list at every level, so cost grows with tree depth times size. The
            // result is a List, in pre-order.
            List<ArticleTreeItem> objects = new List<ArticleTreeItem>();

            if (evaluator(this))
            {
                objects.Add(this);
            }

            IEnumerable<ArticleTreeItem> children = this.GetChildren();
            if (children != null)
            {
                foreach (ArticleTreeItem child in children)
                {
                    var childObjects = child.GetAllRecursively(evaluator);
                    objects.AddRange(childObjects);
                }
            }

            return objects;
        }

        /// <summary>
        /// Executes the specified method now, and then on all children.
        /// </summary>
        /// <param name="action"></param>
        public void ExecuteRecursively(Action<ArticleTreeItem> action)
        {
            // Pre-order: the action runs on a parent before its children, which is what lets
            // InitializeParentPointers set children as it descends.
            action(this);

            IEnumerable<ArticleTreeItem> children = GetChildren();
            if (children != null)
            {
                foreach (ArticleTreeItem child in children)
                {
                    child.ExecuteRecursively(action);
                }
            }
        }
    }
}
