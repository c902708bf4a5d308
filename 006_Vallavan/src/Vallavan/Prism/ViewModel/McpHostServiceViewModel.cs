using System.ComponentModel;
using CommunityToolkit.Mvvm.ComponentModel;
using Vallavan.Services.ModelContextProtocol;

namespace Vallavan.Prism.Mvvm.ViewModels.Pages;

/// <summary>
/// The workspace's MCP server as its page shows it: whether it runs, and whether a start or stop
/// is under way. Follows the host service's own notifications.
/// </summary>
public sealed class McpHostServiceViewModel : ObservableObject
{
    private readonly IMcpHostService service;
    private bool isChangingState;

    public McpHostServiceViewModel(IMcpHostService service)
    {
        this.service = service;
        service.PropertyChanged += this.OnServiceChanged;
    }

    public IMcpHostService Service => this.service;

    public bool IsRunning => this.service.IsRunning;

    public bool IsChangingState
    {
        get => this.isChangingState;
        internal set => this.SetProperty(ref this.isChangingState, value);
    }

    private void OnServiceChanged(object sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName is null || e.PropertyName == nameof(IMcpHostService.IsRunning))
            this.OnPropertyChanged(nameof(this.IsRunning));
    }
}
