/*
 * Defines the root of the game data and the records its contexts keep. Root.LoadContext, which
 * DataContainer calls after deserializing, loads options, tutorial data, every package and each
 * package's levels in turn. Each context's record is read from PlayerPrefs, or made fresh when
 * nothing is stored. Achievement holds no record and is not loaded.
 */
namespace Data
{
    /// <summary>
    /// Top of the game data. currentPackage and currentLevel are the planet and level being
    /// played; they are runtime state and not saved.
    /// </summary>
    public class Root
    {
        public Options options;
        public TutorialData tutorialdata;
        public Package[] packages;
        public Achievement[] achievements;

        public Package currentPackage;
        public Level currentLevel;

        /// <summary>
        /// Reads every saved record back from PlayerPrefs.
        /// </summary>
        public void LoadContext()
        {
            if (options != null)
                options.LoadContext();
            if (tutorialdata != null)
                tutorialdata.LoadContext();
            // Options and tutorial records are loaded even when there are no packages.
            if (packages == null)
                return;

            for (int i = 0; i < packages.Length; i++)
            {
                packages[i].LoadContext();
                // A package without levels still has its own record loaded.
                if (packages[i].levels == null)
                    continue;

                for (int j = 0; j < packages[i].levels.Length; j++)
                {
                    packages[i].levels[j].LoadContext();
                }
            }
        }
    }

    public class Options : DataContext<OptionsRecord>
    {
    }

    public class OptionsRecord
    {
        /// <summary>
        /// These defaults apply to a player with nothing stored, since LoadContext then makes a new
        /// record.
        /// </summary>
        public bool isNotice = true;
        public bool isBlindMode;
    }

    public class TutorialData : DataContext<TutorialRecord>
    {
    }

    public class TutorialRecord
    {
        public bool isUnlockSuperGuide;
        public bool isUnlockRainbow;
        public bool isUnlockBomb;
    }

    public class Achievement
    {
        public string key;
        public string title;
        public string successmethod;
        public string successtarget;
        public int successcount;
        public string achievementkey;
    }
}
