using System;

namespace EoCPlugin
{
    public partial struct MDialogNodeAnimation
    {
        /// <summary>Reads "speaker;animation" (as ToString writes it); null when the line is not of that form.</summary>
        public static MDialogNodeAnimation? Parse(string line)
        {
            int split = line.IndexOf(';');
            int speaker;
            if (split < 0 || !int.TryParse(line.Substring(0, split).Trim(), out speaker))
                return null;
            MDialogNodeAnimation animation = new MDialogNodeAnimation();
            animation.Speaker = speaker;
            animation.Animation = line.Substring(split + 1);
            return animation;
        }
    }
}
