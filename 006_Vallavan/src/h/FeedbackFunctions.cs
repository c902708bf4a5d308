using System;
using System.Collections;
using System.IO;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Services.Feedback;
using Feedback = Vallavan.Basis.Application.Feedback;

namespace h
{
  /// <summary>
  /// The feedback record's (Vallavan.Basis.Application.Feedback) helpers: the ordering and hashing
  /// of the fields after the product name and version, and the bodies of its deferred e-mail and
  /// send workflows, which hand on to the feedback client.
  /// </summary>
  internal static class FeedbackFunctions
  {
    /// <summary>Orders two records with equal product name and version by the remaining fields, in field order.</summary>
    internal static int CompareRest(Feedback x, Feedback y, Unit _) => CompareRestWith(LanguagePrimitives.GenericComparer, x, y, null);

    /// <summary>As CompareRest, through the given comparer.</summary>
    internal static int CompareRestWith(IComparer comp, Feedback x, Feedback y, Unit _)
    {
      int c = string.CompareOrdinal(x.description, y.description);
      if (c != 0) return c;
      c = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(comp, x.log, y.log);
      if (c != 0) return c;
      c = string.CompareOrdinal(x.attachmentFilePath, y.attachmentFilePath);
      if (c != 0) return c;
      c = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(comp, x.imageAttachmentData, y.imageAttachmentData);
      if (c != 0) return c;
      return string.CompareOrdinal(x.fromEmail, y.fromEmail);
    }

    /// <summary>The record's hash over all seven fields, through the given comparer.</summary>
    internal static int HashWith(IEqualityComparer comp, Feedback x, Unit _)
    {
      int hash = 0;
      hash = -1640531527 + ((x.fromEmail?.GetHashCode() ?? 0) + ((hash << 6) + (hash >> 2)));
      hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, x.imageAttachmentData) + ((hash << 6) + (hash >> 2)));
      hash = -1640531527 + ((x.attachmentFilePath?.GetHashCode() ?? 0) + ((hash << 6) + (hash >> 2)));
      hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, x.log) + ((hash << 6) + (hash >> 2)));
      hash = -1640531527 + ((x.description?.GetHashCode() ?? 0) + ((hash << 6) + (hash >> 2)));
      hash = -1640531527 + ((x.productVersion?.GetHashCode() ?? 0) + ((hash << 6) + (hash >> 2)));
      return -1640531527 + ((x.productName?.GetHashCode() ?? 0) + ((hash << 6) + (hash >> 2)));
    }

    /// <summary>The record as the feedback client's message (no diagnostics, the default subject).</summary>
    internal static Vallavan.Services.Feedback.Feedback message(Feedback feedback) =>
      new Vallavan.Services.Feedback.Feedback(feedback.productName, feedback.productVersion, feedback.description, feedback.log,
        feedback.attachmentFilePath, feedback.imageAttachmentData, System.Collections.Immutable.ImmutableArray<byte>.Empty, feedback.fromEmail, null);

    /// <summary>WriteEmlToAsync's body: the feedback written as an unsent e-mail to the stream.</summary>
    [Serializable]
    internal sealed class WriteEmlToBody : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
      public Feedback _;
      public Stream output;

      internal WriteEmlToBody(Feedback _, Stream output)
      {
        this._ = _;
        this.output = output;
      }

      public override FSharpAsync<Unit> Invoke(Unit unitVar) => FeedbackClient.writeEmlToStreamAsync(message(this._), this.output);
    }

    /// <summary>SendAsync's body: the feedback posted to the service at the resource.</summary>
    [Serializable]
    internal sealed class SendBody : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
      public Feedback _;
      public Uri resource;

      internal SendBody(Feedback _, Uri resource)
      {
        this._ = _;
        this.resource = resource;
      }

      public override FSharpAsync<Unit> Invoke(Unit unitVar) => FeedbackClient.sendAsync(message(this._), this.resource, Serilog.Log.Logger);
    }
  }
}
