using Vallavan.Reporting;
using Vallavan.Xml;
using Vallavan.Xml.Schema;

namespace Vallavan.Prism.ViewModel
{
}
