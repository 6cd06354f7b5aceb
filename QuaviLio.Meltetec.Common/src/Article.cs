/*
 * Root of the article tree (Article > Paragraph > Sentence > Run > Word or NonWord > WordPart),
 * with operations that walk it through the recursive helpers inherited from ArticleTreeItem.
 * Sentences and words refer to the article-level Notes by ID, and notes can refer to Special items
 * through markers in their discussion text. Both kinds of lookup go through dictionaries that are
 * built the first time they are needed and then kept on the instance. Several methods copy one
 * sentence into a new standalone Article that carries only the notes and special items it
 * references. Parent links aren't serialized, so InitializeParentPointers must run before any code
 * climbs from a word to its sentence.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace QuaviLio.Meltetec.Common
{
    /// <summary>
    /// The root of an article.
    /// </summary>
    public class Article : ArticleTreeItem
    {
        #region Properties

        // The article code
        [JsonProperty(PropertyName = "code", Order = 20)]
        public string Code { get; set; }

        /// <summary>
        /// Copied unchanged into every single-sentence article built by WrapSentenceAsNewArticle,
        /// so each one points at the full article's audio.
        /// </summary>
        [JsonProperty(PropertyName = "audioUrl", Order = 21)]
        public string AudioUrl { get; set; }

        [JsonProperty(PropertyName = "paragraphs", Order = 22)]
        public List<Paragraph> Paragraphs { get; set; }

        /// <summary>
        /// Article-level pool of notes; sentences and words refer to them through NoteIDs, which
        /// are resolved via the cached notesByID dictionary.
        /// </summary>
        [JsonProperty(PropertyName = "notes", Order = 23)]
        public List<Note> Notes { get; set; }

        /// <summary>
        /// Left out of the JSON when null; entries are found by ID from markers in note
        /// discussions.
        /// </summary>
        [JsonProperty(PropertyName = "special", Order = 30, NullValueHandling = NullValueHandling.Ignore)]
        public List<SpecialItem> Special { get; set; }

        #endregion

        /// <summary>
        /// Alphabet for GenerateArticleItemID: the 52 ASCII letters and no digits.
        /// </summary>
        private static string ARTICLE_ITEM_ID_CHARACTERS = "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ";

        /// <summary>
        /// The root's children are the paragraphs, so every inherited recursive walk starts from
        /// them; a null list stops the walk at the root.
        /// </summary>
        public override IEnumerable<ArticleTreeItem> GetChildren()
        {
            return Paragraphs;
        }

        /// <summary>
        /// Annotates all the words whose kanji don't appear in knownKanji.
        /// </summary>
        /// <param name="knownKanji">Kanji that should be considered fully known and therefore
        /// not require a visual annotation.</param>
        public void AnnotateKanjiKnowledge(HashSet<string> knownKanji)
        {
            // Visits every node, but only Word nodes change: each one's KanjiKnowledge is replaced
            // by the value KanjiUtilities computes against knownKanji.
            Action<ArticleTreeItem> action = (current) =>
            {
                if (current is Word)
                {
                    Word word = (Word) current;
                    word.KanjiKnowledge = KanjiUtilities.GetKanjiKnowledge(word, knownKanji);
                }
            };
            ExecuteRecursively(action);
        }

        /// <summary>
        /// Gets a list of all the dictionary entries that are contextually mandatory 
        /// for this article.
        /// </summary>
        /// <returns></returns>
        public List<ArticleDictionaryEntry> GetArticleDictionaryEntries()
        {
            List<ArticleDictionaryEntry> entriesWithDupes = new List<ArticleDictionaryEntry>();
            // With no notes no word can produce an entry, so this returns before any parent
            // pointers or caches are built.
            if (Notes == null || Notes.Count == 0)
            {
                return entriesWithDupes;
            }

            // Parent links are required because each word climbs Word > Run > Sentence through
            // word.Parent?.Parent below, and deserialization leaves them unset.
            InitializeParentPointers();
            InitializeNoteDictionary();

            foreach (Word word in GetAllWords())
            {
                Sentence sentence = (Sentence) word.Parent?.Parent;
                // Words that are not under a run inside a sentence are skipped rather than
                // reported.
                if (sentence == null)
                {
                    continue;
                }

                foreach (Note note in GetRelatedNotes(word))
                {
                    if (note.Type != NoteType.DictionaryEntry)
                    {
                        continue;
                    }

                    if (note.DictionaryEntry == null)
                    {
                        continue;
                    }

                    // If there aren't any visible context senses on this note, ignore it 
                    int contextSenseCount = note.DictionaryEntry.Senses.Where(s => s.IsContextSense).Count();
                    if (contextSenseCount == 0)
                    {
                        continue;
                    }

                    // Only the first context sense is recorded, so an entry whose context senses
                    // are s2 and s5 gets SenseID s2.
                    ArticleDictionaryEntry entry = new ArticleDictionaryEntry()
                    {
                        ArticleCode = this.Code,
                        EntryID = note.DictionaryEntry.ID,
                        SenseID = note.DictionaryEntry.Senses.Where(s => s.IsContextSense).First().ID,
                        SentenceID = sentence.ID
                    };
                    entriesWithDupes.Add(entry);
                }
            }

            // The same entry, sense and sentence can come from several words, e.g. two words in
            // one sentence linking the same note. Grouping on the joined key keeps the first of
            // each and preserves order.
            List <ArticleDictionaryEntry> entriesWithoutDupes = entriesWithDupes
                .GroupBy(i => i.EntryID + "___" + i.SenseID + "___" + i.SentenceID)
                .Select(g => g.First())
                .ToList();

            return entriesWithoutDupes;
        }

        /// <summary>
        /// Gets all the sentences in the article.
        /// </summary>
        /// <returns></returns>
        public List<Sentence> GetAllSentences()
        {
            // The walk is preorder, so sentences come out in document order: paragraph by
            // paragraph, then by position within each paragraph.
            return GetAllRecursively((item) => item is Sentence).Select((i) => (Sentence) i).ToList();
        }

        /// <summary>
        /// Gets a list of all sentences in the article, each one wrapped in its own new article. This is
        /// useful for generating audio for each one separately.
        /// </summary>
        /// <returns></returns>
        public List<Article> GetSentencesAsIndividualArticles()
        {
            List<Article> articles = new List<Article>();
            
            // Walks Paragraphs and then Sentences directly rather than recursively, wrapping each
            // sentence in its own new article.
            foreach (Paragraph paragraph in this.Paragraphs)
            {
                foreach (Sentence sentence in paragraph.Sentences)
                {
                    Article newArticle = WrapSentenceAsNewArticle(sentence);
                    articles.Add(newArticle);
                }
            }

            return articles;
        }

        /// <summary>
        /// Gets an article that contains just the specified sentence.
        /// </summary>
        /// <param name="sentenceID"></param>
        /// <returns></returns>
        public Article GetSentenceAsIndividualArticle(string sentenceID)
        {
            // Takes the first sentence in document order with this ID and returns null when none
            // matches.
            Sentence sentence = (Sentence) GetFirstRecursively((item) => item is Sentence && item.ID == sentenceID);
            if (sentence != null)
            {
                return WrapSentenceAsNewArticle(sentence);
            }

            return null;
        }

        /// <summary>
        /// Gets an ArticleSentence object for a sentence ID inside this article.
        /// </summary>
        /// <param name="sentenceID"></param>
        /// <returns></returns>
        public ArticleSentence GetSentenceAsArticleSentence(string sentenceID, bool calculateContainingArticleChecksum)
        {
            if (sentenceID == null)
            {
                return null;
            }

            List<Sentence> allSentences = GetAllSentences();
            Sentence targetSentence = null;
            // Stays -1 when no later sentence starts after the target, for example when the target
            // is the last sentence.
            float endTime = -1;

            for (int i = 0; i < allSentences.Count; i++)
            {
                Sentence current = allSentences[i];

                // Only the first sentence with this ID becomes the target; after that, later
                // sentences are scanned only to find the end time.
                if (targetSentence == null && current.ID == sentenceID)
                {
                    targetSentence = current;
                    continue;
                }

                if (targetSentence != null)
                {
                    // Sentences that share the target's start position are passed over. With
                    // positions 1.0, 3.5, 3.5 and 6.0 and the second sentence as target, endTime
                    // becomes 6.0.
                    if (current.AudioPosition > targetSentence.AudioPosition)
                    {
                        // Find the next sentence, if it's later in the audio
                        // then use its position as the end time.
                        endTime = current.AudioPosition;
                        break;
                    }
                }
            }

            if (targetSentence == null)
            {
                return null;
            }

            // Expression holds the JSON of a one-sentence article that carries only the notes and
            // special items this sentence references.
            string articleSentenceSerialized = WrapSentenceAsNewArticle(targetSentence).ToJson();
            // The checksum of the whole article is computed only when the caller asks for it.
            string containingArticleChecksum = calculateContainingArticleChecksum ? this.ToChecksum() : null;

            ArticleSentence articleSentence = new ArticleSentence()
            { 
                ArticleCode = this.Code,
                SentenceID = sentenceID,
                FullArticleContentChecksum = containingArticleChecksum,
                AudioStartTime = targetSentence.AudioPosition,
                AudioEndTime = endTime,
                Expression = articleSentenceSerialized
            };

            return articleSentence;
        }

        /// <summary>
        /// Gets all the words in the article.
        /// </summary>
        /// <returns></returns>
        public IEnumerable<Word> GetAllWords()
        {
            Func<ArticleTreeItem, bool> evaluator = (current) =>
            {
                return current is Word;
            };

            // Every Word node in preorder, each cast back from ArticleTreeItem.
            return GetAllRecursively(evaluator).Select((wr) => (Word)wr);
        }

        /// <summary>
        /// Gets a SpecialItem with the specified ID.
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public SpecialItem GetSpecialItem(string id)
        {
            // The ID map is built the first time it is needed and reused afterwards, so later
            // changes to Special are not seen here.
            InitializeSpecialItemDictionary();
            if (specialItemsByID.ContainsKey(id))
            {
                return specialItemsByID[id];
            }

            return null;
        }

        /// <summary>
        /// Gets any sentences or words in the article that point to the specified note ID.
        /// </summary>
        /// <returns></returns>
        public List<ArticleTreeItem> GetNoteReferencers(string noteID)
        {
            // Checks NoteIDs on both sentences and words, treats a null list as no reference, and
            // returns matches in document order.
            return GetAllRecursively((item) =>
            {
                if (item is Sentence)
                {
                    return (((Sentence) item).NoteIDs?.Contains(noteID) ?? false);
                }
                else if (item is Word)
                {
                    return (((Word) item).NoteIDs?.Contains(noteID) ?? false);
                }
                return false;
            }).ToList();
        }

        private Article WrapSentenceAsNewArticle(Sentence sentence)
        {
            // Notes are gathered from the sentence and all its words; special items come from
            // markers in those notes' discussions.
            List<Note> notes = GetRelatedNotes(sentence);
            List<SpecialItem> specialItems = GetRelatedSpecialItems(notes);

            // The wrapper article and paragraph get fresh IDs. The sentence keeps its own ID and
            // is the same instance, not a copy, so it now sits in both trees.
            Article newArticle = new Article()
            {
                ID = GenerateArticleItemID(),
                AudioUrl = this.AudioUrl,
                Notes = notes,
                Special = specialItems,
                Paragraphs = new List<Paragraph>(),
            };

            // The wrapper paragraph takes no type from the source paragraph.
            Paragraph paragraph = new Paragraph()
            {
                ID = GenerateArticleItemID(),
                Type = ParagraphType.NotSet,
                Sentences = new List<Sentence>()
            };
            newArticle.Paragraphs.Add(paragraph);
            paragraph.Sentences.Add(sentence);

            return newArticle;
        }

        /// <summary>
        /// Gets all notes that are pointed to by the specified sentence.
        /// </summary>
        /// <param name="sentence"></param>
        /// <returns></returns>
        private List<Note> GetRelatedNotes(Sentence sentence)
        {
            List<string> noteIDs = new List<string>();

            // Collects IDs from the sentence and from every word under it; duplicates are left for
            // GetNotes to remove.
            Action<ArticleTreeItem> actor = (current) =>
            {
                List<string> currentNoteIDs = null;

                if (current is Sentence)
                {
                    currentNoteIDs = ((Sentence) current).NoteIDs;
                }
                else if (current is Word)
                {
                    currentNoteIDs = ((Word) current).NoteIDs;
                }

                if (currentNoteIDs != null)
                {
                    noteIDs.AddRange(currentNoteIDs);
                }
            };

            sentence.ExecuteRecursively(actor);

            return GetNotes(noteIDs);
        }

        /// <summary>
        /// Gets all notes that are pointed to by the specified word.
        /// </summary>
        /// <param name="word"></param>
        /// <returns></returns>
        private List<Note> GetRelatedNotes(Word word)
        {
            List<string> noteIDs = new List<string>();
            // A null word or a null NoteIDs list gives an empty result.
            if (word != null && word.NoteIDs != null && word.NoteIDs != null)
            {
                noteIDs.AddRange(word.NoteIDs);
            }

            return GetNotes(noteIDs);
        }

        /// <summary>
        /// Gets a list of notes for the specified IDs.
        /// </summary>
        /// <param name="noteIDs"></param>
        /// <returns></returns>
        private List<Note> GetNotes(IEnumerable<string> noteIDs)
        {
            InitializeNoteDictionary();
            // Distinct keeps the first occurrence of each ID, so notes come back in order of first
            // reference; IDs with no matching note are dropped.
            IEnumerable<string> distinctNoteIDs = noteIDs.Distinct();

            List<Note> notes = new List<Note>();
            foreach (string noteID in distinctNoteIDs)
            {
                if (notesByID.ContainsKey(noteID))
                {
                    Note note = notesByID[noteID];
                    notes.Add(note);
                }
            }

            return notes;
        }

        /// <summary>
        /// Gets a list of all special items that are referenced by the specified notes.
        /// </summary>
        /// <param name="notes"></param>
        /// <returns></returns>
        private List<SpecialItem> GetRelatedSpecialItems(List<Note> notes)
        {
            List<SpecialItem> specialItems = new List<SpecialItem>();
            List<string> specialItemIDs = new List<string>();

            foreach (Note note in notes)
            {
                // Finds markers of the form ::::id:::: in the discussion and trims whitespace from
                // each ID; a null discussion yields no markers.
                IEnumerable<string> referencedSpecialItemIDs = SpecialItem.GetSpecialItemReferences(note.Discussion).Select(r => r.ID);
                specialItemIDs.AddRange(referencedSpecialItemIDs);
            }

            InitializeSpecialItemDictionary();
            // Each referenced item is added once, in order of first mention, and IDs with no
            // matching item are dropped.
            foreach (string specialItemID in specialItemIDs.Distinct())
            {
                if (specialItemsByID.ContainsKey(specialItemID))
                {
                    SpecialItem specialItem = specialItemsByID[specialItemID];
                    specialItems.Add(specialItem);
                }
            }

            return specialItems;
        }

        /// <summary>
        /// Lookup cache for notes by ID; InitializeNoteDictionary fills it once and never rebuilds
        /// it, so later edits to Notes are not seen.
        /// </summary>
        private Dictionary<string, Note> notesByID;

        private void InitializeNoteDictionary()
        {
            if (notesByID == null)
            {
                notesByID = GetNoteDictionary();
            }
        }

        /// <summary>
        /// Lookup cache for special items by ID, filled once by InitializeSpecialItemDictionary.
        /// </summary>
        private Dictionary<string, SpecialItem> specialItemsByID;

        private void InitializeSpecialItemDictionary()
        {
            if (specialItemsByID == null)
            {
                specialItemsByID = GetSpecialItemDictionary();
            }
        }

        /// <summary>
        /// In a preorder walk each node sets itself as Parent of its children, so after one pass
        /// every node except the root has a parent. Leaves return null children and are skipped.
        /// </summary>
        public void InitializeParentPointers()
        {
            Action<ArticleTreeItem> action = (current) =>
            {
                IEnumerable<ArticleTreeItem> children = current.GetChildren();
                if (children != null)
                {
                    foreach (ArticleTreeItem child in children)
                    {
                        child.Parent = current;
                    }
                }
            };
            ExecuteRecursively(action);
        }

        private Dictionary<string, Note> GetNoteDictionary()
        {
            Dictionary<string, Note> notesByID = new Dictionary<string, Note>();
            if (Notes != null)
            {
                foreach (Note note in this.Notes)
                {
                    // Duplicate IDs are invalid data, but ignored.
                    if (!notesByID.ContainsKey(note.ID))
                    {
                        notesByID[note.ID] = note;
                    }
                }
            }
            
            return notesByID;
        }

        private Dictionary<string, SpecialItem> GetSpecialItemDictionary()
        {
            Dictionary<string, SpecialItem> specialItemsByID = new Dictionary<string, SpecialItem>();
            if (Special != null)
            {
                foreach (SpecialItem specialItem in this.Special)
                {
                    // Duplicate IDs are invalid data, but ignored.
                    if (!specialItemsByID.ContainsKey(specialItem.ID))
                    {
                        specialItemsByID[specialItem.ID] = specialItem;
                    }
                }
            }

            return specialItemsByID;
        }

        /// <summary>
        /// Generates a random article object ID.
        /// </summary>
        /// <returns></returns>
        public static string GenerateArticleItemID()
        {
            // Asks RandomUtilities for a 20-character string drawn from
            // ARTICLE_ITEM_ID_CHARACTERS.
            return RandomUtilities.NextString(20, ARTICLE_ITEM_ID_CHARACTERS);
        }

        /// <summary>
        /// Builds an article from plain text, one paragraph per string.
        /// </summary>
        public static Article FromText(IEnumerable<string> paragraphs, bool trim)
        {
            if (trim)
            {
                // Select is lazy, so trimming happens as the loop below reads each paragraph.
                // Whitespace and the ideographic space are stripped from both ends.
                paragraphs = paragraphs.Select((i) =>
                {
                    return i.Trim().Trim( '　');
                });
            }

            var article = new Article();
            article.Paragraphs = new List<Paragraph>();
            article.ID = Article.GenerateArticleItemID();

            // Each input string becomes a Paragraph holding one Sentence, one Run and one NonWord
            // with the whole text. Every node gets a fresh ID, and parent pointers are not set.
            foreach (string paragraph in paragraphs)
            {
                var nonWord = new NonWord(paragraph);
                nonWord.ID = Article.GenerateArticleItemID();

                var run = new Run();
                run.ID = Article.GenerateArticleItemID();
                run.Parts = new List<RunPart>();
                run.Parts.Add(nonWord);

                var sentence = new Sentence();
                sentence.ID = Article.GenerateArticleItemID();
                sentence.Runs = new List<Run>();
                sentence.Runs.Add(run);

                var paragraphObj = new Paragraph();
                paragraphObj.ID = Article.GenerateArticleItemID();
                paragraphObj.Sentences = new List<Sentence>();
                paragraphObj.Sentences.Add(sentence);

                article.Paragraphs.Add(paragraphObj);
            }

            return article;
        }
    }
}
