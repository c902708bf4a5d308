
namespace Vallavan.Prism.ViewModel
{
}
