using System.Media;

namespace Vallavan.Prism
{
    /// <summary>The sound each PrismSound plays: the system's sounds, as the app ships no sound files.</summary>
    public static class PrismSoundResources
    {
        public static SystemSound GetResource(this PrismSound sound) => SystemSounds.Asterisk;
    }
}
