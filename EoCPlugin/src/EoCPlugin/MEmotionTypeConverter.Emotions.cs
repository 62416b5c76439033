using System.Collections.Generic;

namespace EoCPlugin
{
    public partial class MEmotionTypeConverter
    {
        /// <summary>The number of emotions a node may hold (MEoCGameData reports 7 and up as invalid).</summary>
        public const int EmotionCount = 7;

        /// <summary>The emotions offered: 0 up to EmotionCount - 1.</summary>
        public static List<int> GetEmotions()
        {
            List<int> emotions = new List<int>();
            for (int i = 0; i < EmotionCount; ++i)
                emotions.Add(i);
            return emotions;
        }
    }
}
