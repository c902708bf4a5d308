/*
 * Holds one global switch, which Main reads to gate the developer tools and the hash generator.
 */
namespace Torvalio.Tools.GameUtils
{
    public class AppEnv
    {
        public static bool IsDevelopment = true;
    }
}
