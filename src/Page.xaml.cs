/*
 * Runs a four-letter word-guessing game. A word list is read from an XML file when the page is
 * built, and each round picks one word at random, scores each guess as bulls and cows, and ends on
 * a full match or after eight guesses. The constructor hides the play area and plays a header
 * animation; its Completed handler reveals the controls and starts the first round through
 * InitializeGame, which the Again button also calls. Guesses come from GuessBox_KeyUp or a click
 * on the guess image, both leading to ProcessGuess, which scores with CalculateBullsAndCows, adds
 * a coloured line to GuessList and checks for the end of the round. Round state lives in static
 * fields, and the letter grid pairs an Active and an InActive image per letter, swapped by name.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Xml;
using System.Collections.Generic;
using System.Windows.Browser;
using System.Text;

namespace CowsNBulls
{
    public partial class Page : UserControl
    {
        #region PrivateMembers

        /// <summary>
        /// Number of guesses a round allows; ProcessGuess ends the round when NumOfChances reaches
        /// it.
        /// </summary>
        private const short TotalChances = 8;
        /// <summary>
        /// Round state is static, so it is shared by every Page instance; App creates one Page.
        /// </summary>
        static private bool EndGameFlag;
        static private short NumOfChances;
        static private string WordToGuess;
        /// <summary>
        /// Filled by LoadWords when the instance field initializers run, before the constructor
        /// body, so the list exists before any round starts.
        /// </summary>
        readonly List<string> WordList = LoadWords();

        #endregion

        #region UserDefinedFunctions

        /// <summary>
        /// Builds the rules text, subscribes the storyboard handlers and collapses everything but
        /// the header before starting its animation; the round starts only when that animation
        /// completes.
        /// </summary>
        public Page()
        {
            InitializeComponent();

            RulesButton.Resources.Add("StaticResource","RulesButtonTemplate");

            StringBuilder tmpstring = new StringBuilder();
            tmpstring.Append("1.  Aim is to find the 4-letter word assumed by the computer in eight chances.\n");
            tmpstring.Append("2.  Bulls correspond to the number of common letters in the correct position compared between your guess and the computers' word.\n");
            tmpstring.Append("3.  Cows correspond to the number of common letters in the incorrect position compared between your guess and the computers' word.\n");
            tmpstring.Append("4.  Bulls are counted first and those letters are not counted for cows.\n\n");
            tmpstring.Append("Example: Word assumed by computer: WORD\n");
            tmpstring.Append("Guess 1: CAVE Clue: 0B 0C (no common letters)\n");
            tmpstring.Append("Guess 2: DOOR Clue: 1B 2C (bull for 'O' and cows for 'D' and 'R')\n");
            tmpstring.Append("Guess 3: ODOR Clue: 0B 3C (cows for 'O', 'D' and 'R')\n");
            tmpstring.Append("Guess 4: WOOD Clue: 3B 0C (bulls for 'W', 'O' and 'D')\n");
            tmpstring.Append("Guess 5: WORD -- Yay, you did it!!\n");
            tmpstring.Append("PS: Words incorrectly marked as 'Invalid entry', please let me know (email:us@wordgame.example subject:CowsNBulls new word).");

            GameRules.Text = tmpstring.ToString();

            // The handlers are attached before HeaderStoryboard.Begin so its Completed event,
            // which starts the first round, is not missed.
            this.HideRulesStoryboard.Completed += new System.EventHandler(HideRulesStoryboard_Completed);
            this.HeaderStoryboard.Completed += new System.EventHandler(HeaderStoryboard_Completed);

            // GuessBox gets zero height here and 24 in InitializeGame; showing the rules later
            // raises the layout to 600.
            LayoutRoot.Height = 350;
            GuessBox.Height = 0;
            WordToGuessBlock.Visibility = Visibility.Collapsed;
            GuessImage.Visibility = Visibility.Collapsed;
            AgainButton.Visibility = Visibility.Collapsed;
            GuessList.Visibility = Visibility.Collapsed;
            MessageBlock.Visibility = Visibility.Collapsed;
            AlphabetGrid.Visibility = Visibility.Collapsed;
            RulesGrid.Visibility = Visibility.Collapsed;
            RectangleGradient.Visibility = Visibility.Collapsed;

            HeaderStoryboard.Begin();
        }

        private void InitializeGame()
        {

            Random rndAssumedWord = new Random();
            // A new Random per round, seeded from the clock. The chosen word is lowercased because
            // guesses are lowercased before comparison.
            WordToGuess = WordList[rndAssumedWord.Next(WordList.Count)].ToLower();
            AgainButton.Visibility = Visibility.Collapsed;
            EndGameFlag = false;
            NumOfChances = 0;
            GuessImage.Visibility = Visibility.Collapsed;
            MessageBlock.Text = string.Empty;
            WordToGuessBlock.Text = string.Format("Word to guess: XXXX");
            GuessList.Items.Clear();
            GuessList.Visibility = Visibility.Collapsed;
            RectangleGradient.Visibility = Visibility.Collapsed;

            // Hiding every InActive image and showing every Active one clears letters marked in
            // the previous round.
            HideInactiveAlphabets();
            ShowActiveAlphabets();

            GuessBox.Visibility = Visibility.Visible;
            GuessBox.Height = 24;
            GuessBox.Text = string.Empty;
            GuessBox.Focus();
        }

        /// <summary>
        /// Collects the inner XML of each element named word, in document order, from the file at
        /// the relative path; duplicates are kept and nothing is trimmed or lowercased.
        /// </summary>
        static List<string> LoadWords()
        {
            List<string> WordList = new List<string>();
            var reader = XmlReader.Create("App_Data/Words.xml");
            {
                while (reader.Read())
                {
                    if (reader.NodeType == XmlNodeType.Element && reader.Name == "word")
                    {
                        WordList.Add(reader.ReadInnerXml());
                    }
                }
                reader.Close();
            }

            return WordList;
        }

        private void HideInactiveAlphabets()
        {
            InActiveA.Visibility = Visibility.Collapsed;
            InActiveB.Visibility = Visibility.Collapsed;
            InActiveC.Visibility = Visibility.Collapsed;
            InActiveD.Visibility = Visibility.Collapsed;
            InActiveE.Visibility = Visibility.Collapsed;
            InActiveF.Visibility = Visibility.Collapsed;
            InActiveG.Visibility = Visibility.Collapsed;
            InActiveH.Visibility = Visibility.Collapsed;
            InActiveI.Visibility = Visibility.Collapsed;
            InActiveJ.Visibility = Visibility.Collapsed;
            InActiveK.Visibility = Visibility.Collapsed;
            InActiveL.Visibility = Visibility.Collapsed;
            InActiveM.Visibility = Visibility.Collapsed;
            InActiveN.Visibility = Visibility.Collapsed;
            InActiveO.Visibility = Visibility.Collapsed;
            InActiveP.Visibility = Visibility.Collapsed;
            InActiveQ.Visibility = Visibility.Collapsed;
            InActiveR.Visibility = Visibility.Collapsed;
            InActiveS.Visibility = Visibility.Collapsed;
            InActiveT.Visibility = Visibility.Collapsed;
            InActiveU.Visibility = Visibility.Collapsed;
            InActiveV.Visibility = Visibility.Collapsed;
            InActiveW.Visibility = Visibility.Collapsed;
            InActiveX.Visibility = Visibility.Collapsed;
            InActiveY.Visibility = Visibility.Collapsed;
            InActiveZ.Visibility = Visibility.Collapsed;
        }

        private void ShowActiveAlphabets()
        {
            ActiveA.Visibility = Visibility.Visible;
            ActiveB.Visibility = Visibility.Visible;
            ActiveC.Visibility = Visibility.Visible;
            ActiveD.Visibility = Visibility.Visible;
            ActiveE.Visibility = Visibility.Visible;
            ActiveF.Visibility = Visibility.Visible;
            ActiveG.Visibility = Visibility.Visible;
            ActiveH.Visibility = Visibility.Visible;
            ActiveI.Visibility = Visibility.Visible;
            ActiveJ.Visibility = Visibility.Visible;
            ActiveK.Visibility = Visibility.Visible;
            ActiveL.Visibility = Visibility.Visible;
            ActiveM.Visibility = Visibility.Visible;
            ActiveN.Visibility = Visibility.Visible;
            ActiveO.Visibility = Visibility.Visible;
            ActiveP.Visibility = Visibility.Visible;
            ActiveQ.Visibility = Visibility.Visible;
            ActiveR.Visibility = Visibility.Visible;
            ActiveS.Visibility = Visibility.Visible;
            ActiveT.Visibility = Visibility.Visible;
            ActiveU.Visibility = Visibility.Visible;
            ActiveV.Visibility = Visibility.Visible;
            ActiveW.Visibility = Visibility.Visible;
            ActiveX.Visibility = Visibility.Visible;
            ActiveY.Visibility = Visibility.Visible;
            ActiveZ.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Greys out each letter of Word by collapsing its Active image and showing its InActive
        /// one. Word must be uppercase to match the element names; characters with no matching
        /// element are skipped by the null checks.
        /// </summary>
        private void DisableLetters(string Word)
        {
            for (int i = 0; i < Word.Length; i++)
            {
                Image tmpimg = (Image)FindName(string.Format("Active{0}", Word[i]));
                if (tmpimg != null)
                {
                    tmpimg.Visibility = Visibility.Collapsed;
                }

                tmpimg = (Image)FindName(string.Format("InActive{0}", Word[i]));
                if (tmpimg != null)
                {
                    tmpimg.Visibility = Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// Scores the text in GuessBox, logs it in GuessList and decides whether the round is over.
        /// Every call uses a chance, including an entry not in the word list, which is logged as 0B
        /// 0C in black.
        /// </summary>
        private void ProcessGuess()
        {
            NumOfChances++;
            GuessList.Visibility = Visibility.Visible;
            RectangleGradient.Visibility = Visibility.Visible;

            short BullCount = 0;
            short CowCount = 0;
            SolidColorBrush SolidBrush;

            // Membership is a case-sensitive match of the lowercased guess against the entries as
            // stored, so only entries stored in lowercase can match.
            if (WordList.Contains(GuessBox.Text.ToLower()))
            {
                CalculateBullsAndCows(ref BullCount, ref CowCount);

                MessageBlock.Text = string.Format("{0}/{1}", NumOfChances, TotalChances);
                // With no bulls and no cows, none of the guessed letters occur in the word, so all
                // of them are greyed out in the letter grid.
                if (BullCount == 0 && CowCount == 0)
                {
                    DisableLetters(GuessBox.Text.ToUpper());
                }

                // A bull weighs 1/4 and a cow 1/8, moving the colour from red to green as the
                // score improves: 1B 2C gives 0.5, red 127 and green 127; 4B gives 1.0, pure
                // green; 0B 0C stays pure red.
                double GradientRatio = (BullCount * 1.0 / 4) + (CowCount * 1.0 / 8);
                SolidBrush = new SolidColorBrush()
                {
                    Color = Color.FromArgb(255, (byte)(255 - GradientRatio * 255), (byte)(0 + GradientRatio * 255), 00)
                };
            }
            else
            {
                MessageBlock.Text = string.Format("{0}/{1}; Invalid entry", NumOfChances, TotalChances);
                SolidBrush = new SolidColorBrush()
                {
                    Color = Color.FromArgb(255, 00, 00, 00)
                };
            }

            ListBoxItem LBItemGuessEval = new ListBoxItem()
            {
                Content = string.Format("{0} {1}B {2}C", GuessBox.Text.ToUpper(), BullCount, CowCount),
                Foreground = SolidBrush
            };
            GuessList.Items.Add(LBItemGuessEval);

            GuessImage.Visibility = Visibility.Collapsed;
            GuessBox.Text = string.Empty;
            if (BullCount == 4)
            {
                EndGameFlag = true;
                MessageBlock.Text = "Yay.. you did it!!";
            }
            // This check excludes four bulls, so a correct eighth guess ends the round as a win.
            if (NumOfChances == TotalChances && BullCount != 4)
            {
                EndGameFlag = true;
                MessageBlock.Text = "Sorry.. try again.";
            }
            if (EndGameFlag == false)
            {
                GuessBox.Focus();
            }
            else
            {
                // At the end of the round the input is removed, the hidden word is revealed and
                // Again starts a new round through InitializeGame.
                GuessBox.Visibility = Visibility.Collapsed;
                GuessImage.Visibility = Visibility.Collapsed;
                WordToGuessBlock.Text = string.Format("Word to guess: {0}", WordToGuess.ToUpper());
                AgainButton.Visibility = Visibility.Visible;
                GuessList.Focus();
            }
        }

        /// <summary>
        /// Compares the lowercased GuessBox text with WordToGuess and returns the counts through
        /// the ref parameters, which the caller passes in as zero. Matched positions are
        /// overwritten with a space in both strings, keeping length four, so no letter counts
        /// twice; positions 0 to 3 are read, so both strings need at least four characters.
        /// </summary>
        private void CalculateBullsAndCows(ref short BullCount, ref short CowCount)
        {
            string Guess = GuessBox.Text.ToLower();
            string Word = WordToGuess;

            // An exact match short-circuits to 4B 0C.
            if (Guess == Word)
            {
                BullCount = 4;
                CowCount = 0;
                return;
            }

            //Calculate Bulls
            for (short i = 0; i < 4; i++)
            {
                if (Guess[i] == Word[i])
                {
                    // Blanking the matched letter in both strings keeps it out of the cow pass;
                    // WORD against DOOR blanks the O, leaving "w rd" and "d or".
                    Word = string.Format("{0} {1}", Word.Substring(0, i), Word.Substring(i + 1));
                    Guess = string.Format("{0} {1}", Guess.Substring(0, i), Guess.Substring(i + 1));
                    BullCount++;
                }
            }

            //Calculate Cows
            for (short i = 0; i < 4; i++)
            {
                // Each remaining guess letter takes the first unblanked equal letter of the word.
                // Continuing DOOR against WORD, D matches position 3 and R position 2, while the
                // second O finds no O left, giving 1B 2C.
                if (Guess[i] != ' ')
                {
                    for (short j = 0; j < 4; j++)
                    {
                        if (Word[j] != ' ' && Word[j] == Guess[i])
                        {
                            CowCount++;
                            // Once Guess[i] is blanked, the space check on Word[j] stops further
                            // matches for this letter in the rest of the inner loop.
                            Guess = string.Format("{0} {1}", Guess.Substring(0, i), Guess.Substring(i + 1));
                            Word = string.Format("{0} {1}", Word.Substring(0, j), Word.Substring(j + 1));
                        }
                    }
                }
            }
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Runs once after the opening animation: reveals the game panels, keeps the rules text
        /// hidden and starts the first round.
        /// </summary>
        private void HeaderStoryboard_Completed(object sender, EventArgs e)
        {
            WordToGuessBlock.Visibility = Visibility.Visible;
            MessageBlock.Visibility = Visibility.Visible;
            AlphabetGrid.Visibility = Visibility.Visible;
            RulesGrid.Visibility = Visibility.Visible;
            GameRules.Visibility = Visibility.Collapsed;

            InitializeGame();
        }

        /// <summary>
        /// The rules are collapsed only after the hide animation finishes, so the animation stays
        /// visible while it plays.
        /// </summary>
        private void HideRulesStoryboard_Completed(object sender, EventArgs e)
        {
            GameRules.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Letter images are paired by name, so clicking ActiveX shows InActiveX and the inverse
        /// handler strips In to get back; this lets the player mark letters by hand.
        /// </summary>
        private void ExcludeLetter_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Image TheLetter = (Image)sender;
            TheLetter.Visibility = Visibility.Collapsed;
            Image TheLetterInActive = (Image)FindName(string.Format("In{0}", TheLetter.Name));
            TheLetterInActive.Visibility = Visibility.Visible;
        }

        private void IncludeLetter_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Image TheLetter = (Image)sender;
            TheLetter.Visibility = Visibility.Collapsed;
            // Replace removes every occurrence of In in the name, which for InActiveA yields
            // ActiveA.
            Image TheLetterActive = (Image)FindName(TheLetter.Name.Replace("In",""));
            TheLetterActive.Visibility = Visibility.Visible;
        }

        private void GuessImage_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            ProcessGuess();
        }

        /// <summary>
        /// The guess image appears only while the text has exactly four characters, and Enter
        /// submits only then; both ways of submitting depend on the length seen at the last key
        /// release.
        /// </summary>
        private void GuessBox_KeyUp(object sender, KeyEventArgs e)
        {
            if (GuessBox.Text.Length == 4)
            {
                GuessImage.Visibility = Visibility.Visible;
                if (e.Key == Key.Enter)
                {
                    ProcessGuess();
                }
            }
            else
            {
                GuessImage.Visibility = Visibility.Collapsed;
            }
        }

        private void AgainButton_Click(object sender, RoutedEventArgs e)
        {
            InitializeGame();
        }

        /// <summary>
        /// Toggles the rules panel. Showing makes it visible, enlarges the layout and plays
        /// ShowRulesStoryboard; hiding plays HideRulesStoryboard, whose Completed handler collapses
        /// the panel.
        /// </summary>
        private void RulesButton_Click(object sender, RoutedEventArgs e)
        {
            if (GameRules.Visibility == Visibility.Collapsed)
            {
                GameRules.Visibility = Visibility.Visible;
                LayoutRoot.Height = 600;
                GameRules.Height = 350;

                ShowRulesStoryboard.Begin();
            }
            else
            {
                HideRulesStoryboard.Begin();
            }
        }
        #endregion
    }
}
