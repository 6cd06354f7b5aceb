/*
 * Builds a block of CSS rules whose display values come from three named parameters: the kanji,
 * furigana and spaces settings. The kanji setting is first turned into three flags, one for each
 * of the all, some and none knowledge classes. The furigana setting then derives three matching
 * furigana flags from those kanji flags. Each emitted rule picks its display value from one or two
 * of the six flags. The kanji-knowledge-na rules depend only on whether furigana is All, and the
 * require-furigana rules depend only on the kanji flags.
 */
namespace QuaviLio.SatoriReader.Mobile.Razor
{
    using QuaviLio.Meltetec.Common;

    public class _ArticleInitialDisplayCss : RazorBase
    {
        public override void Execute()
        {

			ArticleKanjiSetting kanjiSetting =
				GetNamedParameter<ArticleKanjiSetting>("ArticleKanjiSetting");

			ArticleFuriganaSetting furiganaSetting =
				GetNamedParameter<ArticleFuriganaSetting>("ArticleFuriganaSetting");

			ArticleSpacesSetting spaceSetting =
				GetNamedParameter<ArticleSpacesSetting>("ArticleSpacesSetting");

			// Note: I used ? to swap some of these around, just because DeepScan complained
			// that swapping (X ? X : Y) with (Y ? X : Y) swaps them back.

			bool showAllKanji = false;
			bool showSomeKanji = false;
			bool showNoKanji = false;
			bool showAllFurigana = false;
			bool showSomeFurigana = false;
			bool showNoFurigana = false;

			// The flags build on each other: Knowledge turns on the all and some classes, and
			// Standard adds the none class. A value not listed here keeps all three flags false,
			// the same as None.
			switch (kanjiSetting)
			{
				case ArticleKanjiSetting.None:
					showAllKanji = false;
					showSomeKanji = false;
					showNoKanji = false;
					break;

				case ArticleKanjiSetting.Knowledge:
					showAllKanji = true;
					showSomeKanji = true;
					showNoKanji = false;
					break;

				case ArticleKanjiSetting.Standard:
					showAllKanji = true;
					showSomeKanji = true;
					showNoKanji = true;
					break;
			}

			// Each furigana flag can only be true when its matching kanji flag is true, so
			// furigana is never turned on for a class whose kanji is hidden. For example, kanji
			// Knowledge with furigana All gives all=true, some=true, none=false.
			switch (furiganaSetting)
			{
				case ArticleFuriganaSetting.All:
					showAllFurigana = showAllKanji ? true : false;
					showSomeFurigana = showSomeKanji ? true : false;
					showNoFurigana = showNoKanji ? true : false;
					break;

				// Knowledge keeps the all class off but otherwise copies the kanji flags. With
				// kanji Standard this gives all=false, some=true, none=true.
				case ArticleFuriganaSetting.Knowledge:
					showAllFurigana = false;
					showSomeFurigana = showSomeKanji ? true : false;
					showNoFurigana = showNoKanji ? true : false;
					break;

				case ArticleFuriganaSetting.None:
					showAllFurigana = false;
					showSomeFurigana = false;
					showNoFurigana = false;
					break;
			}

WriteLiteral("    ");

WriteLiteral(".kanji-knowledge-all  .wp.hf .wpt  { display: ");


            // The .wpt element is hidden when that class's kanji is off. It becomes block when
            // furigana is also on, and inline otherwise. Traced for kanji Standard with furigana
            // Knowledge: all gives inline, some gives block, none gives block.
            Write(showAllKanji ? (showAllFurigana ? "block" : "inline") : "none");

WriteLiteral("; }\r\n");

WriteLiteral("    ");

WriteLiteral(".kanji-knowledge-some .wp.hf .wpt  { display: ");


            Write(showSomeKanji ? (showSomeFurigana ? "block" : "inline") : "none");

WriteLiteral("; }\r\n");

WriteLiteral("    ");

WriteLiteral(".kanji-knowledge-none .wp.hf .wpt  { display: ");


            Write(showNoKanji ? (showNoFurigana ? "block" : "inline") : "none");

WriteLiteral("; }\r\n");

WriteLiteral("    ");

WriteLiteral(".kanji-knowledge-all  .wp.hf .wpr  { display: ");


            // The .wpr element is the inverse of .wpt visibility: it shows inline only when the
            // kanji for that class is hidden.
            Write(showAllKanji ? "none" : "inline");

WriteLiteral("; }\r\n");

WriteLiteral("    ");

WriteLiteral(".kanji-knowledge-some .wp.hf .wpr  { display: ");


            Write(showSomeKanji ? "none" : "inline");

WriteLiteral("; }\r\n");

WriteLiteral("    ");

WriteLiteral(".kanji-knowledge-none .wp.hf .wpr  { display: ");


            Write(showNoKanji ? "none" : "inline");

WriteLiteral("; }\r\n");

WriteLiteral("    ");

WriteLiteral(".kanji-knowledge-all  .wp.hf .fg   { display:");


            // The .fg element is block when shown. Together with the inline-block container set
            // below, this stacks it with a block .wpt inside one word.
            Write(showAllFurigana ? "block" : "none");

WriteLiteral("; }\r\n");

WriteLiteral("    ");

WriteLiteral(".kanji-knowledge-some .wp.hf .fg   { display:");


            Write(showSomeFurigana ? "block" : "none");

WriteLiteral("; }\r\n");

WriteLiteral("    ");

WriteLiteral(".kanji-knowledge-none .wp.hf .fg   { display:");


            Write(showNoFurigana ? "block" : "none");

WriteLiteral("; }\r\n");

WriteLiteral("    ");

WriteLiteral(".kanji-knowledge-all  .wp.hf { display: ");


            // The container becomes inline-block only when furigana shows for that class, so its
            // block children stay inside the word and do not break the line.
            Write(showAllFurigana ? "inline-block" : "inline");

WriteLiteral("; }\r\n");

WriteLiteral("    ");

WriteLiteral(".kanji-knowledge-some .wp.hf { display: ");


            Write(showSomeFurigana ? "inline-block" : "inline");

WriteLiteral("; }\r\n");

WriteLiteral("    ");

WriteLiteral(".kanji-knowledge-none .wp.hf { display: ");


            Write(showNoFurigana ? "inline-block" : "inline");

WriteLiteral("; }\r\n");


			// The kanji-knowledge-na rules ignore the kanji setting completely. They show furigana
			// only for the All furigana setting, and .wpr is always hidden for them.
			bool showRegardlessOfKanjiSetting = (furiganaSetting == ArticleFuriganaSetting.All);

WriteLiteral("    ");

WriteLiteral(".kanji-knowledge-na .wp.hf        { display: ");


            Write(showRegardlessOfKanjiSetting ? "inline-block" : "inline");

WriteLiteral("; }\r\n");

WriteLiteral("    ");

WriteLiteral(".kanji-knowledge-na .wp.hf .fg    { display: ");


            Write(showRegardlessOfKanjiSetting ? "block" : "none");

WriteLiteral("; }\r\n");

WriteLiteral("    ");

WriteLiteral(".kanji-knowledge-na .wp.hf .wpt   { display: ");


            Write(showRegardlessOfKanjiSetting ? "block" : "inline");

WriteLiteral("; }\r\n");

WriteLiteral("    ");

WriteLiteral(".kanji-knowledge-na .wp.hf .wpr   { display: none; }\r\n");

WriteLiteral("    ");

// These rules have one more class than the earlier .wp.hf rules, so under CSS specificity they
// win. Furigana then shows wherever kanji shows for that class, whatever the furigana setting is.
WriteLiteral(".require-furigana .kanji-knowledge-all  .wp.hf { display: ");


            Write(showAllKanji ? "inline-block" : "inline");

WriteLiteral("; }\r\n");

WriteLiteral("    ");

WriteLiteral(".require-furigana .kanji-knowledge-some .wp.hf { display: ");


            Write(showSomeKanji ? "inline-block" : "inline");

WriteLiteral("; }\r\n");

WriteLiteral("    ");

WriteLiteral(".require-furigana .kanji-knowledge-none .wp.hf { display: ");


            Write(showNoKanji ? "inline-block" : "inline");

WriteLiteral("; }\r\n");

WriteLiteral("    ");

WriteLiteral(".require-furigana .kanji-knowledge-all   .wp.hf .fg  { display: ");


            Write(showAllKanji ? "block" : "none");

WriteLiteral("; }\r\n");

WriteLiteral("    ");

WriteLiteral(".require-furigana .kanji-knowledge-some  .wp.hf .fg  { display: ");


            Write(showSomeKanji ? "block" : "none");

WriteLiteral("; }\r\n");

WriteLiteral("    ");

WriteLiteral(".require-furigana .kanji-knowledge-none  .wp.hf .fg  { display: ");


            Write(showNoKanji ? "block" : "none");

WriteLiteral("; }\r\n");

WriteLiteral("    ");

WriteLiteral(".space { display: ");


            // Space elements appear only for the Words setting; every other value hides them.
            Write(spaceSetting == ArticleSpacesSetting.Words ? "inline-block" : "none");

WriteLiteral("; }\r\n");

WriteLiteral("\r\n");

        }
    }
}
