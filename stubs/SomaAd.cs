// Stand-in for SOMAWP7.SomaAd, the Smaato ad service: GetAd() puts a blank 480x80 banner
// (adBanner.png, a placeholder) into the application's isolated user store and reports it.
using System;
using System.IO;
using System.IO.IsolatedStorage;

namespace SOMAWP7
{
    public class SomaAd : IDisposable
    {
        public int Adspace;
        public int Pub;
        public string Status;
        public string AdImageFileName;
        public bool ImageOK;
        public string Uri;

        public void GetAd()
        {
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
            using (IsolatedStorageFileStream file = store.OpenFile("adBanner.png", FileMode.Create))
            using (Stream banner = typeof(SomaAd).Assembly.GetManifestResourceStream("adBanner.png"))
            {
                banner.CopyTo(file);
            }
            AdImageFileName = "adBanner.png";
            ImageOK = true;
            Uri = "http://localhost/";
            Status = "success";
        }

        public void Dispose()
        {
        }
    }
}
