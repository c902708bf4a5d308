/*
 * Exposes two MCP configuration choices kept in PrismSettings as option values, and defines an
 * immutable failure record. The getters turn stored strings into ValueSome or ValueNone. The save
 * methods write back only when the value changes, and each write is followed by settings.Save().
 * RecordedFailure holds a time, an exception and an optional stage, and it compares and hashes by
 * those three fields.
 */
using Microsoft.FSharp.Core;
using System;
using System.Runtime.CompilerServices;
using System.Diagnostics;
using System.Collections;
using System.Collections.Generic;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using System.Diagnostics.CodeAnalysis;
using Vallavan.Services.ModelContextProtocol;
using Vallavan.Services;
using Microsoft.FSharp.Reflection;

namespace Vallavan.Prism
{
    [Serializable]
    [Sealed]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public sealed class PrismSettingsMcpServerPreferences : IMcpServerPreferences
    {
        /// <summary>
        /// Nothing in this class assigns this field, yet every interface member reads it, so it
        /// must be set before any of them is used.
        /// </summary>
        internal PrismSettings settings;
        
        FSharpValueOption<string> IMcpServerPreferences.LastConfigClient {
            get {
                var client = settings.McpConfigClient;
                // Null and empty both give ValueNone, so saving an empty key reads back as no
                // client at all.
                if (String.IsNullOrEmpty(client)) return FSharpValueOption<string>.ValueNone;
                else return FSharpValueOption<string>.NewValueSome(client);
            }
        }
        
        void IMcpServerPreferences.SaveLastConfigClient(string key)
        {
            // String.Equals here is ordinal and case-sensitive, so "Foo" replacing "foo" still
            // saves. A null key over a null stored value counts as equal and causes no save.
            if (!String.Equals(key, settings.McpConfigClient))
            {
                settings.McpConfigClient = key;
                settings.Save();
            }
        }
        
        FSharpValueOption<bool> IMcpServerPreferences.LastConfigTransportIsHttp {
            get {
                var transport = settings.McpConfigTransport;
                // Only the exact strings "http" and "stdio" are recognised. Anything else, such as
                // "HTTP" or null, gives ValueNone rather than false.
                if (String.Equals(transport, "http")) return FSharpValueOption<bool>.NewValueSome(true);
                else if (String.Equals(transport, "stdio"))
                    return FSharpValueOption<bool>.NewValueSome(false);
                else return FSharpValueOption<bool>.ValueNone;
            }
        }
        
        void IMcpServerPreferences.SaveLastConfigTransportIsHttp(bool isHttp)
        {
            // The setter writes the same two strings the getter matches, so a saved choice always
            // reads back as the same bool.
            var transport = isHttp ? "http" : "stdio";
            if (!String.Equals(transport, settings.McpConfigTransport))
            {
                settings.McpConfigTransport = transport;
                settings.Save();
            }
        }
    }
    
    /// <summary>
    /// The fields are set only by the constructor and exposed through read-only properties, so an
    /// instance never changes after construction.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class RecordedFailure : IEquatable<RecordedFailure>, IStructuralEquatable {
        
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal DateTimeOffset time;
        
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal Exception exception;
        
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal FSharpOption<string> stage;
        
        [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(RecordedFailure))]
        public RecordedFailure(DateTimeOffset time, Exception exception, FSharpOption<string> stage)
        {
            this.time = time;
            this.exception = exception;
            this.stage = stage;
        }
        
        [CompilationMapping(SourceConstructFlags.Field, 0)]
        [DebuggerNonUserCode]
        public DateTimeOffset Time {
            get {
                return this.time;
            }
        }
        
        [CompilationMapping(SourceConstructFlags.Field, 1)]
        [DebuggerNonUserCode]
        public Exception Exception {
            get {
                return this.exception;
            }
        }
        
        [CompilationMapping(SourceConstructFlags.Field, 2)]
        [DebuggerNonUserCode]
        public FSharpOption<string> Stage {
            get {
                return this.stage;
            }
        }
        
        public override string ToString() {
            // The %+A format prints the record with its field names and values.
            return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<RecordedFailure,string>>(new PrintfFormat<FSharpFunc<RecordedFailure,string>,Unit,string,string,RecordedFailure>("%+A")).Invoke(this);
        }
        
        public int GetHashCode(IEqualityComparer comp) {
            if (this == null)
                return 0;
            else {
                int num = 0;
                // Fields are mixed in the order stage, exception, time, each step computing
                // -1640531527 + fieldHash + (num << 6) + (num >> 2). On the first step num is 0,
                // so the result is just -1640531527 + hash(stage). Reordering these steps changes
                // every hash value, though equality is unaffected.
                num = -1640531527 + LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpOption<string>>(comp, this.stage) + (num << 6) + (num >> 2);
                num = -1640531527 + LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<Exception>(comp, this.exception) + (num << 6) + (num >> 2);
                num = -1640531527 + LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<DateTimeOffset>(comp, this.time) + (num << 6) + (num >> 2);
                return num;
            }
        }
        
        public sealed override int GetHashCode() {
            return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }
        
        public bool Equals(RecordedFailure obj, IEqualityComparer comp) {
            if (this == null)
                return obj == null;
            else {
                if (obj != null) {
                    // Fields are checked time first, then exception, then stage, and the first
                    // mismatch returns false. Exception does not override Equals, so two distinct
                    // exception objects with the same message make the records unequal.
                    if (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<DateTimeOffset>(comp, this.time, obj.time)) {
                        if (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<Exception>(comp, this.exception, obj.exception))
                            return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<FSharpOption<string>>(comp, this.stage, obj.stage);
                        else
                            return false;
                    }
                    else
                        return false;
                }
                else
                    return false;
            }
        }
        
        public bool Equals(object obj, IEqualityComparer comp) {
            // A null argument or any other type fails the cast and gives false without comparing
            // fields.
            var objTyped = obj as RecordedFailure;
            if (objTyped != null)
                return this.Equals(objTyped, comp);
            else
                return false;
        }
        
        public bool Equals(RecordedFailure obj) {
            if (this == null)
                return obj == null;
            else {
                if (obj != null) {
                    // This overload uses F#'s default generic equality instead of a supplied
                    // comparer, checking the fields in the same order as the comparer overload.
                    if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<DateTimeOffset>(this.time, obj.time)) {
                        if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<Exception>(this.exception, obj.exception))
                            return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpOption<string>>(this.stage, obj.stage);
                        else
                            return false;
                    }
                    else
                        return false;
                }
                else
                    return false;
            }
        }
        
        public sealed override bool Equals(object obj) {
            // Routes through the typed Equals, so object equality and typed equality always agree.
            var objTyped = obj as RecordedFailure;
            if (objTyped != null)
                return this.Equals(objTyped);
            else
                return false;
        }
    }
}
