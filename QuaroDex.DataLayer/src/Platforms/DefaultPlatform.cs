/*
 * DefaultPlatform represents the shared settings for all platforms, and its Id is Guid.Empty, so
 * data stored under an empty platform Id belongs to it.
 */
using System;

namespace QuaroDex.DataLayer.Platforms
{
    public class DefaultPlatform: Platform
    {
        public static Guid PlatformId
        {
            get { return Guid.Empty; } 
        }

        public override Guid Id
        {
            get { return PlatformId; }
        }

        public override string Name
        {
            get { return "Default"; }
        }

        public override string Description
        {
            get { return "The default settings for all platforms"; }
        }
    }
}
