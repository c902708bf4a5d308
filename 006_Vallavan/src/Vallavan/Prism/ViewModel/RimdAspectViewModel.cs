/*
 * Records whether one operation without certainty parameters was seen for a table and formats it
 * as the operation's name, or as an empty string when unset. The setter raises change
 * notification.
 */
using System.Diagnostics.CodeAnalysis;
using System.Text;

using Vallavan.Graph;
using Vallavan.Prism.Mvvm.ViewModels;

namespace Vallavan.Prism.ViewModel {
    [global::System.Serializable]
    public sealed class RimdAspectViewModel
        : global::Vallavan.Prism.Mvvm.ViewModels.ViewModel {
        internal RimdPlus rimd;
        internal bool isSet;

        public bool IsSet {
            set => Set(ref isSet, value);
        }

        public string Format {
            get {
                StringBuilder builder = new StringBuilder();
                if (isSet) {
                    builder.Append(rimd.Name);
                }
                return builder.ToString();
            }
        }
    }
}
