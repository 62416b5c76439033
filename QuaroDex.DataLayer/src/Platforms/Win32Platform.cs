/*
 * Win32Platform is the registered PC platform, identified by a fixed Guid that PlatformManager
 * uses as its registry key.
 */
using System;

namespace QuaroDex.DataLayer.Platforms
{
    public class Win32Platform: Platform
    {
        public override Guid Id
        {
            get { return id; }
        }

        public override string Name
        {
            get { return "Win32"; }
        }

        public override string Description
        {
            get { return "The Win32 PC platform"; }
        }

        private readonly Guid id = new Guid("38C3409D-8620-449a-ABE7-824D99AF44CB");
    }
}
