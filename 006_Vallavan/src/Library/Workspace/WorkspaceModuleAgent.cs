using System.Threading.Tasks;
using Microsoft.FSharp.Core;
using Vallavan.FileSystem;

namespace Vallavan.Workspace
{
    /// <summary>
    /// The agent loading one module of an open workspace: the workspace module (what is required
    /// of it and what it resolved to), the folder or package it is read from, how many files it
    /// holds once counted, and when its loading ends.
    /// </summary>
    public interface IWorkspaceModuleAgent : IWorkspaceModule
    {
        FilePath Path { get; }

        Task<uint> FileTally { get; }

        new Task<Unit> Completion { get; }
    }
}
