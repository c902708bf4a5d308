namespace Torvalio.GameUtils.Models;

/// <summary>Which build of Garry's Mod a module is for.</summary>
public enum GameArch
{
    Win32,
    Win64,
}
