using System.Collections.Generic;

// Stand-in for the engine's community (UGC) service: uploads to the workshop go to an online
// service that is not part of this repository, so every request is refused.
namespace net
{
    public static unsafe class UGCService
    {
        public static bool IsAvailable
        {
            get { return false; }
        }

        public static bool UploadFile(string file)
        {
            return false;
        }

        public static bool UploadImage(string file)
        {
            return false;
        }

        public static bool Publish(string title, string description, string file, string image, List<string> tags, EUGCVisibility visibility)
        {
            return false;
        }
    }
}
