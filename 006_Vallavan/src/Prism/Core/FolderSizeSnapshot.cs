/*
 * Pairs a folder size result with its update time; by default a snapshot is not stale and is live.
 */
namespace Prism.Core;
using System;

public sealed record FolderSizeSnapshot(FolderSizeResult Result, DateTime Updated, bool IsStale = false, bool IsLive = true);
