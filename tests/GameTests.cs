using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Interop;
using Xunit;

namespace CowsNBulls.Tests
{
    // The game's state is static, so the tests stay in one class and run one at a time.
    public class GameTests
    {
        static readonly string[] Letters = Enumerable.Range('A', 26).Select(c => ((char)c).ToString()).ToArray();
        /// <summary>
        /// xUnit builds a new class instance for each test, so every test starts with a freshly
        /// constructed App and plug-in.
        /// </summary>
        readonly BrowserPlugin plugin = new BrowserPlugin(() => new App());

        string[] Screen()
        {
            // Every shown line ends with a line break, so the last element of this array is always
            // empty.
            return plugin.Screen().Split(Environment.NewLine);
        }

        void Guess(string word)
        {
            plugin.Act("type " + word);
            plugin.Act("key Enter");
        }

        static void SetWordToGuess(string word)
        {
            typeof(Page).GetField("WordToGuess", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, word);
        }

        [Fact]
        public void StartShowsMaskedWordFocusedEmptyGuessBoxAndActiveLetters()
        {
            string[] screen = Screen();
            // A fresh game shows the title, the masked word, an empty guess box, an empty chance
            // line, then the first letter image.
            Assert.Equal(new[] { "Cows N Bulls", "Word to guess: XXXX", "", "", "ActiveA" }, screen.Take(5));
            Assert.All(Letters, letter => Assert.Contains("Active" + letter, screen));
            Assert.DoesNotContain(screen, line => line.StartsWith("InActive"));
            plugin.Act("type ab");
            Assert.Equal("ab", Screen()[2]);
        }

        [Fact]
        public void GuessImageShowsAtFourCharactersOnlyAndItsClickScores()
        {
            SetWordToGuess("word");
            plugin.Act("type doo");
            Assert.DoesNotContain("GuessImage", Screen());
            plugin.Act("type r");
            Assert.Contains("GuessImage", Screen());
            plugin.Act("click GuessImage");
            // Against WORD, DOOR has its O in place (1B) while D and R sit elsewhere (2C). The box
            // is emptied after scoring.
            Assert.Equal(new[] { "", "1/8", "DOOR 1B 2C #FF7F7F00" }, Screen().Skip(2).Take(3));
            plugin.Act("type caves");
            plugin.Act("key Enter");
            // Five letters and Enter do not score: the box keeps its text and the count stays at
            // 1/8.
            Assert.Equal(new[] { "caves", "1/8", "DOOR 1B 2C #FF7F7F00", "ActiveA" }, Screen().Skip(2).Take(4));
        }

        [Fact]
        public void GuessesScoreAsTheRulesTextSays()
        {
            SetWordToGuess("word");
            string[] rows = { "CAVE 0B 0C #FFFF0000", "DOOR 1B 2C #FF7F7F00", "ODOR 0B 3C #FF9F5F00", "WOOD 3B 0C #FF3FBF00" };
            for (int i = 0; i < rows.Length; i++)
            {
                Guess(rows[i].Substring(0, 4).ToLower());
                // After guess i+1 the chance line reads i+1/8 with all rows so far beneath it;
                // WOOD gives 3B 0C because WORD's only O is already a bull.
                Assert.Equal(new[] { $"{i + 1}/8" }.Concat(rows.Take(i + 1)), Screen().Skip(3).Take(i + 2));
            }
            string[] screen = Screen();
            Assert.All(Letters, letter => Assert.Contains(("CAVE".Contains(letter) ? "InActive" : "Active") + letter, screen));
            // On an array this compares whole lines, so InActiveC does not count as ActiveC.
            Assert.DoesNotContain("ActiveC", screen);
        }

        [Fact]
        public void FourBullsWinShowsTheWordAndAgainAndEndsInput()
        {
            SetWordToGuess("word");
            Guess("word");
            string[] screen = Screen();
            Assert.Equal(new[] { "Cows N Bulls", "Word to guess: WORD", "Yay.. you did it!!", "WORD 4B 0C #FF00FF00", "Again" }, screen.Take(5));
            Guess("door");
            Assert.Equal(screen, Screen());
        }

        [Fact]
        public void InvalidEntryUsesAChanceAndEightMissesLoseUntilAgain()
        {
            string[] start = Screen();
            SetWordToGuess("word");
            Guess("wodr");
            // WODR is listed as an invalid entry at 0B 0C in black, and it still uses the first
            // chance.
            Assert.Equal(new[] { "1/8; Invalid entry", "WODR 0B 0C #FF000000" }, Screen().Skip(3).Take(2));
            for (int i = 2; i <= 8; i++)
            {
                Guess("cave");
            }
            string[] screen = Screen();
            Assert.Equal(new[] { "Word to guess: WORD", "Sorry.. try again." }, screen.Skip(1).Take(2));
            plugin.Act("click AgainButton");
            Assert.Equal(start, Screen());
        }

        [Fact]
        public void WinOnTheEighthGuessIsAWinAndTheGuessIsReadInAnyCase()
        {
            SetWordToGuess("word");
            for (int i = 1; i <= 7; i++)
            {
                Guess("wood");
            }
            Guess("WORD");
            Assert.Equal("Yay.. you did it!!", Screen()[2]);
        }

        [Fact]
        public void RulesButtonShowsAndHidesTheRules()
        {
            plugin.Act("click RulesButton");
            Assert.Contains(Screen(), line => line.StartsWith("1.  Aim is to find the 4-letter word"));
            plugin.Act("click RulesButton");
            // Once the rules are hidden, the Rules button's own text is the last non-empty line;
            // the filter skips the empty tail.
            Assert.Equal("Rules", Screen().Last(line => line.Length > 0));
        }

        [Fact]
        public void LetterClicksGreyOutAndRestore()
        {
            // The screen shows a letter image by its name, Active or InActive plus the letter; a
            // click raises MouseLeftButtonUp on it.
            plugin.Act("click ActiveQ");
            Assert.Contains("InActiveQ", Screen());
            Assert.DoesNotContain("ActiveQ", Screen());
            plugin.Act("click InActiveQ");
            Assert.Contains("ActiveQ", Screen());
            Assert.DoesNotContain("InActiveQ", Screen());
        }

        [Fact]
        public void ErrorInAHandlerIsReportedToThePage()
        {
            TextWriter standardError = Console.Error;
            var page = new StringWriter();
            Console.SetError(page);
            SetWordToGuess("wor");
            Guess("word");
            Console.SetError(standardError);
            string script = page.ToString().TrimEnd();
            Assert.StartsWith("throw new Error(\"Unhandled Error in Silverlight 2 Application ", script);
            Assert.EndsWith("\");", script);
            // The first 17 characters are throw new Error( with its opening quote and the last
            // three are the closing quote, bracket and semicolon, so only the message between them
            // is checked.
            Assert.DoesNotContain(script[17..^3], c => c == '"' || c == '\n' || c == '\r');
        }
    }
}
