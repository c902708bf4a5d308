/*
 * Records which certainties (False, Maybe, True) were seen for one parameterised operation and
 * renders them as the operation name followed by the seen certainties in brackets. The setters
 * raise change notifications through Set and have no getters, so callers read the state through
 * HasAny or Format. Format always lists certainties in the order False, Maybe, True, whatever
 * order they were set in.
 */
using System.Text;

using Vallavan.Graph;
using Vallavan.Prism.Mvvm.ViewModels;

namespace Vallavan.Prism.ViewModel {
    [global::System.Serializable]
    public sealed class ParametricRimdAspectViewModel
        : global::Vallavan.Prism.Mvvm.ViewModels.ViewModel {
        internal RimdPlus operation;

        internal bool hasFalse,
            hasMaybe, hasTrue;

        public bool HasFalse {
            set => Set(ref hasFalse, value);
        }

        public bool HasMaybe {
            set => Set(ref hasMaybe, value);
        }

        public bool HasTrue {
            set => Set(ref hasTrue, value);
        }

        /// <summary>True once any certainty of the operation was seen.</summary>
        public bool HasAny => hasFalse || hasMaybe || hasTrue;

        public string Format {
            get {
                StringBuilder builder = new StringBuilder();
                // With no flag set the result is an empty string, which lets callers drop this
                // aspect when they join texts.
                if (hasFalse || hasMaybe || hasTrue) {
                    // firstItem decides whether a comma goes first, so with only Maybe and True
                    // set the text is "Name(Maybe,True)" with no leading comma.
                    bool firstItem = true;
                    builder
                        .Append(operation.Name)
                        .Append('(');
                    if (hasFalse) {
                        // The certainty text follows PrismSettings.Instance.CertaintyStringKind at
                        // the moment of reading, so a settings change shows on the next read of
                        // Format.
                        builder.Append(Certainty.False.ToString(PrismSettings.Instance.CertaintyStringKind));
                        firstItem = false;
                    }
                    if (hasMaybe) {
                        if (!firstItem) {
                            builder.Append(',');
                        }
                        builder.Append(Certainty.Maybe.ToString(PrismSettings.Instance.CertaintyStringKind));
                        firstItem = false;
                    }
                    if (hasTrue) {
                        if (!firstItem) {
                            builder.Append(',');
                        }
                        builder.Append(Certainty.True.ToString(PrismSettings.Instance.CertaintyStringKind));
                    }

                    builder.Append(')');
                }
                return builder.ToString();
            }
        }
    }
}
