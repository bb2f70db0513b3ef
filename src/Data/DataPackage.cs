namespace Data
{
    /// <summary>
    /// A planet: its levels and what it takes to open it (stars, or coins instead).
    /// </summary>
    public class Package : DataContext<PackageRecord>
    {
        public int num;
        public string name;
        public string display;
        public string icon;
        public int unLockStarCount;
        public int unLockCoinCount;
        public int rewardCoin;
        public Level[] levels;

        /// <summary>
        /// Stars earned on all levels of this planet.
        /// </summary>
        public int StarCount()
        {
            int count = 0;
            for (int i = 0; i < levels.Length; i++)
            {
                count += levels[i].record.starCount;
            }
            return count;
        }
    }

    public class PackageRecord
    {
        public bool isLock = true;
        public bool isSeeOpenAni;
        public bool isClear;
        public bool isGainReward;
        public int page;
    }
}
