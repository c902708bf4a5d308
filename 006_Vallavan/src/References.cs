using System.Collections.Immutable;
using System.Net.Mail;
using System.Reactive.Linq;

using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

using Microsoft.FSharp.Core;

using Vallavan.FileSystem;
using Vallavan.Syntax;
using Vallavan.Workspace;
