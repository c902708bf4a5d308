/*
 * Defines an immutable feedback record and a field-less exception whose instances all compare
 * equal. The record holds product name and version, a description, log bytes, an attachment file
 * path, image attachment bytes and a sender address. Feedback is marked as an F# record: the
 * constructor sets each field once, getters read them, equality checks all seven fields in
 * declaration order, and ordering compares product name, then version, then hands ties to
 * h.FeedbackFunctions. WriteEmlToAsync and SendAsync only build deferred F# async computations
 * around bodies in h.FeedbackFunctions, so no work happens until the caller runs the returned
 * async.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Collections;
using System.ComponentModel;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.InteropServices;
using Serilog;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control;
using System.Collections.Immutable;
using InternalPrintfImplementation = Microsoft.FSharp.Core.PrintfFormat<Microsoft.FSharp.Core.Unit,System.IO.TextWriter,Microsoft.FSharp.Core.Unit,Microsoft.FSharp.Core.Unit>;
using InternalPrintfImplementation_string = Microsoft.FSharp.Core.PrintfFormat<Microsoft.FSharp.Core.Unit,System.IO.TextWriter,Microsoft.FSharp.Core.Unit,Microsoft.FSharp.Core.Unit,string>;
using InternalPrintfString = Microsoft.FSharp.Core.PrintfFormat<Microsoft.FSharp.Core.FSharpFunc<string, string>,Microsoft.FSharp.Core.Unit,string,string,string>;

namespace Vallavan.Basis.Application {
  /// <summary>
  /// Has no fields of its own, so the equality members below treat any two instances as equal and
  /// every instance hashes to 0, which keeps hashing consistent with Equals.
  /// </summary>
  [Serializable]
  [CompilationMapping(SourceConstructFlags.Exception)]
  public class FeedbackSizeExceededException : Exception, IStructuralEquatable {
      public FeedbackSizeExceededException() : base() {
      }

      protected FeedbackSizeExceededException(SerializationInfo info, StreamingContext context) : base(info, context) {
      }

      public override string Message {
          get {
            // Ignores any base message text and formats this instance with the F# "%+A" structured
            // format each time Message is read.
            return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<FeedbackSizeExceededException,string>>(new PrintfFormat<FSharpFunc<FeedbackSizeExceededException,string>, Unit, string, string, FeedbackSizeExceededException>("%+A")).Invoke(this);
          }
      }

      public virtual int GetHashCode(IEqualityComparer comp) {
          // Both branches return 0: with no fields there is nothing to mix into the hash.
          if ((object)this != null)
            return 0;
          return 0;
      }

      public override int GetHashCode() {
          return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
      }

      /// <summary>
      /// Equal exactly when obj is also a FeedbackSizeExceededException, whatever its message or
      /// stack; a null obj gives false.
      /// </summary>
      public bool Equals(Exception obj, IEqualityComparer comp) {
          FeedbackSizeExceededException _ = this;
          if ((object)_ != null)
            if ((object)obj != null)
                return (object)obj is FeedbackSizeExceededException;
            else
                return false;
          else
            return (object)obj == null;
      }

      /// <summary>
      /// The as-cast turns null and non-Exception objects into null, which gives false before the
      /// typed overload runs.
      /// </summary>
      public virtual bool Equals(object obj, IEqualityComparer comp) {
          FeedbackSizeExceededException _ = this;
          Exception _1 = obj as Exception;
          if ((object)_1 != null)
            return _.Equals(_1, comp);
          else
            return false;
      }

      /// <summary>
      /// Same test as the comparer overload: any FeedbackSizeExceededException matches, null does
      /// not.
      /// </summary>
      public bool Equals(Exception obj) {
          FeedbackSizeExceededException _ = this;
          if ((object)_ != null)
            if ((object)obj != null)
                return (object)obj is FeedbackSizeExceededException;
            else
                return false;
          else
            return (object)obj == null;
      }

      public override bool Equals(object obj) {
          FeedbackSizeExceededException _ = this;
          Exception _1 = obj as Exception;
          if ((object)_1 != null)
            return _.Equals(_1);
          else
            return false;
      }
  }

  /// <summary>
  /// Each getter's CompilationMapping index, 0 to 6, gives its position in the record and matches
  /// the constructor's parameter order.
  /// </summary>
  [Serializable]
  [CompilationMapping(SourceConstructFlags.RecordType)]
  public sealed class Feedback : IEquatable<Feedback>, IStructuralEquatable, IComparable<Feedback>, IComparable, IStructuralComparable {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal string productName;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal string productVersion;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal string description;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal ImmutableArray<byte> log;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal string attachmentFilePath;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal ImmutableArray<byte> imageAttachmentData;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal string fromEmail;

      /// <summary>
      /// Plain getters over the fields; nothing in this type changes a field after construction.
      /// </summary>
      [CompilationMapping(SourceConstructFlags.Field, 0)]
      public string ProductName {
          [DebuggerNonUserCode]
          get {
              return productName;
          }
      }

      [CompilationMapping(SourceConstructFlags.Field, 1)]
      public string ProductVersion {
          [DebuggerNonUserCode]
          get {
              return productVersion;
          }
      }

      [CompilationMapping(SourceConstructFlags.Field, 2)]
      public string Description {
          [DebuggerNonUserCode]
          get {
              return description;
          }
      }

      [CompilationMapping(SourceConstructFlags.Field, 3)]
      public ImmutableArray<byte> Log {
          [DebuggerNonUserCode]
          get {
              return log;
          }
      }

      [CompilationMapping(SourceConstructFlags.Field, 4)]
      public string AttachmentFilePath {
          [DebuggerNonUserCode]
          get {
              return attachmentFilePath;
          }
      }

      [CompilationMapping(SourceConstructFlags.Field, 5)]
      public ImmutableArray<byte> ImageAttachmentData {
          [DebuggerNonUserCode]
          get {
              return imageAttachmentData;
          }
      }

      [CompilationMapping(SourceConstructFlags.Field, 6)]
      public string FromEmail {
          [DebuggerNonUserCode]
          get {
              return fromEmail;
          }
      }

      /// <summary>
      /// Stores each argument as given, with no null, empty or size checks. DynamicDependency keeps
      /// the fields and properties from being trimmed, since "%+A" printing reads them by
      /// reflection.
      /// </summary>
      [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(Feedback))]
      public Feedback(string productName, string productVersion, string description, ImmutableArray<byte> log, string attachmentFilePath, ImmutableArray<byte> imageAttachmentData, string fromEmail) : base() {
          this.productName = productName;
          this.productVersion = productVersion;
          this.description = description;
          this.log = log;
          this.attachmentFilePath = attachmentFilePath;
          this.imageAttachmentData = imageAttachmentData;
          this.fromEmail = fromEmail;
      }

      public override string ToString() {
          // Formats the whole record with F# "%+A", which prints the field names with their
          // values.
          return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<Feedback,string>>(new PrintfFormat<FSharpFunc<Feedback,string>, Unit, string, string, Feedback>("%+A")).Invoke(this);
      }

      /// <summary>
      /// Orders by productName, then productVersion, both with string.CompareOrdinal, and returns
      /// that result unchanged rather than -1 or 1, so callers should test only its sign. For
      /// example "Alpha" against "Beta" is negative at once and the version is never looked at.
      /// </summary>
      public int CompareTo(Feedback obj) {
          Feedback _ = this;
          if ((object)_ != null) {
            Feedback obj_ = obj;
            if ((object)obj_ != null) {
                int num;
                IComparer gcomp = LanguagePrimitives.GenericComparer;
                num = string.CompareOrdinal(productName, obj.productName);
                if (num < 0)
                    return num;
                if (num > 0)
                    return num;
                gcomp = LanguagePrimitives.GenericComparer;
                int num1 = string.CompareOrdinal(productVersion, obj.productVersion);
                if (num1 < 0)
                    return num1;
                if (num1 > 0)
                    return num1;
                // Reached only when name and version are both ordinally equal; the result of
                // h.FeedbackFunctions.CompareRest is returned as is.
                return h.FeedbackFunctions.CompareRest(_, obj_, null);
            } else {
                // A non-null instance sorts after null; two nulls compare as 0.
                return 1;
            }
          } else if ((object)obj == null) {
            return 0;
          } else {
            return -1;
          }
      }

      public int CompareTo(object obj) {
          Feedback _ = this;
          // The cast throws InvalidCastException for a non-Feedback obj; null casts to null, and
          // the typed overload then returns 1.
          return _.CompareTo((Feedback)obj);
      }

      /// <summary>
      /// Same ordering as CompareTo(Feedback), except that ties go to
      /// h.FeedbackFunctions.CompareRestWith together with comp. The cast runs before any null
      /// check, so a wrong type throws here too.
      /// </summary>
      public int CompareTo(object obj, IComparer comp) {
          Feedback _ = this;
          Feedback y = (Feedback)obj;
          if ((object)_ != null) {
            Feedback obj_ = (Feedback)obj;
            if ((object)obj_ != null) {
                int num = string.CompareOrdinal(productName, y.productName);
                if (num < 0)
                    return num;
                if (num > 0)
                    return num;
                int num1 = string.CompareOrdinal(productVersion, y.productVersion);
                if (num1 < 0)
                    return num1;
                if (num1 > 0)
                    return num1;
                return h.FeedbackFunctions.CompareRestWith(comp, _, y, null);
            } else {
                return 1;
            }
          } else if ((object)obj == null) {
            return 0;
          } else {
            return -1;
          }
      }

      public int GetHashCode(IEqualityComparer comp) {
          Feedback _ = this;
          // The hash comes from h.FeedbackFunctions.HashWith with the given comparer;
          // GetHashCode() below passes the F# generic equality comparer.
          if ((object)this != null)
            return h.FeedbackFunctions.HashWith(comp, _, null);
          return 0;
      }

      public sealed override int GetHashCode() {
          return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
      }

      public bool Equals(Feedback obj, IEqualityComparer comp) {
          Feedback _ = this;
          if ((object)_ != null) {
            Feedback obj_ = obj;
            // Fields are tested in declaration order and the first mismatch returns false. Strings
            // use ordinal string.Equals, and the two byte arrays go through F# generic equality
            // with comp.
            if ((object)obj_ != null)
                if (string.Equals(productName, obj.productName))
                    if (string.Equals(productVersion, obj.productVersion))
                        if (string.Equals(description, obj.description))
                            if (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<ImmutableArray<byte>>(comp, log, obj.log))
                                if (string.Equals(attachmentFilePath, obj.attachmentFilePath))
                                    if (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<ImmutableArray<byte>>(comp, imageAttachmentData, obj.imageAttachmentData))
                                        return string.Equals(fromEmail, obj.fromEmail);
                                    else
                                        return false;
                                else
                                    return false;
                            else
                                return false;
                        else
                            return false;
                    else
                        return false;
                else
                    return false;
            else
                return false;
          } else
            return (object)obj == null;
      }

      /// <summary>
      /// Null and non-Feedback objects give false before any field is compared.
      /// </summary>
      public bool Equals(object obj, IEqualityComparer comp) {
          Feedback _ = this;
          Feedback _1 = obj as Feedback;
          if ((object)_1 != null)
            return _.Equals(_1, comp);
          else
            return false;
      }

      /// <summary>
      /// Returns a cold async: Delay wraps h.FeedbackFunctions.WriteEmlToBody with this record and
      /// output. Nothing runs until the async is started, and each run builds the body anew, so
      /// output is only captured at this point.
      /// </summary>
      public FSharpAsync<Unit> WriteEmlToAsync(Stream output) {
          Feedback _ = this;
          return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new h.FeedbackFunctions.WriteEmlToBody(_, output));
      }

      /// <summary>
      /// Same deferred pattern: this record and resource are captured, and nothing happens until
      /// the returned async runs.
      /// </summary>
      public FSharpAsync<Unit> SendAsync(Uri resource, ILogger logger) {
          Feedback _ = this;
          return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new h.FeedbackFunctions.SendBody(_, resource));
      }

      /// <summary>
      /// Same field order and short-circuit as Equals(Feedback, comp), but the byte arrays use the
      /// equivalence-relation form of F# generic equality, which takes no comparer.
      /// </summary>
      public bool Equals(Feedback obj) {
          Feedback _ = this;
          if ((object)_ != null) {
            Feedback obj_ = obj;
            if ((object)obj_ != null)
                if (string.Equals(productName, obj.productName))
                    if (string.Equals(productVersion, obj.productVersion))
                        if (string.Equals(description, obj.description))
                            if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<ImmutableArray<byte>>(log, obj.log))
                                if (string.Equals(attachmentFilePath, obj.attachmentFilePath))
                                    if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<ImmutableArray<byte>>(imageAttachmentData, obj.imageAttachmentData))
                                        return string.Equals(fromEmail, obj.fromEmail);
                                    else
                                        return false;
                                else
                                    return false;
                            else
                                return false;
                        else
                            return false;
                    else
                        return false;
                else
                    return false;
            else
                return false;
          } else
            return (object)obj == null;
      }

      /// <summary>
      /// Null and non-Feedback objects give false; otherwise the typed overload decides.
      /// </summary>
      public sealed override bool Equals(object obj) {
          Feedback _ = this;
          Feedback _1 = obj as Feedback;
          if ((object)_1 != null)
            return _.Equals(_1);
          else
            return false;
      }
  }
}
